using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    /// <summary>
    /// Utility for interacting with an offer wall.
    /// </summary>
    public abstract class OfferWallManager
    {
        /// <summary>
        /// Handler methods that are subscribed to this event get an ID of the currency being
        /// awarded and the amount awarded. The subscribing class should apply the increase to the
        /// relevant amount.
        /// </summary>
        public event Action<string, int> RedeemedCurrency;

        private static OfferWallManager _instance = null;
        public static OfferWallManager Instance
        {
            get
            {
                // W3iOfferWallManager is always created on first access.
                if (_instance == null)
                    _instance = new W3iOfferWallManager();
                return _instance;
            }
        }
        
        /// <summary>
        /// Per-location countdown to the next featured offer. It is held only in memory and
        /// restarts from pStartCounter each launch.
        /// </summary>
        private Dictionary<string, int> _showFeaturedOfferInvocationCounters =
            new Dictionary<string, int>();

        protected OfferWallManager()
        {
        }

        public event Action Initialized;
        protected bool HasRedemptionEventListeners
        {
            get{ return RedeemedCurrency != null; }
        }

        protected void OnInitialized()
        {
            if (Initialized != null)
                Initialized();
        }

        /// <summary>
        /// With no subscriber the award is only logged and lost, so handlers must be attached
        /// before any redemption can arrive.
        /// </summary>
        protected void RedeemCurrency(string pCurrencyId, int pAmount)
        {
            if (HasRedemptionEventListeners)
            {
                // Every subscriber receives the full amount, so two handlers that both apply it
                // credit the currency twice.
                RedeemedCurrency(pCurrencyId, pAmount);
            }
            else
            {
                Debug.LogError("Redeemed currency, but nothing is listening for events - currency lost");
            }
        }

        /// <summary>
        /// Invokes ShowFeaturedOffer every X counters at the given location.
        /// </summary>
        public void ShowFeaturedOfferEveryXTimes(int pStartCounter, int pHowOften, string pLocation)
        {
            // Zero disables the offer. A negative value is stored after the first showing, so
            // every later call shows the offer again.
            if (pHowOften == 0)
            {
                Debug.Log("Featured offers are disabled by interval setting");
                return;
            }
            
            // With pStartCounter 3 and pHowOften 5, calls 1 and 2 store 2 and 1. Call 3 shows the
            // offer and stores 5, and every fifth call after that shows it. A pStartCounter of 1
            // or less shows it on the first call.
            int counter = 0;
            if (!_showFeaturedOfferInvocationCounters.TryGetValue(pLocation, out counter))
            {
                counter = pStartCounter;
            }
            --counter;
            if (counter <= 0)
            {
                ShowFeaturedOffer();
                counter = pHowOften;
            }
            _showFeaturedOfferInvocationCounters[pLocation] = counter;
        }

        public abstract void Initialize(string pName, string pAppId);
        public abstract void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad);
        public abstract void ShowFeaturedOffer();
        public abstract bool GetIsInitialized();
        public abstract void PostAction(int pActionId);
    }
}
