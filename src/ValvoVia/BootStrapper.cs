/*
 * Loads the scene named in sceneNameToLoad through LevelLoader as soon as this object starts.
 */
using UnityEngine;

namespace ValvoVia {
	public class BootStrapper : MonoBehaviour {
		
		public string sceneNameToLoad = "MainMenu";

		// Use this for initialization
		void Start () {

            Singleton<LevelLoader>.Instance.LoadLevelDirectly(sceneNameToLoad, 0.15f);
		
		}
		
	
	}
}
