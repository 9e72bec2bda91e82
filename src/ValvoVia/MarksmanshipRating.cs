namespace ValvoVia {
	/// <summary>
	/// Career rating from the hit percentage; stored as an int.
	/// </summary>
	public enum MarksmanshipRating {
		Unrated,
		Unqualified,
		Marksman,
		Sharpshooter,
		Expert
	}
}
