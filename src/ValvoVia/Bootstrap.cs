/*
 * On start, records first-play markers in player data if PlayedOnce is absent. It then initializes
 * voice with the stored EnableVoice setting and loads the loading scene for the main menu.
 */
using UnityEngine;
using SimpleJSON;
using SIS;

namespace ValvoVia {
	public class Bootstrap : MonoBehaviour {
		
	
		void Start () {

            // PlayedOnce is written inside this block, so it runs only on the first launch.
            if (DBManager.GetPlayerData("PlayedOnce") == null)
            {
                //this will allow us to spot the very first time people play the game, and then sensibly reset things back to default values
                DBManager.SetPlayerData("LastCheckpoint", new JSONData("Bootstrap"));
                DBManager.SetPlayerData("PlayedOnce", new JSONData(true));
                DBManager.SetPlayerData("LastCheckpoint", new JSONData("BootStrap"));
            }

            // Init runs before EnableVoice applies the stored setting.
            VoiceManager.instance.Init();
            VoiceManager.instance.EnableVoice(DBManager.GetPlayerData("EnableVoice").AsBool);

            Application.LoadLevel("LoadingMainMenu");
		
		}
	}
	
	
}
