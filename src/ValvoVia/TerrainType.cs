namespace ValvoVia {
	/// <summary>
	/// Where a mission is played; MissionLoader picks the scene by it.
	/// </summary>
	public enum TerrainType {
		Any,
		Island,
		TrainingCamp,
		Village
	}
}
