/*
 * Names three enemy kinds: Normal, Armored and HeavilyArmored.
 */
namespace ValvoVia {
	public enum EnemyType {
		Normal,
		Armored,
		HeavilyArmored
	}
}
