using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Scene-persistent singleton around Unity Purchasing for one non-consumable product. The purchase
/// outcome goes to a single pending callback.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{

    public delegate void OnBuyFinished (bool _success);
	private OnBuyFinished OnBuyFinishedCallback;

    static public IAPManager iap_manager { get; set; }

    public static string PRODUCT_UNLOCK_ALL = "com.talribex.littlefarmlife.unlock_all";


    /// <summary>
    /// Static, so they are shared by all instances and outlive a duplicate destroyed in Awake.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private ProductCollection products;

    // Use this for initialization

    void Awake()
    {
        // The first instance survives scene loads. Later copies are destroyed immediately, so
        // their Start never runs.
        if (iap_manager == null)
        {
            iap_manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // unlock all locations
        builder.AddProduct(PRODUCT_UNLOCK_ALL, ProductType.NonConsumable);

        // Asynchronous: OnInitialized or OnInitializeFailed is called later, and IsInitialized
        // stays false until success.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool isPurchased(string productId)
    {
        // Before init this returns false, so "not owned" and "store not ready" look the same to
        // callers.
        if (IsInitialized())
        {
            Product product = products.WithID(productId);
            // Ownership of a non-consumable is read from whether a receipt is present.
            return product.hasReceipt;
        }
        return false;
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Any earlier pending callback is replaced. If the purchase cannot start, the callback stays
    /// pending until the next purchase result.
    /// </summary>
    public void BuyUnlockAll(OnBuyFinished _OnBuyFinishedCallback)
    {
        BuyProductID(PRODUCT_UNLOCK_ALL);

        OnBuyFinishedCallback = _OnBuyFinishedCallback;
    }

    public void BuyProductID(string productId)
    {

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase"); ;
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        products = m_StoreController.products;

        Product p = products.WithID(PRODUCT_UNLOCK_ALL);

        LogConsole.Trace("PRODUCT_TITLE: " + p.metadata.localizedTitle + " PRICE: " + p.metadata.localizedPrice.ToString());

        // Covers the case where IAPLockLocations started before the store was ready and locked
        // everything.
        if (isPurchased (PRODUCT_UNLOCK_ALL) && IAPLockLocations.iap_lock_locations != null) {
            IAPLockLocations.iap_lock_locations.LockAll (false);
        }
    }

    public string GetFullPriceString () {
        // Fixed label until the store has initialized and product data exists.
        if (products == null)
            return "Buy";

        Product p = products.WithID(PRODUCT_UNLOCK_ALL);
        // Price and ISO currency code are joined with no separator, for example 0.99USD.
        return p.metadata.localizedPrice.ToString() + p.metadata.isoCurrencyCode;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// The callback gets true only for the unlock product; any other product reports false. It is
    /// cleared after use so it fires at most once. The purchase is always returned as Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_UNLOCK_ALL, StringComparison.Ordinal))
        {
            if (OnBuyFinishedCallback != null) {
				OnBuyFinishedCallback.Invoke(true);
				OnBuyFinishedCallback = null;
			}

            
        }
        else {
			if (OnBuyFinishedCallback != null) {
				OnBuyFinishedCallback.Invoke(false);
				OnBuyFinishedCallback = null;
			}
		}


        LogConsole.Trace("Purchase Completed");

        // You should be unlocking or granting entitlements based on the purchase. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Any failure reports false and clears the pending callback.
    /// </summary>
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        if (OnBuyFinishedCallback != null) {
			OnBuyFinishedCallback.Invoke(false);
			OnBuyFinishedCallback = null;
		}
    }

}
