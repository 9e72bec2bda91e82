/*
 * Grants a quest reward through a virtual Dispense. The base class only shows a HUD message. The
 * two weapon rewards try their main weapon, then a backup weapon, then cash, skipping any weapon
 * already bought. A granted weapon is marked bought and selected, added to the arsenal with up to
 * 30 rounds of its ammo, equipped and announced. Cash is added to the wallet and the HUD total is
 * refreshed. The two subclasses differ only in the category they equip into.
 */
using UnityEngine;

namespace ValvoVia {
	public class QuestReward : MonoBehaviour {

	    public string rewardName;
	    public string rewardDescription;
        public float defaultMessageDuration = 5f;

        public QuestReward() {

        }

        public virtual void Dispense() {
            // The base message lasts a fixed 2.5 seconds instead of defaultMessageDuration.
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("Base QuestReward.Dispense() called", 2.5f);
        }
    }

    public class RifleReward : QuestReward
    {
        public string weaponProdId;
        public string backupProdId;
        public int backupCashAmount;

        public override void Dispense()
        {
            // "CASH" marks the last fallback, so a product id with exactly that value would also
            // be paid out as cash.
            string resultKey = weaponProdId;

            // Example: if the weapon is owned but the backup is not, the backup is granted. If
            // both are owned, backupCashAmount cash is paid.
            if (SIS.DBManager.isPurchased(resultKey))
            {
                resultKey = backupProdId;
                if (SIS.DBManager.isPurchased(resultKey))
                {
                    resultKey = "CASH";
                }
            }

            if (resultKey.Equals("CASH"))
            {
                PlayerManager.Instance.GetWallet().IncrementCash(backupCashAmount);
                UIManager.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got " + backupCashAmount + " cash", defaultMessageDuration);
                // The HUD shows the wallet's new total, not the amount just added.
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(PlayerManager.Instance.GetWallet().GetCash());
            }
            else
            {
                // load gun into player arsenal
                SIS.DBManager.SetToPurchased(resultKey);
                SIS.DBManager.SetToSelected(resultKey, true);
                ArsenalManager.Instance.AddWeaponProdIdToArsenal(resultKey);
                // Maps the weapon to its ammo item and then to that item's product id, whose
                // maximum caps the top-up.
                string ammoProdId = ArmsManifest.Instance.GetAmmoProdIdOfAmmoItemId(ArmsManifest.Instance.GetAmmoItemIdOfWeaponProdId(resultKey));
                // Gives at most 30 rounds and never goes past the maximum. With a maximum of 90
                // and 75 held this gives 15; with 0 held it gives 30.
                int amountToGive = Mathf.Min(30, ArmsManifest.Instance.GetMaxOfAmmoProdId(ammoProdId) - ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId(resultKey));
                ArsenalManager.Instance.IncrementQuantityOfAmmoByWeaponProdId(resultKey, amountToGive);

                // load gun into player hand
                StockpileManager.Instance.SetCategory("WeaponPrimary");
                // The category is set first so Equip places the weapon in the primary slot.
                // WeaponManager is reset only after equipping.
                StockpileManager.Instance.Equip(resultKey);
                WeaponManager.Instance.Reset();

                UIManager.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got a " + ArmsManifest.Instance.GetWeaponNameOfProdId(resultKey), defaultMessageDuration);
            }
        }
    }

    public class SidearmReward : QuestReward
    {
        public string weaponProdId;
        public string backupProdId;
        public int backupCashAmount;

        public override void Dispense()
        {
            // Same fallback chain as RifleReward: main weapon, then backup, then cash.
            string resultKey = weaponProdId;

            if (SIS.DBManager.isPurchased(weaponProdId))
            {
                resultKey = backupProdId;
                if (SIS.DBManager.isPurchased(backupProdId))
                {
                    resultKey = "CASH";
                }
            }

            if (resultKey.Equals("CASH"))
            {
                PlayerManager.Instance.GetWallet().IncrementCash(backupCashAmount);
                UIManager.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got " + backupCashAmount + " cash", defaultMessageDuration);
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(PlayerManager.Instance.GetWallet().GetCash());
            }
            else
            {

                // load gun into player arsenal
                SIS.DBManager.SetToPurchased(resultKey);
                SIS.DBManager.SetToSelected(resultKey, true);
                ArsenalManager.Instance.AddWeaponProdIdToArsenal(resultKey);
                string ammoProdId = ArmsManifest.Instance.GetAmmoProdIdOfAmmoItemId(ArmsManifest.Instance.GetAmmoItemIdOfWeaponProdId(resultKey));
                // Same top-up rule as the rifle: the lower of 30 and the room left under the ammo
                // maximum.
                int amountToGive = Mathf.Min(30, ArmsManifest.Instance.GetMaxOfAmmoProdId(ammoProdId) - ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId(resultKey));
                ArsenalManager.Instance.IncrementQuantityOfAmmoByWeaponProdId(resultKey, amountToGive);

                // load gun into player hand
                StockpileManager.Instance.SetCategory("Sidearm");
                // Same steps as RifleReward, except the weapon is equipped into the Sidearm
                // category.
                StockpileManager.Instance.Equip(resultKey);
                WeaponManager.Instance.Reset();

                UIManager.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got a " + ArmsManifest.Instance.GetWeaponNameOfProdId(resultKey), defaultMessageDuration);
            }
        }
    }
}
