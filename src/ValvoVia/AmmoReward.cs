/*
 * Quest reward that tops up one ammo product as far as its manifest maximum allows, or pays backup
 * cash when there is no room left, and updates the HUD either way.
 */
using UnityEngine;

namespace ValvoVia
{
	public class AmmoReward : QuestReward
	{
		public string ammoProdId;
		public int ammoAmount;
			
		public int backupCashAmount;

		public override void Dispense () {
			// The grant is capped at the remaining capacity: with ammoAmount 30, a max of 100 and
			// 90 owned, 10 rounds are given; with 100 owned the result is 0 and the cash branch
			// runs.
			int actualAmount = Mathf.Min(ammoAmount, Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(ammoProdId) - Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId));
			if (actualAmount <= 0) {
				Singleton<PlayerManager>.Instance.GetWallet().IncrementCash(backupCashAmount);
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got " + backupCashAmount + " cash", defaultMessageDuration);
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
			} else {
				Singleton<ArsenalManager>.Instance.IncrementQuantityOfAmmoProdId (ammoProdId, actualAmount);

				Weapon weapon = Singleton<WeaponManager>.Instance.GetActiveWeapon ();
				if (!weapon.isMelee) {
					int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId (weapon.productId);
					// The HUD inventory count is refreshed only when the active non-melee weapon
					// uses this same ammo product.
					if (ammoProdId.Equals (Singleton<ArmsManifest>.Instance.GetAmmoProdIdOfAmmoItemId (ammoItemId))) {
						Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(weapon.GetInvAmmo());
					}
				}

				Singleton<UIManager>.Instance.GetPanelManager ().GetHUDPanel ().DisplaySecondaryMessage ("You got " + actualAmount + " ammo (" + ammoProdId + ")", defaultMessageDuration);
			}
		}
	}
}
