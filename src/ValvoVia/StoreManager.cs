/*
 * Runs the in-app store scene as a singleton. Start reads the saved LastCheckpoint to pick where
 * the exit leads, runs Init once to prepare the arsenal and label each ammo product, and may show
 * an interstitial ad. While the component is enabled, purchase events from SIS.IAPManager add a
 * pack to the arsenal and relabel that product. CancelToMenu clears singletons before loading a
 * loading scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValvoVia
{
    public class StoreManager : MonoBehaviour
    {
        #region Instance Properties

        public static StoreManager instance;
        public UILabel exitButtonLabel;

        private bool isComingFromLoadout;
        public bool isInitInvManager;
        private bool isInitialized;

        #endregion

        #region MonoBehavior Functions

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
            if (DebugManager.instance != null)
            {
                DebugManager.instance.DisplayMessage("StoreManager Awake called");
            }
        }

        void OnEnable()
        {
            // Subscribing in OnEnable and removing in OnDisable means a disabled or destroyed
            // store gets no purchase callbacks. It also means re-enabling does not add a second
            // handler.
            SIS.IAPManager.purchaseSucceededEvent += Purchase;
        }

        void OnDisable()
        {
            SIS.IAPManager.purchaseSucceededEvent -= Purchase;
        }

        public void Start()
        {
            if (DebugManager.instance != null)
            {
                DebugManager.instance.DisplayMessage("StoreManager Start called");
            }
            if (!isInitialized)
            {
                Input.multiTouchEnabled = false; // workaround to fix entering store with previous touch input
                isComingFromLoadout = false;
                string ckpt = (string)SIS.DBManager.GetPlayerData("LastCheckpoint");
                // Only the exact string "Loadout" sends the exit back to LoadingLoadout and
                // relabels the button. Any other checkpoint leaves the label alone and exits to
                // LoadingMainMenu.
                if (ckpt.Equals("Loadout"))
                {
                    exitButtonLabel.text = "BaCk";
                    isComingFromLoadout = true;
                }
                Init();
            }
            ShowInterstitialAd();
        }

        public void ShowInterstitialAd()
        {
            // Random.Range with int bounds excludes the upper one, so the result is 0 or 1 and an
            // ad is requested about half the time.
            if (Random.Range(0,2) == 0)
            {
                Singleton<AdManager>.Instance.ShowInterstitialAd();
            }
        }

        #endregion

        #region Instance Functions

        public void Init()
        {
            if (DebugManager.instance != null)
            {
                DebugManager.instance.DisplayMessage("StoreManager Init called");
            }
            if (!isInitialized)
            {
                // isInitialized is set even when isInitInvManager is false. In that case later
                // Init calls neither initialise the arsenal nor refresh the labels.
                if (isInitInvManager)
                {
                    Input.multiTouchEnabled = false;
                    Singleton<ArsenalManager>.Instance.Init();
                    RefreshContainers();
                }

                isInitialized = true;
            }
        }

        public void RefreshContainers()
        {
            foreach(KeyValuePair<string,int> kvp in Singleton<ArmsManifest>.Instance.GetAmmoProdIdItemIdTable())
            {
                string prodId = kvp.Key; // indexer takes KEY
                RefreshIAPItem(prodId);
            }
        }

        public void RefreshIAPItem(string productId)
        {
            SIS.IAPItem iAPItem = SIS.ShopManager.GetIAPItem(productId);
            if (iAPItem != null)
            {
                iAPItem.title.text = Singleton<ArmsManifest>.Instance.GetNameOfAmmoProdId(productId) + " (" + Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(productId) + " owned)";
                // The buy button is hidden once the owned count reaches the product's maximum, for
                // example 5 owned with a maximum of 5. Nothing in this class shows it again.
                if ( Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(productId) >= Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(productId) )
                {
                    NGUITools.SetActive(iAPItem.buyButton, false);
                }
            }
        }

        // A bought ammo pack goes into the arsenal, which is saved, and its row is refreshed.
        void Purchase(string productId)
        {
            Singleton<ArsenalManager>.Instance.IncrementQuantityOfAmmoProdId(productId, Singleton<ArmsManifest>.Instance.GetPackOfAmmoProdId(productId));
            Singleton<ArsenalManager>.Instance.Save();
            RefreshIAPItem(productId);
        }

        public void SoundChime()
        {
            AudioManager.PlaySound("GlassHitScroll6");
        }

        public void CancelToMenu()
        {
            SoundChime();
            LeavingSceneCleanup();

            // isComingFromLoadout was set in Start from the LastCheckpoint value.
            if (isComingFromLoadout)
            {
                Application.LoadLevel("LoadingLoadout");
            }
            else
            {
                Application.LoadLevel("LoadingMainMenu");
            }    
        }

        private void LeavingSceneCleanup()
        {
            SingletonClearer.ClearSingletons();
        }
        #endregion
    }
}
