/*
 * Pickup that adds a random 49 to 98 wood, capped at the backpack's free space, then refreshes the
 * HUD and despawns.
 */
using UnityEngine;

namespace ValvoVia
{
	public class WoodPickup : Pickup
	{
		// random wood pickup from 49 to 98
		protected override void Obtain() {
			amount = Random.Range(49, 99);

			int current = Singleton<PlayerManager>.Instance.GetBackpack().GetWood();
			if (current >= Singleton<PlayerManager>.Instance.GetBackpack().maxWood) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more wood", 2.5f);
				// When the backpack is full, the method returns before base.Obtain, so the pickup
				// is not despawned.
				return;
			}
				
			// Example: with maxWood 200, 180 carried and a roll of 60, only 20 wood is added.
			int actualAmount = Mathf.Min(amount, Singleton<PlayerManager>.Instance.GetBackpack().maxWood - current);

			Singleton<PlayerManager>.Instance.GetBackpack().IncrementWood(actualAmount);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWood());
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Picked up " + actualAmount + " wood", defaultMessageDuration);

			base.Obtain();
		}
	}
}
