namespace ValvoVia {
	/// <summary>
	/// Kinds of mission. Values run from 0 without gaps: Mission casts random ints to this.
	/// </summary>
	public enum MissionType {
		Elimination,
		Defense,
		Assassination,
		HostageRescue,
		Espionage,
		Sabotage
	}
}
