/*
 * Primary objective for downloading data at a lock point, registered in Start. Entering with every
 * secondary objective met starts CoUnlock with a random duration. Leaving while it runs sets a
 * cancel flag that the coroutine checks every frame, and completion sets isUnlocked and orders
 * exfil. Entering after that only repeats the extraction hint, and entering without the key shows
 * a refusal.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia {
    public class LockObjective : Objective {
        private bool isUnlocked;
        private bool isCancelDownload;
        private bool isRunning_CoUnlock;

        protected override void Awake() {
            base.Awake();
        }
        
        void Start() {
            Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
        }

        void OnTriggerEnter(Collider collider) {
            if (collider.gameObject.CompareTag("Player")) {
                if (isUnlocked == true) {
                    string message = "Data already downloaded. Get to the Extraction Point";
                    // Players with reputation 10 or less get the longer message that also mentions
                    // the blue smoke.
                    if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10) {
                        message = "Data already downloaded. Get to the Extraction Point [blue smoke popped]";
                    }
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(message, 3.5f);
                }
                else if (Singleton<ObjectivesManager>.Instance.IsAllSecondaryObjectivesMet() == true) {
                    // Int arguments give a whole number from 17 to 42. It is widened to float and
                    // used both as the coroutine time and as the message duration.
                    float unlockTime = Random.Range(17, 43);
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Downloading data....", unlockTime);
                    // PlayMakerFSM.BroadcastEvent sends Alert to every FSM, and it is sent only
                    // when the scenario is not already on alert.
                    if (Singleton<ScenarioManager>.Instance.GetIsAlertStatus() == false) {
                        PlayMakerFSM.BroadcastEvent("Alert"); // adding this because silentAssassinGuy seemed to keep searching forever
                    }
                    // Re-entering during a running download does not restart it; the original
                    // timer continues, and a cancel asked for by leaving is withdrawn.
                    isCancelDownload = false;
                    if (isRunning_CoUnlock == false) {
                        StartCoroutine(CoUnlock(unlockTime));
                    }
                }
                else {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Need encryption key", 3.5f);
                }        
            }
        }
        
        void OnTriggerExit(Collider collider) {
            // Only the player leaving during a running, unfinished download asks for a cancel; the
            // coroutine acts on it on its next frame.
            if (isUnlocked == false && collider.gameObject.CompareTag("Player") &&  isRunning_CoUnlock == true) {
                isCancelDownload = true;
            }
        }

        /// <summary>
        /// Resets both flags so a later entry can start a fresh CoUnlock with a new random time.
        /// </summary>
        void CancelDownload() {
            isCancelDownload = false;
            isRunning_CoUnlock = false;
        }
        
        private IEnumerator CoUnlock(float unlockTime) {
            isRunning_CoUnlock = true;
            float timer = unlockTime;
            // Cancel is checked once per frame after the decrement. A cancel raised on exit and
            // then cleared by re-entry before the next frame never reaches this check.
            while (timer > 0) {
                timer -= Time.deltaTime;
                if (isCancelDownload == true) {
                    CancelDownload();
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Download canceled", 3.5f);
                    yield break;
                }
                yield return null;
            }
            isUnlocked = true;
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Download complete", 2f);
            // Exfil is ordered with 2 passed to OrderExfil, the same value as the completion
            // message's duration.
            Singleton<ScenarioManager>.Instance.OrderExfil(2f);
            isRunning_CoUnlock = false;
        }

        public override bool IsObjectiveMet() {
            bool objectiveMet = true;
            // As in KeyObjective, a finished download stops counting once the mission timer hits
            // zero or the player dies.
            if (isUnlocked == false || 
                Singleton<MissionTimer>.Instance.GetTimeRemaining() <= 0 || 
                Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() == false) {
                objectiveMet = false;
            }
            return objectiveMet;
        }
    }
}
