/*
 * Defines PurchaseProductData, which holds the currency symbol and price strings a purchase
 * manager returns for a product. Also defines iTunesPurchaseManager, whose constructor throws
 * NotSupportedException, so no instance can be made and its other members are never reached
 * through one.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class PurchaseProductData
    {
        public string CurrencySymbol;
        public string Price;
    }

    // Prime31/iOS
    public class iTunesPurchaseManager : PurchaseManager
    {
        public iTunesPurchaseManager() : base()
        {
            throw new System.NotSupportedException("This manager is not supported on this platform");
        }

        public override bool IsAvailable
        {
            get
            {
                return false;
            }
        }

        public override void RequestData(string[] pProductIds)
        {
        }

        public override PurchaseProductData GetProductData(string pProductId)
        {
            return null;
        }

        public override void RestorePurchases()
        {
            throw new System.NotSupportedException("This manager is not supported on this platform");
        }

        public override void Purchase(string pProductId, int pQuantity)
        {
            throw new System.NotSupportedException("This manager is not supported on this platform");
        }
    }
}
