/*
 * Shows debug text in an on-screen label and offers a static way back to the menu scene. The first
 * instance to run Awake or OnEnable becomes instance. Later instances keep running but are never
 * assigned.
 */
using UnityEngine;

namespace ValvoVia {
	public class DebugManager : MonoBehaviour {
		public static DebugManager instance;
        public UILabel labelDebug;

        private void OnEnable()
        {
            DisplayMessage("DebugManager OnEnable called");
            if (instance == null)
            {
                instance = this;
            }
        }

        void Awake()
        {
            DisplayMessage("DebugManager Awake called");
            if (instance == null)
            {
                instance = this;
            }
        }

        public void DisplayMessage(string message)
        {
            // Each message is appended with ". " after it, so the label text keeps growing and is
            // never cleared here.
            labelDebug.text += message+". ";
        }

        public static void CancelToMenu()
        {
            // Singletons are cleared before the menu scene loads.
            LeavingSceneCleanup();
            Application.LoadLevel("LoadingMainMenu");
        }

        private static void LeavingSceneCleanup()
        {
            SingletonClearer.ClearSingletons();
        }
	}
}
