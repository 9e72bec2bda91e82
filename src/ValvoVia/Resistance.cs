namespace ValvoVia {
	/// <summary>
	/// How hard the enemies of a mission are; Light is the newbie value.
	/// </summary>
	public enum Resistance {
		Light,
		Medium,
		Heavy
	}
}
