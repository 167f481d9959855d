// Stand-in for the OpenIAB billing plug-in (OnePF.OpenIAB, OpenIAB_Android, Options, Inventory,
// Purchase, SkuDetails and OpenIABEventManager). It answers unpaid: init reports billing supported,
// a query gives the mapped SKUs with a price and no purchases, a purchase fails. Only a test's own
// call (AddOwnedPurchaseForTest, LetNextPurchaseSucceedForTest) may add an owned purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING = 0 }
    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT = 2 }

    public class Options
    {
        public int discoveryTimeoutMs = 5000;
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs = 10000;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string ItemType { get; internal set; }
        public string Sku { get; internal set; }
        public int PurchaseState { get; internal set; }
    }

    public class SkuDetails
    {
        internal string Sku;
        public string Price { get; internal set; }
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> skus = new Dictionary<string, SkuDetails>();
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

        internal void Add(SkuDetails details) { skus[details.Sku] = details; }
        internal void Add(Purchase purchase) { purchases[purchase.Sku] = purchase; }

        public List<SkuDetails> GetAllAvailableSkus() { return skus.Values.ToList(); }
        public List<Purchase> GetAllPurchases() { return purchases.Values.ToList(); }
    }

    public static class OpenIAB
    {
        /// <summary>Setting: the price every SKU is listed at.</summary>
        public static string price = "0,99 €";
        static readonly List<string> mapped = new List<string>();
        static readonly List<string> owned = new List<string>();
        static bool nextPurchaseSucceeds;

        public static void mapSku(string sku, string storeName, string storeSku) { if (!mapped.Contains(sku)) mapped.Add(sku); }

        public static void init(Options options) { OpenIABEventManager.RaiseBillingSupported(); }

        public static void queryInventory() { queryInventory(mapped.ToArray()); }
        public static void queryInventory(string[] inAppSkus)
        {
            var inventory = new Inventory();
            foreach (string sku in inAppSkus.Where(mapped.Contains))
                inventory.Add(new SkuDetails { Sku = sku, Price = price });
            foreach (string sku in owned)
                inventory.Add(new Purchase { ItemType = "inapp", Sku = sku, PurchaseState = 0 });
            OpenIABEventManager.RaiseQueryInventorySucceeded(inventory);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (nextPurchaseSucceeds && mapped.Contains(sku))
            {
                nextPurchaseSucceeds = false;
                owned.Add(sku);
                OpenIABEventManager.RaisePurchaseSucceeded(new Purchase { ItemType = "inapp", Sku = sku, PurchaseState = 0 });
                return;
            }
            OpenIABEventManager.RaisePurchaseFailed(6, "Unable to buy item " + sku + ": the store stand-in takes no payment");
        }

        /// <summary>For tests only: the store reports this SKU as owned from now on.</summary>
        public static void AddOwnedPurchaseForTest(string sku) { owned.Add(sku); }
        /// <summary>For tests only: the next purchase of a mapped SKU succeeds.</summary>
        public static void LetNextPurchaseSucceedForTest() { nextPurchaseSucceeds = true; }
        /// <summary>For tests only: back to a store that knows no SKU and no purchase.</summary>
        public static void ResetForTest() { mapped.Clear(); owned.Clear(); nextPurchaseSucceeds = false; }
    }
}

/// <summary>The plug-in's event hub; the stand-in raises the events as the plug-in does.</summary>
public class OpenIABEventManager : UnityEngine.MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void RaiseQueryInventorySucceeded(OnePF.Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
    internal static void RaisePurchaseSucceeded(OnePF.Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void RaisePurchaseFailed(int code, string error) { purchaseFailedEvent?.Invoke(code, error); }
}
