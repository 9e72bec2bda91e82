/*
 * Water barrel that stores a saved water level and moves water to and from the player's backpack.
 * Fill and Receive each check preconditions, compute the amount into tempAmount, start a pour
 * sound and subscribe the matching Execute method to its finish, which applies the transfer and
 * updates the HUD. isOperationInProgress blocks new requests until the pending one ends. Examine,
 * Fill and Receive read waterBarrelStorage, so Load must have run before them.
 */
using UnityEngine;

namespace ValvoVia
{
	// Filled with water from the survivor's backpack
	public class WaterBarrel : Item, IReceivable<int>, IFillable<int>, IExaminable
	{
		public GameObject foodCrateObject;
		public GameObject waterBarrelObject;

		public int maxAmount = 200;
		public float defaultMessageDuration = 2.5f;

		private WaterBarrelStorage waterBarrelStorage;
			
		/// <summary>
		/// The amount is computed at request time and applied when the sound finishes, without
		/// being recomputed in between.
		/// </summary>
		private int tempAmount;

		[System.Serializable]
		private class WaterBarrelStorage {
			public int CurrentAmount {
				get;
				set;
			}
		}

		// Examine the water barrel for the latest inventory
		public void Examine() {
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel holds " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
		}

		// fill the containing water barrel from the player's water in inventory
		public void Fill(int fillAmount) {
			// A second request while a pour is pending is ignored.
			if (isOperationInProgress) {
				return;
			}
				
			isOperationInProgress = true;

			if (!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				isOperationInProgress = false;
				return;
			}

			// The request is refused when the backpack holds no water.
			if (Singleton<PlayerManager>.Instance.GetBackpack().GetWater() <= 0) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any water", defaultMessageDuration);
				isOperationInProgress = false;
				return;
			}

			if (waterBarrelStorage.CurrentAmount >= maxAmount) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel full " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
				isOperationInProgress = false;
				return;
			}


			// Takes the smallest of free space, requested amount and carried water: with max 200,
			// current 180, fillAmount 50 and 30 water carried, tempAmount is min(20, min(50, 30))
			// = 20.
			tempAmount = Mathf.Min(maxAmount - waterBarrelStorage.CurrentAmount, Mathf.Min(fillAmount, Singleton<PlayerManager>.Instance.GetBackpack().GetWater()));

			playSoundResult = AudioManager.PlaySound("pourIn");
			if (playSoundResult != null && playSoundResult.SoundPlayed) {
				playSoundResult.ActingVariation.SoundFinished += ExecuteFill;
			} else {
				// If the sound did not play, the flag is cleared and no water moves at all.
				isOperationInProgress = false;
				playSoundResult = null;
			}

		}

		// Execute the fill after the interaction sound is done
		private void ExecuteFill()
		{
			// The transfer runs only while a request is pending.
			if (!isOperationInProgress) {
				return;
			}

			// Checked again because the barrel may have been disabled while the sound played.
			if (!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				isOperationInProgress = false;
				return;
			}

			waterBarrelStorage.CurrentAmount += tempAmount;

			Singleton<PlayerManager>.Instance.GetBackpack().DecrementWater(tempAmount);

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWater());

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel filled " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);

			// The full message follows once the fill reaches maxAmount, and the assignment clamps
			// any overshoot.
			if (waterBarrelStorage.CurrentAmount >= maxAmount) {
				waterBarrelStorage.CurrentAmount = maxAmount;
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel full " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
			}

			isOperationInProgress = false;
			playSoundResult = null;
		}

		// receive water from the barrel (give to player)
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

			if (waterBarrelStorage.CurrentAmount <= 0) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel empty " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
				isOperationInProgress = false;
				return;
			}

			// The request is refused when the backpack is already at its maxWater.
			if (Singleton<PlayerManager>.Instance.GetBackpack().GetWater() >= Singleton<PlayerManager>.Instance.GetBackpack().maxWater) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more water", defaultMessageDuration);
				isOperationInProgress = false;
				return;
			}

			// Example: with 34 in the barrel, receiveAmount 50, maxWater 100 and 80 carried,
			// tempAmount is min(34, min(50, 20)) = 20, leaving 14 in the barrel.
			tempAmount = Mathf.Min(waterBarrelStorage.CurrentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxWater - Singleton<PlayerManager>.Instance.GetBackpack().GetWater()));

			playSoundResult = AudioManager.PlaySound("pourOut");
			if (playSoundResult != null && playSoundResult.SoundPlayed) {
				playSoundResult.ActingVariation.SoundFinished += ExecuteReceive;
			} else {
				isOperationInProgress = false;
				playSoundResult = null;
			}
		}

		private void ExecuteReceive()
		{
			if (!isOperationInProgress) {
				return;
			}

			if (!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				isOperationInProgress = false;
				return;
			}

			waterBarrelStorage.CurrentAmount -= tempAmount;

			Singleton<PlayerManager>.Instance.GetBackpack().IncrementWater(tempAmount);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWater());

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel now " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);

			// Reaching 0 brings the empty message, and the assignment keeps the level from going
			// negative.
			if (waterBarrelStorage.CurrentAmount <= 0) {
				waterBarrelStorage.CurrentAmount = 0;
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Water barrel empty " + waterBarrelStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
			}

			isOperationInProgress = false;
			playSoundResult = null;
		}

		public override void Serialize() {
			// The key is fixed, so every WaterBarrel instance saves to and loads from the same
			// entry.
			DataManager.Save("WaterBarrelStorage", waterBarrelStorage);
		}

		public override void Load() {
			WaterBarrelStorage tempData = (WaterBarrelStorage) DataManager.Load("WaterBarrelStorage");
			if (tempData == null) {
				tempData = new WaterBarrelStorage();
				// A barrel with no saved data starts with 34 units.
				tempData.CurrentAmount = 34;
			}
			waterBarrelStorage = tempData;
		}
	}
}
