/*
 * Sets the quit-confirmation text according to the current level name from LevelManager, with
 * messages for Mission, Underground, City and Coast. For any other level the text stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia {
	public class QuitToMenuPanel : MonoBehaviour {
		// PUBLIC

		// scene objects
		public Text messageText;

		public void SetText() {
			// Each branch queries LevelManager again, and the name comparisons are case-sensitive.
			if (Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Mission")) {
				messageText.text = "Abort Mission? You will lose 1 Reputation";
			}
			else if (Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Underground")) {
				messageText.text = "Escape the sewers? New loot will be lost";
			}
			else if (Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("City")) {
				messageText.text = "Slip out of the city? New loot will be lost";
			}
			else if (Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Coast")) {
				messageText.text = "Run away from the coast? New loot will be lost";
			}
		}
	}
}
