/*
 * Lets the player spend backpack wood to restore a door's hit points, reports the door's state on
 * the HUD, and breaks it into pooled wood pieces. Repair checks the request, fixes the amount in
 * tempAmount and starts a construction sound. ExecuteRepair is hooked to that sound's
 * SoundFinished event and applies the change when it fires. The inherited isOperationInProgress
 * flag blocks a second request until the first finishes or is dropped. Break clears that flag and
 * stops any pending sound.
 */
using UnityEngine;

namespace ValvoVia {
    public class BreakableDoor : Item, IRepairable<int>, IExaminable {

        public Transform woodPieces;
        public Killable killable;

        public float defaultMessageDuration = 2.5f;
        public float repairTimer = 2f;

        /// <summary>
        /// Amount chosen by Repair and applied later by ExecuteRepair; it is held between the two
        /// calls while the sound plays.
        /// </summary>
        private int tempAmount;

        public override void Init() {
            if (!isInitialized) {
                isInitialized = true;
            }
        }

        public void Examine() {
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Door " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
        }

        /// <summary>
        /// Each early exit below clears the flag again, so a refused request leaves the door ready
        /// for the next one.
        /// </summary>
        public void Repair(int repairPoints) {
            if (isOperationInProgress) {
                return;
            }

            isOperationInProgress = true;

            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // Check for wood on player
            if (Singleton<PlayerManager>.Instance.GetBackpack().GetWood() <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any wood", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Check if door can receieve any more wood
            if (killable.CurrentHitPoints >= killable.maxHitPoints.Value) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Door fully repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Takes the smallest of the missing hit points, the requested points and the wood
            // carried. For example, max 200, current 180, request 50 and wood 30 give min(20,
            // min(50, 30)) = 20.
            tempAmount = Mathf.Min(killable.maxHitPoints.Value - killable.CurrentHitPoints, Mathf.Min(repairPoints, Singleton<PlayerManager>.Instance.GetBackpack().GetWood()));
            
            playSoundResult = AudioManager.PlaySound("construction");

            // Without a played sound there is no callback to finish the job, so the repair is
            // abandoned with no wood spent.
            if (playSoundResult != null && playSoundResult.SoundPlayed) {
                playSoundResult.ActingVariation.SoundFinished += ExecuteRepair;
            } else {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }

        private void ExecuteRepair() {
            // Returns at once when Break has already cleared the flag, so neither hit points nor
            // wood change.
            if (!isOperationInProgress) {
                return;
            }

            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            killable.AddHitPoints(tempAmount);
            Singleton<PlayerManager>.Instance.GetBackpack().DecrementWood(tempAmount);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWood());
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Door repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);

            // Check if door is at max
            if (killable.CurrentHitPoints >= killable.maxHitPoints.Value) {
                killable.CurrentHitPoints = killable.maxHitPoints.Value;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Door fully repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
            }

            isOperationInProgress = false;
            playSoundResult = null;
        }

        public void IncrementMax(int hitPoints) {
            // Adds a signed change to the maximum but never lets it fall below 1. For example, max
            // 10 with -15 gives 1.
            killable.maxHitPoints.Value = Mathf.Max(killable.maxHitPoints.Value + hitPoints, 1);
        }

        public void Break() {
            if (isOperationInProgress) {
                isOperationInProgress = false;
            }

            // Stops any pending repair sound. Because the flag is already cleared, ExecuteRepair
            // would return without effect if it still ran.
            if (playSoundResult != null) {
                playSoundResult.ActingVariation.Stop(false);
                playSoundResult = null;
            }

            AudioManager.PlaySound("wood_breaking");
            PoolBoss.SpawnInPool(woodPieces, transform.position, transform.rotation);
        }
    }
}
