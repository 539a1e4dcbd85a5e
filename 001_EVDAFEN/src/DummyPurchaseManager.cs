/*
 * This purchase manager never succeeds: IsAvailable is false, RestorePurchases and RequestData do
 * nothing, and Purchase reports a failure 1.5 seconds later through uFuga.Instance.Delay.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class DummyPurchaseManager : PurchaseManager
    {
        public DummyPurchaseManager()
        {
        }

        public override bool IsAvailable
        {
            get
            {
                return false;
            }
        }

        public override void RestorePurchases()
        {
        }

        public override void Purchase(string pProductId, int pQuantity)
        {
            // Quick test for failure, since payments don't work
            uFuga.Instance.Delay(1.5f, () =>
            {
                SignalPurchaseFailure(false, pProductId, "Dummy manager");
            });
        }

        public override void RequestData(string[] pProductIds)
        {
        }

        /// <summary>
        /// Unlike AndroidMarketPurchaseManager, this returns null, so callers reading
        /// CurrencySymbol or Price need a null check.
        /// </summary>
        public override PurchaseProductData GetProductData(string pProductId)
        {
            return null;
        }
    }
}
