/*
 * Keeps one persistent object that runs chapter in-app purchases through the OpenIAB plugin. Awake
 * keeps the first instance and checks whether any package in a fixed list is launchable; if one
 * is, purchases are blocked. Start maps every chapter SKU to the Google store and initialises the
 * plugin. Plugin events then arrive while this object is enabled: billing support schedules an
 * inventory query, and a successful query stores the inventory and the price and, on the first app
 * start, marks owned chapters in PlayerPrefs. A successful purchase marks the chapter as bought,
 * and CheckIfChapterIsAllreadyPurchased reads those PlayerPrefs flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppManager : MonoBehaviour {

    #region VARIABLES

    public static InAppManager Instance;
    /// <summary>
    /// Set once in Awake by IsAppInstalled. When it is true, PurchaseProduct still records the
    /// request but never contacts the store.
    /// </summary>
    bool isInAppDisabled = false;

    public OnePF.Inventory inventory;

    #region HACK APPS
    /// <summary>
    /// Package names scanned by IsAppInstalled; the list is filled in Awake only for the surviving
    /// instance.
    /// </summary>
    List<string> hackApps;
    #endregion
    #region CHAPTERS
    /// <summary>
    /// Each SKU is also the PlayerPrefs key that is set to 1 once that chapter is known to be
    /// owned.
    /// </summary>
    private const string GP_CHAPTER6_SKU = "teenagecrushchapter6";
    private const string GP_CHAPTER7_SKU = "teenagecrushchapter7";
    private const string GP_CHAPTER8_SKU = "teenagecrushchapter8";
    private const string GP_CHAPTER9_SKU = "teenagecrushchapter9";
    private const string GP_CHAPTER10_SKU = "teenagecrushchapter10";
    private const string GP_CHAPTER11_SKU = "teenagecrushchapter11";
    private const string GP_CHAPTER12_SKU = "teenagecrushchapter12";
    private const string GP_CHAPTER13_SKU = "teenagecrushchapter13";
    #endregion
    /// <summary>
    /// Passed to the plugin as the Google store key. Start logs an error while this still contains
    /// the template text.
    /// </summary>
    private string googlePublicKey = "TemplateGooglePublicKey";

    #endregion

    #region Unity Functions

    void Awake()
    {
        // A later copy destroys itself at once, so Instance keeps the first object and its event
        // subscriptions.
        if (Instance)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
            hackApps = new List<string>()
            {
                "com.cih.game_cih",
                "cc.madkite.freedom",
                "cc.cz.madkite.freedom",
                "net.d2dynoaqua.gg",
                "cn.mc1.sq",
                "com.dimonvideo.luckypatcher",
                "com.chelpus.lackypatch",
                "com.android.xxx",
                "org.sbtools.gamehack",
                "com.aqua.gameguardian",
                "it.evilsocket.dsploit",
                "com.forpda.lp",
                "com.dv.marketmod.installer",
                "cn.mc.sq",
                "org.creeplays.hack",
                "com.v_ware.anonhacks",
                "com.android.vending.billing.InAppBillingService.LUCK"
            };

            IsAppInstalled();
        }
    }

    /// <summary>
    /// Asks the Android package manager for a launch intent for each listed package and stops at
    /// the first one found. An exception from a lookup is swallowed so the scan continues. This
    /// uses the Android Java bridge, so it needs the Android runtime.
    /// </summary>
    void IsAppInstalled()
    {
        isInAppDisabled = false;
        AndroidJavaObject pm = AndroidNativeFunctions.currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launch = null;

        for (int i = 0; i < hackApps.Count; ++i)
        {
            try
            {
                launch = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", hackApps[i]);
            }
            catch (System.Exception e)
            {

            }
            // launch holds the result of the latest lookup; non-null means that package is
            // installed and launchable.
            if (launch != null)
            {
                break;
            }
        }
        if (launch != null)
        { isInAppDisabled = true; }
    }

    /// <summary>
    /// Subscribes to the plugin's static events. OnDisable removes the same handlers, so a disabled
    /// instance receives no callbacks.
    /// </summary>
    void OnEnable()
    {
        // Listen OpenIAB billing supported/not supported
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        // Listen to query inventory
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        // Listen for purchases
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        // in-app items consumeing events
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all OpenIABEventManager delegates
        // Listen OpenIAB billing supported/not supported
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        // Listen to query inventory
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        // Listen for purchases
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        // in-app items consumeing events
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    void Start()
    {
        // Each SKU maps to an identical identifier in the Google store; all mappings are made
        // before init is called.
        OnePF.OpenIAB.mapSku(GP_CHAPTER6_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER6_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER7_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER7_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER8_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER8_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER9_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER9_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER10_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER10_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER11_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER11_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER12_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER12_SKU);
        OnePF.OpenIAB.mapSku(GP_CHAPTER13_SKU, OnePF.OpenIAB_Android.STORE_GOOGLE, GP_CHAPTER13_SKU);

        // Actual init of the plugin
        #region DEBUG
        if (HelperClass.ContainsExtension(googlePublicKey, "TemplateGooglePublicKey"))
        {
            Debug.LogError("PODESI IN APP MANAGER GOOGLE PUBLIC KEY", this.gameObject);
        }
        #endregion

        // Timeouts are in milliseconds: 50 seconds for the inventory check and 25 seconds for
        // store discovery. VERIFY_EVERYTHING asks the plugin to verify against the store key added
        // below.
        OnePF.Options opts = new OnePF.Options();
        opts.checkInventoryTimeoutMs = 50000;
        opts.discoveryTimeoutMs = 25000;
        opts.checkInventory = true;
        opts.verifyMode = OnePF.OptionsVerifyMode.VERIFY_EVERYTHING;
        opts.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, googlePublicKey);

        // Transmit options and start the service
        opts.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

        OnePF.OpenIAB.init(opts);
    }

    #endregion

    #region BILLING EVENTS

    void billingSupportedEvent()
    {
        // Invoke looks QueryInventory up by name and calls it one second later, so renaming that
        // method breaks this call without a compile error.
        Invoke("QueryInventory", 1);
    }
    void billingNotSupportedEvent(string error)
    {
        Debug.Log(error);
    }
    /// <summary>
    /// A null inventory is ignored. Purchases with state 0 and type "inapp" are flagged in
    /// PlayerPrefs, but only when numberOfAppStarts is 1.
    /// </summary>
    void queryInventorySucceededEvent(OnePF.Inventory inventory)
    {
        if (inventory != null)
        {
            this.inventory = inventory;
            List<OnePF.Purchase> purchases = inventory.GetAllPurchases();
            GetPrices();
            if (GeneralSettings.numberOfAppStarts == 1)
            {
                for (int i = 0; i < purchases.Count; i++)
                {
                    if (purchases[i].PurchaseState == 0 && purchases[i].ItemType == "inapp")
                    {
                        PlayerPrefs.SetInt(purchases[i].Sku, 1);
                        PlayerPrefs.Save();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the first available SKU's price as the one chapter price shown on buttons. An empty SKU
    /// list makes details[0] throw.
    /// </summary>
    private void GetPrices()
    {
        
        List<OnePF.SkuDetails> details = inventory.GetAllAvailableSkus();
        GeneralSettings.chapterPrice = details[0].Price;
    }


    void queryInventoryFailedEvent(string error)
    {
        Debug.Log(error);
    }
    /// <summary>
    /// Any successful purchase sets isInAppBought and hands control to RewardAndInterstitialAds,
    /// whatever the SKU.
    /// </summary>
    void purchaseSucceededEvent(OnePF.Purchase purchase)
    {

        #region CHAPTER BOUGHT LOGIC
        GeneralSettings.isInAppBought = true;

        RewardAndInterstitialAds.Instance.ChapterBought();
        #endregion
    }
    void purchaseFailedEvent(int errorNumber, string error)
    {
        // An "Item Already Owned" error triggers a fresh inventory query, so the inventory is
        // reloaded through queryInventorySucceededEvent.
        if (HelperClass.ContainsExtension(error, "Item Already Owned"))
        {
            OnePF.OpenIAB.queryInventory();
        }
        Debug.Log(error);
    }
    void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
    {

    }
    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log(error);
    }

    /// <summary>
    /// Requests details for all eight chapter SKUs so their prices and ownership come back in the
    /// inventory event.
    /// </summary>
    public void QueryInventory()
    {
        OnePF.OpenIAB.queryInventory(new string[] { GP_CHAPTER6_SKU, GP_CHAPTER7_SKU, GP_CHAPTER8_SKU, GP_CHAPTER9_SKU, GP_CHAPTER10_SKU, GP_CHAPTER11_SKU, GP_CHAPTER12_SKU, GP_CHAPTER13_SKU });
    }

    /// <summary>
    /// The chapter number and the click flag are recorded before the block check, so both globals
    /// are set even when the purchase is stopped. Chapters 6 to 13 map to their own SKU, and any
    /// other number falls back to the chapter 6 SKU.
    /// </summary>
    public void PurchaseProduct(int chapterNumber)
    {
        
        GeneralSettings.lastBoughtChapter = chapterNumber;

        GeneralSettings.isInAppClicked = true;

        if (isInAppDisabled)
        {
            return;
        }

        string sku = GP_CHAPTER6_SKU;

        switch (chapterNumber)
        {
            #region PURCHASE
            case 6:
                sku = GP_CHAPTER6_SKU;
                break;
            case 7:
                sku = GP_CHAPTER7_SKU;
                break;
            case 8:
                sku = GP_CHAPTER8_SKU;
                break;
            case 9:
                sku = GP_CHAPTER9_SKU;
                break;
            case 10:
                sku = GP_CHAPTER10_SKU;
                break;
            case 11:
                sku = GP_CHAPTER11_SKU;
                break;
            case 12:
                sku = GP_CHAPTER12_SKU;
                break;
            case 13:
                sku = GP_CHAPTER13_SKU;
                break;
            #endregion
        }

        // The empty string is passed as the purchase's developer payload.
        OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
    }

    #region CHECK IN APP PURCHASE(S)

    /// <summary>
    /// Looks up the SKU one chapter above the given number: 5 checks the chapter 6 SKU, and so on
    /// up to 12, which checks chapter 13. Other numbers fall back to the chapter 6 SKU. Returns
    /// true only when that SKU's PlayerPrefs flag is exactly 1.
    /// </summary>
    public bool CheckIfChapterIsAllreadyPurchased(int chapterNumber)
    {
        string sku = GP_CHAPTER6_SKU;

        switch (chapterNumber)
        {
            #region PURCHASE
            case 5:
                sku = GP_CHAPTER6_SKU;
                break;
            case 6:
                sku = GP_CHAPTER7_SKU;
                break;
            case 7:
                sku = GP_CHAPTER8_SKU;
                break;
            case 8:
                sku = GP_CHAPTER9_SKU;
                break;
            case 9:
                sku = GP_CHAPTER10_SKU;
                break;
            case 10:
                sku = GP_CHAPTER11_SKU;
                break;
            case 11:
                sku = GP_CHAPTER12_SKU;
                break;
            case 12:
                sku = GP_CHAPTER13_SKU;
                break;
            #endregion
        }

        if (PlayerPrefs.GetInt(sku, 0) == 1)
        {
            return true;
        }

        return false;
    }

    #endregion
       
    #endregion
}
