/*
 * Stores the player's cash, loading it from DataManager with 150 as the default and showing it on
 * the HUD during Init, which must run before the other methods. SetCash and DecrementCash keep
 * cash at zero or more; for example, 5 cash minus 12 removes only 5. Save writes the value back
 * once it has been loaded.
 */
using UnityEngine;
using System;

namespace ValvoVia {
    public class Wallet : MonoBehaviour {
        private WalletStorage walletStorage;

        public void Init() {
            walletStorage = LoadWalletStorage();
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(walletStorage.Cash);
        }

        public int GetCash()
        {
            return walletStorage.Cash;
        }

        public void SetCash(int amount)
        {
            walletStorage.Cash = Mathf.Max(amount, 0);
        }

        public void IncrementCash(int amount)
        {
            // No upper bound is applied here.
            walletStorage.Cash += amount;
        }

        public void DecrementCash(int amount = 1)
        {
            walletStorage.Cash -= Mathf.Min(amount, walletStorage.Cash);
        }

        private WalletStorage LoadWalletStorage()
        {
            WalletStorage data = (WalletStorage)DataManager.Load("WalletStorage");
            if (data == null)
            {
                data = new WalletStorage();
                data.Cash = 150;
            }

            return data;
        }

        private void Serialize() {
            if (walletStorage != null) {
                DataManager.Save("WalletStorage", walletStorage);
            }
        }

        public void Save() {
            Serialize();
        }

        [System.Serializable]
        private class WalletStorage {
            public WalletStorage() {
            }

            public int Cash { get; set; }
        }
    }
}
