// Stand-in for the Simple IAP System package (namespace SIS): DBManager keeps player data, funds and
// the purchased / selected flags in PlayerPrefs; ShopManager, IAPManager and IAPItem run the
// virtual-currency shop, with products and prices set by the host's scene as the package's settings
// would. A real-money purchase answers unpaid: only a test's own call (DBManager.SetToPurchased) may
// mark one purchased. The data classes of src/SIS/IAPGroup.cs are not redefined here.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    public enum IAPType { nonConsumable, consumableVirtual, nonConsumableVirtual }

    public class DBManager : MonoBehaviour
    {
        const string PrefsKey = "SIS_data";
        static JSONClass data;
        static DBManager instance;

        /// <summary>Raised when funds or flags change.</summary>
        public static event Action updatedDataEvent;

        void Awake() { if (instance == null) { instance = this; DontDestroyOnLoad(gameObject); } }
        public static DBManager GetInstance() { return instance; }

        static JSONClass Section(string name)
        {
            if (data == null)
            {
                string saved = PlayerPrefs.GetString(PrefsKey, "");
                data = saved.Length > 0 ? (JSONClass)JSONNode.Parse(saved) : new JSONClass();
            }
            if (!(data[name] is JSONClass)) data[name] = new JSONClass();
            return (JSONClass)data[name];
        }
        /// <summary>Forgets the cached data so it is read again from PlayerPrefs (a new start).</summary>
        public static void Reload() { data = null; }
        static void Save(bool notify)
        {
            PlayerPrefs.SetString(PrefsKey, data.ToString());
            if (notify) updatedDataEvent?.Invoke();
        }

        public static JSONNode GetPlayerData(string key) { return Section("Player")[key]; }
        /// <summary>Stores a value under the key; null removes the key.</summary>
        public static void SetPlayerData(string key, JSONNode value)
        {
            if (ReferenceEquals(value, null)) Section("Player").Remove(key); else Section("Player")[key] = value;
            Save(false);
        }

        public static int GetFunds(string currency) { return Section("Funds")[currency].AsInt; }
        public static void SetFunds(string currency, int amount) { Section("Funds")[currency] = new JSONData(amount); Save(true); }

        public static bool isPurchased(string id) { return Section("Purchased")[id].AsBool; }
        public static void SetToPurchased(string id) { Section("Purchased")[id] = new JSONData(true); Save(true); }
        public static bool isSelected(string id) { return Section("Selected")[id].AsBool; }
        /// <summary>Selecting one product deselects the others of its shop group when single is true.</summary>
        public static void SetToSelected(string id, bool single)
        {
            JSONClass selected = Section("Selected");
            if (single)
            {
                string group = IAPManager.GetProduct(id)?.group;
                if (group != null)
                    foreach (string other in IAPManager.products.Where(p => p.group == group).Select(p => p.id)) selected.Remove(other);
            }
            selected[id] = new JSONData(true);
            Save(true);
        }
    }

    /// <summary>Products and prices, as the package's settings hold them (filled by the host's scene).</summary>
    public class IAPManager : MonoBehaviour
    {
        public class Product { public string id, group, currency; public IAPType type; public int price; }
        public static readonly List<Product> products = new List<Product>();
        public static event Action<string> purchaseSucceededEvent;

        public static void AddProduct(string group, string id, IAPType type, string currency, int price)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new Product { id = id, group = group, type = type, currency = currency, price = price });
        }
        public static Product GetProduct(string id) { return products.FirstOrDefault(p => p.id == id); }

        /// <summary>Buys a product: virtual ones with funds (refused when too few), real-money ones answer unpaid.</summary>
        public static void PurchaseProduct(string id)
        {
            Product p = GetProduct(id);
            string error = null;
            if (p == null) error = "unknown product " + id;
            else if (p.type != IAPType.consumableVirtual && p.type != IAPType.nonConsumableVirtual) error = "not paid: no billing service";
            else if (p.type == IAPType.nonConsumableVirtual && DBManager.isPurchased(id)) error = "already purchased";
            else if (DBManager.GetFunds(p.currency) < p.price) error = "insufficient funds";
            if (error != null)
            {
                Debug.Log("Purchase of " + id + " failed: " + error);
                return;
            }
            DBManager.SetFunds(p.currency, DBManager.GetFunds(p.currency) - p.price);
            if (p.type == IAPType.nonConsumableVirtual) DBManager.SetToPurchased(id);
            Debug.Log("Purchased " + id);
            purchaseSucceededEvent?.Invoke(id);
        }
    }

    /// <summary>A shop row: its title and buy button; Select and Purchase are what its buttons do.</summary>
    public class IAPItem : MonoBehaviour
    {
        public string productId;
        public Text title;
        public GameObject buyButton;

        public void Purchase() { IAPManager.PurchaseProduct(productId); }
        public void Select()
        {
            if (!DBManager.isPurchased(productId)) { Debug.Log(productId + " is not purchased"); return; }
            DBManager.SetToSelected(productId, true);
            ShopManager.RaiseItemSelected(productId);
        }
    }

    public class ShopManager : MonoBehaviour
    {
        public static event Action<string> itemSelectedEvent;
        internal static void RaiseItemSelected(string id) { itemSelectedEvent?.Invoke(id); }

        public static IAPItem GetIAPItem(string id) { return FindObjectsOfType<IAPItem>().FirstOrDefault(i => i.productId == id); }

        /// <summary>Shows each row's buy button for what can still be bought.</summary>
        public static void SetItemState()
        {
            foreach (IAPItem item in FindObjectsOfType<IAPItem>())
            {
                IAPManager.Product p = IAPManager.GetProduct(item.productId);
                bool owned = p != null && p.type == IAPType.nonConsumableVirtual && DBManager.isPurchased(item.productId);
                if (item.buyButton != null) item.buyButton.SetActive(!owned);
            }
        }

        /// <summary>The shop's buttons: buy, then select, a product by id.</summary>
        public void Purchase(string id) { GetIAPItem(id)?.Purchase(); }
        public void Select(string id) { GetIAPItem(id)?.Select(); }
    }
}
