namespace ValvoVia {
	/// <summary>
	/// What a container holds. undefined is 0, the default of an unset field; the names are shown
	/// in HUD text.
	/// </summary>
	public enum PickupType {
		undefined,
		ammo,
		batteries,
		cash,
		food,
		gasoline,
		water
	}
}
