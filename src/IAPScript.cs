/*
 * Wraps Unity IAP for seven products: three non-consumables that set PlayerPrefs flags, and four
 * consumables that add to the "myCash" balance. The store controller is kept in static fields, so
 * a completed initialization is shared by every instance and survives scene changes. Start calls
 * InitializePurchasing only while no controller exists. The Buy* methods funnel into BuyProductID,
 * and the store later reports the result through ProcessPurchase or OnPurchaseFailed. If the store
 * is not ready or fails to initialize, errorpanel is shown for three seconds.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
public class IAPScript : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Static, and null until OnInitialized runs; IsInitialized and Start both test it to decide
    /// whether to start store initialization.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Product IDs registered with the store and compared ordinally in ProcessPurchase; the receipt
    /// check in InitializePurchasing uses matching string literals, not these fields.
    /// </summary>
    public static string prostatus = "prostatus";
    public static string noads = "noads";
    public static string lives = "lives";
    public static string cash250 = "cash250";
    public static string cash550 = "cash550";
    public static string cash1250 = "cash1250";
    public static string cash3000 = "cash3000";

    public GameObject errorpanel;

    void Start () {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Works in two modes. Once initialized, it copies owned non-consumables from store receipts
    /// into PlayerPrefs and returns. Otherwise it builds the catalog and starts asynchronous
    /// initialization, which reports back through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            // WithID returns null for an ID the catalog lacks, so the null check must come before
            // reading hasReceipt.
            if (m_StoreController.products.WithID("noads") != null)
            {
                if (m_StoreController.products.WithID("noads").hasReceipt)
                {
                    PlayerPrefs.SetInt("noads", 1);
                }
            }
            if (m_StoreController.products.WithID("prostatus") != null)
            {
                if (m_StoreController.products.WithID("prostatus").hasReceipt)
                {
                    // Pro status also grants no-ads, matching what ProcessPurchase does for the
                    // same product.
                    PlayerPrefs.SetInt("pro", 1);
                    PlayerPrefs.SetInt("noads", 1);
                }
            }
            if (m_StoreController.products.WithID("lives") != null)
            {
                if (m_StoreController.products.WithID("lives").hasReceipt)
                {
                    PlayerPrefs.SetInt("lives", 2);
                }
            }
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(prostatus, ProductType.NonConsumable);
        builder.AddProduct(noads, ProductType.NonConsumable);
        builder.AddProduct(lives, ProductType.NonConsumable);
        // Consumables can be bought again and again; each completed purchase adds cash in
        // ProcessPurchase.
        builder.AddProduct(cash250, ProductType.Consumable);
        builder.AddProduct(cash550, ProductType.Consumable);
        builder.AddProduct(cash1250, ProductType.Consumable);
        builder.AddProduct(cash3000, ProductType.Consumable);
        // Returns before the store answers, so m_StoreController stays null until OnInitialized is
        // called on this component.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // OnInitialized sets both fields together.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyPro()
    {
        BuyProductID(prostatus);
    }
    public void BuyNoAds()
    {
        BuyProductID(noads);
    }
    public void BuyLives()
    {
        BuyProductID(lives);
    }

    public void Buy250()
    {
        BuyProductID(cash250);
    }
    public void Buy550()
    {
        BuyProductID(cash550);
    }
    public void Buy1250()
    {
        BuyProductID(cash1250);
    }
    public void Buy3000()
    {
        BuyProductID(cash3000);
    }

    /// <summary>
    /// Needs StartCoroutine on an active GameObject; the panel hides itself three seconds after
    /// being shown.
    /// </summary>
    IEnumerator Error()
    {
        errorpanel.SetActive(true);
        yield return new WaitForSeconds(3);
        errorpanel.SetActive(false);
    }
    /// <summary>
    /// Initialization is asynchronous, so when the controller is missing, the InitializePurchasing
    /// call at the top only starts it. IsInitialized is then still false and the else branch shows
    /// the error. The purchase is not queued, so the user has to try again after OnInitialized.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // availableToPurchase is false when the store does not offer the product, and then
            // nothing is bought.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later in ProcessPurchase or OnPurchaseFailed, not here.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            StartCoroutine(Error());
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Setting both fields makes IsInitialized true; until then every buy attempt shows the
        // error panel.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        StartCoroutine(Error());
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants the reward matching the product ID, then returns Complete, which tells the store the
    /// purchase has been delivered. An unrecognized ID is logged and completed as well, with no
    /// reward.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, IAPScript.prostatus, StringComparison.Ordinal))
        {
            Debug.Log("Pro Status");
            PlayerPrefs.SetInt("pro", 1);
            PlayerPrefs.SetInt("noads", 1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.noads, StringComparison.Ordinal))
        {
            Debug.Log("No Ads");
            PlayerPrefs.SetInt("noads", 1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.lives, StringComparison.Ordinal))
        {
            Debug.Log("5 lives");
            PlayerPrefs.SetInt("lives", 2);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.cash250, StringComparison.Ordinal))
        {
            Debug.Log("+250k");
            // GetInt returns 0 for a missing key, so the first purchase yields exactly 250000;
            // from 1000 the balance becomes 251000.
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") + 250000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.cash550, StringComparison.Ordinal))
        {
            Debug.Log("+550k");
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") + 550000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.cash1250, StringComparison.Ordinal))
        {
            Debug.Log("+1250k");
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") + 1250000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, IAPScript.cash3000, StringComparison.Ordinal))
        {
            Debug.Log("+3000k");
            PlayerPrefs.SetInt("myCash", PlayerPrefs.GetInt("myCash") + 3000000);
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Only logs the failure; no panel is shown and PlayerPrefs is left unchanged.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
