/*
 * Keeps the most recently awakened instance in a static field.
 */
using UnityEngine;

namespace ValvoVia {
	public class LandscapeManager : MonoBehaviour {
		public static LandscapeManager instance;

		void Awake() {
			instance = this;
		}
	}
}
