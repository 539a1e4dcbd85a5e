/*
 * Connects the PurchaseManager base to the IABAndroid billing plugin. The constructor creates an
 * IABAndroidManager component and parents it, hooks that component's static events, then calls
 * init with the AppStorePublicKey build variable. Purchase and RestorePurchases only start native
 * requests. The outcome comes back later through the event handlers, which turn it into the base
 * class's SignalPurchaseSuccess, SignalPurchaseFailure and SignalPurchasesRestored calls.
 * IsAvailable stays false until the billing-supported event reports otherwise.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class AndroidMarketPurchaseManager : PurchaseManager
    {
        /// <summary>
        /// Set only by OnCheckBillingAvailable, so it is false from construction until that event
        /// arrives.
        /// </summary>
        bool _billingAvailable;

        public AndroidMarketPurchaseManager() : base()
        {
            GameObject managerObject = new GameObject("Prime31 IABAndroidManager");

            // Add as a child to the uFuga GameObject to avoid cluttering the hierarchy view
            managerObject.transform.parent = uFuga.Instance.gameObject.transform;
            managerObject.AddComponent<IABAndroidManager>();

            // Retrieve public key from build_variables
            object key = null;
            // If the lookup fails, an error is logged but init still runs; the 'key as string'
            // cast hands init null whenever key holds no string.
            if (!uFuga.BuildVariables.TryGetNamed<string>("AppStorePublicKey", out key))
            {
                Debug.LogError("AppStorePublicKey build variable is not set; please set it to the Google Play public key for your account");
            }

            // Handlers are attached before init, so events raised once init starts already have a
            // listener.
            IABAndroidManager.billingSupportedEvent += OnCheckBillingAvailable;
            IABAndroidManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            IABAndroidManager.purchaseCancelledEvent += OnPurchaseCanceled;
            IABAndroidManager.purchaseFailedEvent += OnPurchaseFailed;
            IABAndroidManager.transactionsRestoredEvent += OnTransactionsRestored;
            IABAndroidManager.transactionRestoreFailedEvent += OnTransactionRestoreFailed;

            IABAndroid.init(key as string);
            IABAndroid.enableLogging(true);
        }

        void OnCheckBillingAvailable(bool pIsAvailable)
        {
            _billingAvailable = pIsAvailable;
        }

        void OnPurchaseSucceeded(string pProductId, string pDevPayload)
        {
            Debug.Log("A purchase succeeded");

            // The developer payload from the event is not passed on; string.Empty goes in its
            // place.
            SignalPurchaseSuccess(pProductId, string.Empty);
        }

        void OnPurchaseCanceled(string pProductId, string pDevPayload)
        {
            // true marks a user cancel, as against the false sent by OnPurchaseFailed and by the
            // early exits in Purchase.
            SignalPurchaseFailure(true, pProductId, string.Empty);
        }

        void OnPurchaseFailed(string pProductId, string pDevPayload)
        {
            SignalPurchaseFailure(false, pProductId, string.Empty);
        }

        void OnTransactionsRestored()
        {
            SignalPurchasesRestored(true);
        }

        void OnTransactionRestoreFailed(string pReason)
        {
            uDebug.Log(uDebug.Level.ERROR, "Failed to restore transactions: " + pReason);
            SignalPurchasesRestored(false);
        }

        public override bool IsAvailable
        {
            get
            {
                return _billingAvailable;
            }
        }

        public override void RestorePurchases()
        {
            Debug.Log("Restoring purchases");

            // For now, assume that whatever was purchased was bought with quantity 1, for restoration
            _pendingQuantity = 1;

            IABAndroid.restoreTransactions();
        }

        public override void Purchase(string pProductId, int pQuantity)
        {
            // Editor runs and quantities other than 1 are reported through SignalPurchaseFailure
            // with a message, before any pending state is set and without any native request.
            if (Application.isEditor)
            {
                SignalPurchaseFailure(false, pProductId, "Can't purchase in editor");
                return;
            }

            // Cannot buy N of an item yet
            if (pQuantity != 1)
            {
                SignalPurchaseFailure(false, pProductId, "Cannot purchase quantities other than 1");
                return;
            }

            _pendingProductId = pProductId;
            _pendingQuantity = 1;

            IABAndroid.purchaseProduct(pProductId);
        }

        public override void RequestData(string[] pProductIds)
        {
            // Doesn't yet get items from Google
        }

        /// <summary>
        /// Returns a fresh object with empty CurrencySymbol and Price on every call, never null,
        /// whatever the product id.
        /// </summary>
        public override PurchaseProductData GetProductData(string pProductId)
        {
            // No currency symbol/prices by default; we can't assume something like '$5'
            return new PurchaseProductData
            {
                CurrencySymbol = string.Empty,
                Price = string.Empty
            };
        }
    }
}
