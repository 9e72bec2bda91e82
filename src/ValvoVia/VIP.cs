/*
 * Tracks a hostage: it resets to alive on each enable, announces the first sighting once and
 * orders exfil, and plays hit and help sounds. On death it reports to ObjectivesManager once,
 * which ends hostage-rescue missions. KeepAliveObjective reads IsAlive to decide its objective.
 */
using UnityEngine;

namespace ValvoVia {
    public class VIP : MonoBehaviour {
        public GameObject character;
        private bool isAlive;
        private float maxHitPoints = 2f;
        private bool isFound;

        void OnEnable() {
            isAlive = true;
        }
        
        public float GetMaxHitPoints() {
            return maxHitPoints;
        }
        
        public void SetMaxHitPoints(float max) {
            maxHitPoints = max;
        }
        
        public void RaiseMaxHitPoints(float addAmount) {
            maxHitPoints += addAmount;
        }

        // invoked when player makes visual contact
        public void VIPIdentified() {
            // isFound is not reset in OnEnable, so even after the hostage is re-enabled only the
            // first sighting announces and orders exfil.
            if (isFound == false) {
                isFound = true;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Hostage found", 3.5f);
                string message = "Get hostage to the Extraction Point";
                // Reputation 10 or below adds the smoke hint, the same threshold LockObjective
                // uses for its download message.
                if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10) {
                    message = "Get hostage to the Extraction Point [blue smoke popped]";
                }
                Singleton<ScenarioManager>.Instance.OrderExfil(3.5f, message);
            }
        }

        // called by PlayMakerFSM
        public void PlayHelpSound() {
            AudioManager.PlaySoundOnGameObject("helpMe", character.gameObject);
        }

        // called by Killable.cs
        public void Hit() {
            if (isAlive == true) {
                PlaySound("enemyHit");
            }
        }

        // called by Killable.cs
        public void ProcessKilled() {
            // isAlive is cleared before OnVIPKilled, so repeated kill calls on the same life
            // report only once.
            if (isAlive == true) {
                PlaySound("headShot");
                isAlive = false;
                Singleton<ObjectivesManager>.Instance.OnVIPKilled();
            }
        }

        public bool IsAlive() {
            return isAlive;
        }

        public void PlaySound(string soundName) {
            AudioManager.PlaySoundOnGameObject(soundName, character);
        }
    }
}
