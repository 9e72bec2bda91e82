using UnityEngine;

namespace ValvoVia {
	public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour {
		
		/// <summary>
		/// A duplicate is destroyed unless it is the object Instance just found by lookup, in which
		/// case only the flag is cleared. The first claimant survives scene loads.
		/// </summary>
		protected override void Awake() {
			if (instance) {
				if (isAccessLoaded) {
					// this instance was reloaded from a singleton access
					isAccessLoaded = false;
				}
				else {
					// else this instance was destroyed
					Destroy(gameObject);
				}
			}
			else {
				instance = gameObject.GetComponent<T>();
				DontDestroyOnLoad(instance as T);
			}
		}
	}
}
