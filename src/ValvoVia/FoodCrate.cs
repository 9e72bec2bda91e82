/*
 * Moves food between a storage crate and the player's backpack, and reports the crate's fill level
 * on the HUD. Fill and Receive each check the request, store the amount to move in tempAmount and
 * play a rustling sound. ExecuteFill or ExecuteReceive is hooked to that sound's SoundFinished
 * event; it then changes both the crate and the backpack and refreshes the HUD food count. The
 * inherited isOperationInProgress flag allows only one transfer to be pending at a time. The
 * crate's amounts live in a FoodCrateStorage that only Load assigns, so Load must run before
 * Examine, Fill or Receive.
 */
using UnityEngine;
using System;

namespace ValvoVia {
    public class FoodCrate : Item, IReceivable<int>, IFillable<int>, IExaminable {

        public GameObject foodCrateObject;

        /// <summary>
        /// Current and maximum food held by the crate; this object is what Serialize saves and Load
        /// restores.
        /// </summary>
        private FoodCrateStorage foodCrateStorage;

        /// <summary>
        /// Amount picked by Fill or Receive and applied by the matching Execute method once the
        /// sound ends.
        /// </summary>
        private int tempAmount;

        public float defaultMessageDuration = 2.5f;


        public void Examine() {
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate holds " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);
        }

        public void Fill(int fillAmount) {
            if (isOperationInProgress) {
                return;
            }

            isOperationInProgress = true;

            // An inactive crate cannot be used, so the menu is closed and the request dropped with
            // the flag cleared.
            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // Check for food on player
            if (Singleton<PlayerManager>.Instance.GetBackpack().GetFood() <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any food", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Check if food crate can receieve any more food
            if (foodCrateStorage.CurrentAmount >= foodCrateStorage.MaxAmount) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate full " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Moves the least of the free space, the requested amount and the food carried. For
            // example, crate 95/100, request 20 and food 8 give min(5, min(20, 8)) = 5.
            tempAmount = Mathf.Min(foodCrateStorage.MaxAmount - foodCrateStorage.CurrentAmount, Mathf.Min(fillAmount, Singleton<PlayerManager>.Instance.GetBackpack().GetFood()));

            playSoundResult = AudioManager.PlaySound("rustling");

            // If no sound played there is no callback to finish the transfer, so the request is
            // cancelled with nothing moved.
            if (playSoundResult != null && playSoundResult.SoundPlayed) {
                playSoundResult.ActingVariation.SoundFinished += ExecuteFill;
            } else {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }

        private void ExecuteFill() {
            // Returns if the flag was cleared before the sound ended, so no food moves.
            if (!isOperationInProgress) {
                return;
            }

            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            foodCrateStorage.CurrentAmount += tempAmount;
            Singleton<PlayerManager>.Instance.GetBackpack().DecrementFood(tempAmount);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetFood());
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate filled " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);

            // Pins the amount to the maximum and follows the filled message with a full message.
            if (foodCrateStorage.CurrentAmount >= foodCrateStorage.MaxAmount) {
                foodCrateStorage.CurrentAmount = foodCrateStorage.MaxAmount;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate full " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);
            }

            isOperationInProgress = false;
            playSoundResult = null;
        }

        /// <summary>
        /// Takes food out of the crate into the backpack, limited by what the crate holds and the
        /// space left in the backpack.
        /// </summary>
        public void Receive(int receiveAmount) {
            if (isOperationInProgress) {
                return;
            }

            isOperationInProgress = true;

            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // Check if food crate has any food
            if (foodCrateStorage.CurrentAmount <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate empty " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Check if player has space for more food
            if (Singleton<PlayerManager>.Instance.GetBackpack().GetFood() >= Singleton<PlayerManager>.Instance.GetBackpack().maxFood) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more food", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // For example, crate 5, request 10 and a backpack with maxFood 50 holding 48 give
            // min(5, min(10, 50 - 48)) = 2.
            tempAmount = Mathf.Min(foodCrateStorage.CurrentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxFood - Singleton<PlayerManager>.Instance.GetBackpack().GetFood()));

            playSoundResult = AudioManager.PlaySound("rustling");

            // As with Fill, a sound that did not play cancels the request instead of moving food
            // at once.
            if (playSoundResult != null && playSoundResult.SoundPlayed) {
                playSoundResult.ActingVariation.SoundFinished += ExecuteReceive;
            } else {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }

        private void ExecuteReceive() {
            // Returns if the flag was cleared before the sound ended, so neither the crate nor the
            // backpack changes.
            if (!isOperationInProgress) {
                return;
            }

            if (!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            foodCrateStorage.CurrentAmount -= tempAmount;
            Singleton<PlayerManager>.Instance.GetBackpack().IncrementFood(tempAmount);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetFood());
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate now " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);

            // Floors the amount at zero and follows the "now" message with an empty message.
            if (foodCrateStorage.CurrentAmount <= 0) {
                foodCrateStorage.CurrentAmount = 0;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Food crate empty " + foodCrateStorage.CurrentAmount + " / " + foodCrateStorage.MaxAmount, defaultMessageDuration);
            }

            isOperationInProgress = false;
            playSoundResult = null;
        }

        public override void Serialize() {
            // Saves the whole storage object under the fixed key that Load reads back.
            DataManager.Save("FoodCrateStorage", foodCrateStorage);
        }

        public override void Load() {
            FoodCrateStorage data = (FoodCrateStorage)DataManager.Load("FoodCrateStorage");
            // Without saved data the crate starts with 5 food out of 100.
            if (data == null) {
                data = new FoodCrateStorage();
                data.CurrentAmount = 5;
                data.MaxAmount = 100;
            }

            foodCrateStorage = data;
        }

        /// <summary>
        /// Plain data holder marked serializable so DataManager can store it whole.
        /// </summary>
        [System.Serializable]
        private class FoodCrateStorage {
            public FoodCrateStorage() { 

            }

            public int CurrentAmount { get; set; }
            public int MaxAmount { get; set; }
        }
    }
}
