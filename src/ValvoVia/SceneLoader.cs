/*
 * Loads the scene named in levelToLoadName as soon as the object starts.
 */
using UnityEngine;

namespace ValvoVia {
	public class SceneLoader : MonoBehaviour
	{
		
		public string levelToLoadName;
		
		void Start()
		{
			 Application.LoadLevel(levelToLoadName);
		}
	}
}
