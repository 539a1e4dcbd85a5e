/*
 * Connects the OfferWallManager base to the W3iAndroid plugin. Initialize creates a
 * W3iAndroidManager object that survives scene loads, hooks currency redemption and application
 * pause, and calls init. A tenth of a second later it asks for a featured offer to be cached. The
 * first featured-offer load event finishes setup, marks the manager initialized and switches to a
 * handler that tracks later loads. Showing a featured offer needs a cached offer and room under a
 * daily count kept in uFuga.Storage.persistent, and each showing caches the next offer. Redeemed
 * balances go to the base class's RedeemCurrency.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
    public sealed class W3iOfferWallManager : OfferWallManager
    {
        private bool _initialized = false;
        private string _appId;

        private bool _hasShownFeaturedApp = false;
        /// <summary>
        /// Whether a featured offer is ready to show; set by each load event and cleared as soon as
        /// an offer is shown.
        /// </summary>
        private bool _cachedFeaturedAppExists = false;

        /// <summary>
        /// At int.MaxValue, the daily cap in CanShowFeaturedOffer is only reached after that many
        /// showings in one day.
        /// </summary>
        private const int MaxTimesToShowFeaturedOfferPerDay = int.MaxValue;
        
        public W3iOfferWallManager() : base()
        {
        }

        public override void Initialize(string pName, string pAppId)
        {
            // _initialized becomes true only in FinishInitialization, so this guard does not stop
            // a second call made before the first featured-offer load event.
            if (!_initialized)
            {
                GameObject eventsObj = new GameObject("W3iAndroidManager");
                eventsObj.AddComponent<W3iAndroidManager>();
                UnityEngine.Object.DontDestroyOnLoad(eventsObj.gameObject);

                W3iAndroidManager.onRedeemEvent += OnRedeemedGameBalances;
                uFuga.Instance.onApplicationPause += OnPause;

                bool offerWallIsWideFormat = false;

                // int.Parse requires pAppId to be integer text; anything else throws
                // FormatException before _appId is stored or the delayed step is scheduled.
                W3iAndroid.init(int.Parse(pAppId), "", pName, "com.belvotor.android.icytower2", offerWallIsWideFormat);
                _appId = pAppId;

                // The load handler is attached right before the cache request, inside the 0.1
                // second delay, so the first load event after that point completes initialization.
                uFuga.Instance.Delay(0.1f, () =>
                {
                    W3iAndroidManager.featuredOfferDidLoadEvent += FinishInitialization;
                    W3iAndroid.cacheFeaturedOffer();
                });
            }
        }

        void FinishInitialization(bool pFeaturedOfferLoaded)
        {
            // Unhooking itself means this runs once; later loads go to OnFeaturedOfferLoaded.
            W3iAndroidManager.featuredOfferDidLoadEvent -= FinishInitialization;
            // Listen to mid-game changes
            W3iAndroidManager.featuredOfferDidLoadEvent += OnFeaturedOfferLoaded;
            _cachedFeaturedAppExists = pFeaturedOfferLoaded;

            _initialized = true;

            OnInitialized();

            // Might need to present currency redemption, if an event was registered earlier
            if (this.HasRedemptionEventListeners)
            {
                W3iAndroid.redeemCurrency();
            }
        }

        public override bool GetIsInitialized()
        {
            return _initialized;
        }

        public override void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad)
        {
            if (!_initialized)
            {
                Debug.LogWarning("Can't show offer wall - not initialized");
                return;
            }

            W3iAndroid.showOfferWall();
        }

        public override void ShowFeaturedOffer()
        {
            if (Application.isEditor)
            {
                Debug.Log("Would show featured offer here");
                return;
            }

            if (!_initialized)
            {
                Debug.LogWarning("Can't show feature offer - not initialized");
                return;
            }

            if (CanShowFeaturedOffer())
            {
                Debug.Log("Showing featured offer");
                W3iAndroid.showFeaturedOffer();

                // After presenting, reload the ad for presentation next time

                _cachedFeaturedAppExists = false;
                W3iAndroid.cacheFeaturedOffer();
            }
        }

        public override void PostAction(int pActionId)
        {
            // No need to report in editor logs
            if (Application.isEditor)
            {
                return;
            }

            if (!_initialized)
            {
                Debug.LogWarning("Can't post that an action was taken - not initialized");
                return;
            }

            Debug.Log(string.Format("Sending action ID {0} to W3i", pActionId));

            W3iAndroid.actionTaken(pActionId);
        }

        /// <summary>
        /// The count and flag are updated only once both checks pass, so a refusal leaves today's
        /// count unchanged. Example: with two offers shown today and an offer cached, this returns
        /// true and stores 3.
        /// </summary>
        private bool CanShowFeaturedOffer()
        {
            // Don't show more than N per day, no matter what!
            int shownToday = GetFeaturedOffersShownCountOfToday();

            if (shownToday >= MaxTimesToShowFeaturedOfferPerDay)
            {
                Debug.Log(string.Format("Won't show featured offer: Already shownn {0} offers today", shownToday));
                return false;
            }

            // No need to query in the common case
            if (!_cachedFeaturedAppExists)
            {
                Debug.Log("Won't show featured offer: No cached featured app alert exists");
                return false;
            }

            SetFeaturedOffersShownCountToday(shownToday + 1);

            _hasShownFeaturedApp = true;

            return true;
        }

        /// <summary>
        /// The stored count applies only while the stored date string equals today's
        /// DateTime.Today.ToString(). On a new day, or before any showing, it reads as 0 and the
        /// old count is ignored.
        /// </summary>
        int GetFeaturedOffersShownCountOfToday()
        {
            string lastShown = uFuga.Storage.persistent.GetString("FeaturedOfferLastShown");
            if (lastShown == DateTime.Today.ToString())
            {
                return uFuga.Storage.persistent.GetInt("FeaturedOfferShownCount");
            }

            return 0;
        }

        void SetFeaturedOffersShownCountToday(int pCount)
        {
            uFuga.Storage.persistent.Set("FeaturedOfferLastShown", DateTime.Today.ToString());
            uFuga.Storage.persistent.Set("FeaturedOfferShownCount", pCount);
        }

        void OnFailedInitialize()
        {
            Debug.LogError("W3i offer wall failed to initialize");
        }

        /// <summary>
        /// Balances whose amount is not integer text are skipped without a log line.
        /// </summary>
        void OnRedeemedGameBalances(List<W3iBalance> pBalances)
        {
            foreach (W3iBalance balance in pBalances)
            {
                int amount;
                if (int.TryParse(balance.amount, out amount))
                {
                    Debug.Log("Redeemed " + amount + " worth of " + balance.externalCurrencyId);

                    RedeemCurrency(balance.externalCurrencyId, amount);
                }
            }
        }

        void OnFeaturedOfferLoaded(bool pOk)
        {
            _cachedFeaturedAppExists = pOk;

            Debug.Log(string.Format("Loaded featured offer: " + _cachedFeaturedAppExists));
        }

        void OnFailedRedeemGameBalances(string pReason)
        {
            Debug.Log("Failed redeem: " + pReason);
        }

        /// <summary>
        /// Each resume retries redemption. With no listeners nothing is queued; the next resume or
        /// FinishInitialization tries again.
        /// </summary>
        void OnPause(bool pPaused)
        {
            // Don't redeem while paused
            if (!pPaused)
            {
                if (this.HasRedemptionEventListeners)
                {
                    W3iAndroid.redeemCurrency();
                }
                else
                {
                    Debug.LogWarning("Nothing is listening for currency redemption events, postponing redemption");
                }
            }
        }
    }
}
