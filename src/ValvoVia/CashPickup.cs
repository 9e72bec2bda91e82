/*
 * Pickup that adds a random 5 to 26 cash to the wallet, refreshes the HUD total and message, then
 * despawns through the base Obtain.
 */
using UnityEngine;

namespace ValvoVia
{
	public class CashPickup : Pickup
	{
		// random cash pickup from 5 to 26
		protected override void Obtain() {
			Debug.Log ("Picking up cash!");
			amount = Random.Range (5, 27);
			Singleton<PlayerManager>.Instance.GetWallet().IncrementCash(amount);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Picked up $" + amount + " cash", defaultMessageDuration);
			base.Obtain();
		}
	}
}
