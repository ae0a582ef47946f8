using UnityEngine;

using UnityEngine.Purchasing; // added for billings

/// <summary>
/// GameBillings class
/// </summary>
public class GameBillings : MonoBehaviour, IStoreListener
{
    // ---------- Handle_Purchase callback -------

    public delegate void Handle_Purchase(bool result, string error);
    /// <summary>
    /// Multicast callback. Every outcome path invokes and then clears it, so each subscriber
    /// receives exactly one result.
    /// </summary>
    Handle_Purchase OnPurchase;

    // ---------- PRIVATE VARIABLES -------

    private static GameBillings _instance;

    //Instance class
    public static GameBillings Instance
    {
        get { return _instance; }
    }

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    //Google Play and AppStore products to buy
    string proVersion1 = "marble_collection_pro_discount_1";

    /// <summary>
    /// Empty means no initialization failure is recorded. OpenStore uses this to tell "still
    /// connecting" from "failed".
    /// </summary>
    string errorInitializing = string.Empty;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        //Assign class
        _instance = this;
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        //If is not purchased, then initialize
        if (!IsGamePurchased) InitializePurchasing();
    }

    /// <summary>
    /// ResetPurchase - only for test
    /// </summary>
    public void ResetPurchase()
    {
        PlayerPrefsMC.DeleteKey(PlayerPrefsKeys.IsProVersion);
    }

    //Is the game been purchased?
    public bool IsGamePurchased
    {
        get
        {
            // The purchase is read from local prefs only. When it is set, Start never initializes
            // the store.
            return PlayerPrefsMC.GetBool(PlayerPrefsKeys.IsProVersion);
        }
    }

    /// <summary>
    /// GameBeenPurchased
    /// </summary>
    public void GameBeenPurchased()
    {
        UIManager.Instance.RestoreGamePurchase();

        // Unlike CloudRestore, this path also saves the file right away.
        PlayerPrefsMC.SetBool(PlayerPrefsKeys.IsProVersion, true);
        PlayerPrefsMC.SaveFile();
    }

    /// <summary>
    /// CloudRestore - called by GameCenter
    /// </summary>
    public void CloudRestore(bool purchased)
    {
        // Acts only on the first restore, so the UI restore runs once. The file is not saved here.
        if(purchased && (!PlayerPrefsMC.GetBool(PlayerPrefsKeys.IsProVersion)))
        {
            PlayerPrefsMC.SetBool(PlayerPrefsKeys.IsProVersion, true);
            UIManager.Instance.RestoreGamePurchase();
        }
    }

    /// <summary>
    /// InitializePurchasing - Step 1
    /// </summary>
    void InitializePurchasing()
    {
        // Guard against a second Initialize. OpenStore calls this again after a failure.
        if (IsInitialized()) return;

        //Create our products
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // NonConsumable, so the store keeps ownership. This is what RestorePurchases can replay on
        // Apple platforms.
        builder.AddProduct(proVersion1, ProductType.NonConsumable);

        // Asynchronous. The result arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// IsInitialized
    /// </summary>
    bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// OpenStore
    /// </summary>
    public void OpenStore(Handle_Purchase onGamePurchased)
    {
        // += keeps any callback still pending from an earlier call. All of them receive the next
        // result.
        OnPurchase += onGamePurchased;

        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(proVersion1);

            if (product != null && product.availableToPurchase)
            {
                // The callback is kept until ProcessPurchase or OnPurchaseFailed reports the
                // outcome.
                m_StoreController.InitiatePurchase(product); //Step 3
            } else
            {
                if (OnPurchase != null) { OnPurchase(false, "Buy Product: FAIL. Not purchasing product, either is not found or is not available for purchase."); OnPurchase = null; }    
            }
        } else
        {
            if (errorInitializing != string.Empty)
            {
                if (OnPurchase != null) { OnPurchase(false, "There is a problem with the Store, check your connection or try again in a few seconds."); OnPurchase = null;  }

                Debug.LogError(errorInitializing);
                // errorInitializing stays set until OnInitialized clears it, so every call made
                // while failed triggers another retry.
                InitializePurchasing();
            }
            else
            {
                // Not initialized and no error means Initialize is still pending.
                if (OnPurchase != null) { OnPurchase(false, "Connecting to the store... Try again in a few seconds..."); OnPurchase = null; }
            }
        }
    }

    /// <summary>
    /// RestorePurchases - Only for IOs
    /// </summary>
    public bool RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.
            return false;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

         // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });

            // True means the restore started, not that anything was restored. Restored items
            // arrive through ProcessPurchase.
            return true;
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            return true;
        }
    }

    // ##################### STORE CALLBACK METHOD #############

    #region IStoreListener calls

    /// <summary>
    /// OnInitialized - Step 2
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        errorInitializing = string.Empty;

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// OnInitializeFailed
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Stored for OpenStore, which logs it and retries initialization.
        errorInitializing = error.ToString();
    }

    /// <summary>
    /// Step 4: method called when the Asynchronous purchase is  successful
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The pro version has been purchased by this user.
        if (string.Equals(args.purchasedProduct.definition.id, proVersion1, System.StringComparison.Ordinal))
        {
            // Also reached for restored transactions, where OnPurchase is usually null.
            GameBeenPurchased();

            if (OnPurchase != null) { OnPurchase(true, string.Empty); OnPurchase = null;  }
        }

        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells Unity IAP the transaction is handled, unrecognized ids included, so it is
        // not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// OnPurchaseFailed
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (OnPurchase != null) { OnPurchase(false, string.Format("Purchase Failed! Reason: " + failureReason)); OnPurchase = null; }
    }

    #endregion


}
