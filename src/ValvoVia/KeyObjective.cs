/*
 * Secondary objective for the encryption key: the first player contact marks it picked up and
 * shows a message, and it registers itself in Start.
 */
using UnityEngine;

namespace ValvoVia {
    public class KeyObjective : Objective {
        private bool isPickedUp;

        protected override void Awake() {
            base.Awake();
        }
        
        void Start() {
            Singleton<ObjectivesManager>.Instance.RegisterSecondaryObjective(this);
        }

        void OnTriggerEnter(Collider collider) {
            if (collider.gameObject.CompareTag("Player") && isPickedUp == false) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Encryption key obtained. Find the main computer", 0f);
                isPickedUp = true;
            }
        }

        public override bool IsObjectiveMet() {
            bool objectiveMet = true;
            // Time and life are checked again on every call, so a picked-up key stops counting
            // once the mission timer reaches zero or the player dies.
            if (isPickedUp == false || 
                Singleton<MissionTimer>.Instance.GetTimeRemaining() <= 0 || 
                Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() == false) {
                objectiveMet = false;
            }
            return objectiveMet;
        }
    }
}
