using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// Handles easy communication with in-app purchase stores from various platforms.
    /// </summary>
    public abstract class PurchaseManager
    {
        public delegate void PostPurchaseSuccessHandler(string pProductId, int pQuantity, string pTransactionId);
        public delegate void PostPurchaseCancelledHandler(string pProductId);
        public delegate void PostPurchaseFailureHandler(string pProductId, string pReason);

        /// <summary>
        /// Fires when a purchase finishes successfully, and delivers the product Id along
        /// with an optional transaction Id for correlating purchases with those recorded on
        /// receipt validation servers.
        /// </summary>
        public event Action<string, string>		PurchaseSucceeded;

        /// <summary>
        /// Fires when a purchase could not be completed successfully. The Boolean pWasCancelled will
        /// be set to True if the user cancelled the purchase, and False if it failed for other reasons.
        /// </summary>
        public event Action<bool, string, string>	PurchaseFailed;

        /// <summary>
        /// Fires when the system has restored purchases. The Boolean pSuccess reports if it succeeded
        /// or not.
        /// </summary>
        public event Action<bool>                   PurchasesRestored;

        /// <summary>
        /// Fires when a post-purchase success method is invoked.
        /// </summary>
		public event PostPurchaseSuccessHandler	OnPostPurchase;

        /// <summary>
        /// Invoked when a post-purchase failure method is invoked.
        /// </summary>
		public event PostPurchaseFailureHandler	OnPostPurchaseFailure;

        /// <summary>
        /// Invoked when a post-purchase cancellation method is invoked.
        /// </summary>
		public event PostPurchaseCancelledHandler	OnPostPurchaseCancelled;

        /// <summary>
        /// Quantity of the purchase in progress, set by subclasses. SignalPurchaseSuccess turns 0
        /// into 1. ResetPendingRequest leaves this value unchanged, so it carries over to the next
        /// purchase.
        /// </summary>
        protected int _pendingQuantity = 0;

        private static PurchaseManager _instance = null;
        public static PurchaseManager Instance
        {
            get
            {
                // AndroidMarketPurchaseManager is always created on first access.
                if (_instance == null)
                    _instance = new AndroidMarketPurchaseManager();
                return _instance;
            }
        }

        protected string _pendingProductId = string.Empty;
        protected Dictionary<string, PurchaseItem>	_purchaseHistory;
        /// <summary>
        /// All history lives under this storage name, so renaming it loses previously saved
        /// purchases.
        /// </summary>
        private PersistentStorage	_historyStorage	= new PersistentStorage("ufugapurchases", true);

        protected PurchaseManager()
        {
            // History loads in the base constructor, before any subclass constructor body runs.
            LoadPurchaseHistory();
        }

        protected void SavePurchaseHistory()
        {
            // Storage is wiped and rewritten in full on each save, so records removed from the
            // dictionary also vanish from storage.
            _historyStorage.Delete();
            foreach (var item in _purchaseHistory)
            {
                // Values are written with ToString and read back with Unpack, so those two formats
                // must stay matched.
                _historyStorage.Set(item.Key, item.Value.ToString(), true);
            }
        }

        protected void LoadPurchaseHistory()
        {
            _purchaseHistory = new Dictionary<string, PurchaseItem>();
            var items = _historyStorage.GetAll();
            foreach (var itemString in items)
            {
                PurchaseItem item = new PurchaseItem();
                item.Unpack(itemString.Value);
                _purchaseHistory.Add(itemString.Key, item);
            }
        }

        protected void AddToPurchaseHistoryQuantity(string pProductId, int pQuantity)
        {
            uDebug.Info("AddToPurchaseHistoryQuantity: " + pProductId + " / " + pQuantity);
            // GetPurchaseItem creates the record if it is missing, and the whole history is saved
            // at once.
            GetPurchaseItem(pProductId).quantity += pQuantity;
            SavePurchaseHistory();
        }

        protected void SetPurchaseHistoryQuantity(string pProductId, int pQuantity)
        {
            GetPurchaseItem(pProductId).quantity = pQuantity;
            SavePurchaseHistory();
        }

        protected void SetPurchaseHistoryData(string pProductId, string pTitle, string pDescription, string pPrice)
        {
            PurchaseItem item = GetPurchaseItem(pProductId);
            item.title = pTitle;
            item.description = pDescription;
            // This changes only memory. The data reaches storage on the next save, which a
            // quantity change or ClearHistory triggers.
            item.price = pPrice;
        }

        /// <summary>
        /// Gets a property indicating if purchases are available. This may
        /// happen if the device is not set up to make purchases, or if the remote
        /// server could not be contacted, or the purchase store simply wasn't found.
        /// </summary>
        public abstract bool IsAvailable { get; }

        /// <summary>
        /// Submits information to the purchase store requesting information about the
        /// given products. This information will be used to populate PurchaseProductData
        /// objects that can be retrieved via the GetProductData method. 
        /// </summary>
        public abstract void RequestData(params string[] pProductIds);

        /// <summary>
        /// Begins the process of making a purchase.
        /// </summary>
        public abstract void Purchase(string pProductId, int pQuantity = 1);

        /// <summary>
        /// Begins the process of restoring existing purchases.
        /// </summary>
        public abstract void RestorePurchases();

        /// <summary>
        /// Gets pertinent information about one product.
        /// </summary>
        public abstract PurchaseProductData GetProductData(string pProductId);

        /// <summary>
        /// Returns True if this product has been purchased at least once.
        /// </summary>
        public bool HasPurchased(string pProductId)
        {
            // A record with quantity 0 does not count, such as one created by GetPurchaseItem or
            // SetPurchaseHistoryData.
            return _purchaseHistory.ContainsKey(pProductId) && _purchaseHistory[pProductId].quantity > 0;
        }

        public bool HasPurchasedAnything()
        {
            foreach (var item in _purchaseHistory)
            {
                if (HasPurchased(item.Key))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a record for the given product Id or adds one if it didn't already exist.
        /// Learn more about the record values in the PurchaseItem class definition.
        /// </summary>
        public PurchaseItem GetPurchaseItem(string pProductId)
        {
            // Even a read through this method adds an empty record, which is persisted on the next
            // save.
            if (!_purchaseHistory.ContainsKey(pProductId))
            {
                PurchaseItem item = new PurchaseItem { productId = pProductId };
                _purchaseHistory.Add(pProductId, item);
            }
            return _purchaseHistory[pProductId];
        }

        /// <summary>
        /// Clears the record of all purchased Ids.
        /// </summary>
        public void ClearHistory()
        {
            // The dictionary is replaced and an empty set is saved, so storage is emptied as well.
            _purchaseHistory = new Dictionary<string, PurchaseItem>();
            SavePurchaseHistory();
        }

        protected void ResetPendingRequest()
        {
            _pendingProductId = string.Empty;
        }

        protected void SignalPurchaseSuccess(string pProductId, string pTransactionId)
        {
            // Zero means one unit: a success with no quantity set credits 1.
            if (_pendingQuantity == 0)
                _pendingQuantity = 1;
            // History is saved before any listener runs. A throwing PurchaseSucceeded handler
            // cannot undo the record, but it does skip OnPostPurchase and ResetPendingRequest.
            AddToPurchaseHistoryQuantity(pProductId, _pendingQuantity);
            if (PurchaseSucceeded != null)
                PurchaseSucceeded(pProductId, pTransactionId);
            else
                uDebug.Log(uDebug.Level.ERROR, "Purchase success notification was ignored");
            if (OnPostPurchase != null)
                OnPostPurchase(pProductId, _pendingQuantity, pTransactionId);
            ResetPendingRequest();
        }

        protected void SignalPurchaseFailure(bool pWasCancelled, string pProductId, string pReason)
        {
            if (PurchaseFailed != null)
                PurchaseFailed(pWasCancelled, pProductId, pReason);
            else
                uDebug.Log(uDebug.Level.WARNING, "Purchase failure notification was ignored");
            // PurchaseFailed receives both outcomes, while the post-purchase events are split into
            // cancellation and failure.
            if (pWasCancelled)
            {
                if (OnPostPurchaseCancelled != null)
                    OnPostPurchaseCancelled(pProductId);
            }
            else
            {
                if (OnPostPurchaseFailure != null)
                    OnPostPurchaseFailure(pProductId, pReason);
            }
            ResetPendingRequest();
        }

        protected void SignalPurchasesRestored(bool pSuccess)
        {
            // Purchase history and the pending request are left unchanged here.
            if (PurchasesRestored != null)
                PurchasesRestored(pSuccess);
        }
    }
}
