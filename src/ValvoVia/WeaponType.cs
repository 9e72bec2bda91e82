namespace ValvoVia {
	/// <summary>
	/// The kind of weapon in hand; saved in the loadout.
	/// </summary>
	public enum WeaponType {
		Unarmed,
		Melee,
		Sidearm,
		PrimaryWeapon
	}
}
