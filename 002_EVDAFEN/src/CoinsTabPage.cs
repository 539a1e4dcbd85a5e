/*
 * Builds the coins shop page and runs its real-money purchases: coin packs, the
 * PermanentDoubleCoins and HatAnd100k unlocks, and the offer wall and social-link rewards. When
 * the tab is switched to, RebuildPanels lays out the list and then RefreshPanelStates fills in
 * store prices from PurchaseManager product data. A buy click goes either to
 * PurchaseManager.Purchase or straight to ConfirmSpecialPurchase. Store results come back through
 * the PurchaseSucceeded and PurchaseFailed events hooked in Awake, and the reward is matched to
 * the pack or unlock by its store id. The static Instance also lets other pages, such as
 * PowerupsTabPage, call ShowBuyCoinsHint to offer the smallest pack that covers a shortfall.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using EVDAFEN;

public class CoinsTabPage :
    TabPage
{
	/// <summary>
	/// Packs are told apart by reference: a panel keeps its pack in Extra, and OnPurchaseSuccess
	/// finds the panel whose Extra is that same object.
	/// </summary>
	[Serializable]
	public class CoinPack
	{
        // which icon/image to show for pack in "buy coins" popup
        public string IconId;

        // name of the pack
        public string NameStringId;
        // a description
        public string DescriptionStringId;
        // how many coins the pack gives
        public int Coins;

        // for handling iOS and android in-app purchases
        public string ExternalStoreID;
        public string ExternalStoreIDAndroid;

        /// <summary>
        /// The Android id wins whenever it is non-empty, whatever the platform. For example,
        /// ExternalStoreID "a" with ExternalStoreIDAndroid "b" gives "b", and with an empty Android
        /// id gives "a".
        /// </summary>
        public string ActualExternalStoreId
        {
            get
            {
                if(!string.IsNullOrEmpty(ExternalStoreIDAndroid))
                {
                    return ExternalStoreIDAndroid;
                }
                return ExternalStoreID;
            }
        }
    }

    /// <summary>
    /// The five SpecialUnlock fields below are identified by reference in OnBuyButtonClicked and
    /// ConfirmSpecialPurchase, so each one needs its own instance for the branches to tell them
    /// apart.
    /// </summary>
    [Serializable]
	public class SpecialUnlock
	{
        // which icon/image to show
        public string IconId;

        // name of the item
        public string NameStringId;
        // 1 line above the description
        public string SubCaptionStringId;
        // a description
        public string DescriptionStringId;

        // for handling iOS and android in-app purchases
        public string ExternalStoreID;
        public string ExternalStoreIDAndroid;

        // hat given with this unlock
        public string HatId;

        public string ActualExternalStoreId
        {
            get
            {
                if (!string.IsNullOrEmpty(ExternalStoreIDAndroid))
                {
                    return ExternalStoreIDAndroid;
                }
                return ExternalStoreID;
            }
        }
    }

	// Make static for easy access
	private static CoinsTabPage	_instance = null;
	/// <summary>
	/// Set in Awake, so it stays null until a CoinsTabPage has awakened, and the last one to awaken
	/// wins. The static ShowBuyCoinsHint relies on it being set.
	/// </summary>
	public static CoinsTabPage Instance
	{
		get
		{
			return _instance;
		}
	}
    public CollectibleDatabase          CollectibleDatabase;

    public MyStuffFoldoutList           InventoryList = null;
    public LoadingOverlayBehaviour      LoadingOverlay;
    public Transform                    BestValueRibbon;
    /// <summary>
    /// This array order is never shown: display and lookups use a copy sorted by Coins, largest
    /// first.
    /// </summary>
    public CoinPack[]                   CoinPacks;
    public SpecialUnlock                PermanentDoubleCoins;
    public SpecialUnlock                OfferWall;
    /// <summary>
    /// Takes the place of the coin pack worth exactly 100000 coins in the list for as long as the
    /// player lacks HatId.
    /// </summary>
    public SpecialUnlock                HatAnd100k;
    public SpecialUnlock                LikeOnFacebook;
    public SpecialUnlock                FollowOnTwitter;

    /// <summary>
    /// These are set when the player opens a social link and read by CheckFacebookOrTwitter one
    /// second later.
    /// </summary>
    private bool _didClickFacebook = false;
    private bool _didClickTwitter = false;

    #region Functions callable by game code (to reuse same panels as in shop mode)
    /// <summary>
    /// Subscribing here, before Start's data requests, means no store callback is missed.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        EVDAFEN.PurchaseManager.Instance.PurchaseSucceeded += OnPurchaseSuccess;
        EVDAFEN.PurchaseManager.Instance.PurchaseFailed += OnPurchaseFailed;
    }
    // Does a check for how many coins are needed to just reach pCoinCost
    // - if there's a coin pack big enough, displays it in a popup and 
    //   gives the opportunity to buy that popup-confirmed.
    // - else, if Menu & TabbedContainer specified, displays a popup saying "need more coins",
    //   and give the option to go the to store (tabs and pages need to already have been setup at
    //   least once).
    public static bool ShowBuyCoinsHint(int pCoinCost, MenuStateCollection Menu, TabbedContainer TabbedContainer)
    {
        PurchaseProductData storeData = null;
        // The shortfall is the cost minus the current balance; a cost of 500 with 120 coins gives
        // 380. If the player already has enough, the value is zero or negative and the smallest
        // pack is picked.
        int coinsMissing = pCoinCost - PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance;
        CoinPack bestPack = CoinsTabPage.Instance.GetBestCoinPack(coinsMissing);
        if(bestPack != null)
        {
            storeData = PurchaseManager.Instance.GetProductData(bestPack.ActualExternalStoreId);
        }
        // All three are needed to offer a specific pack: a pack big enough, network access, and
        // product data loaded for it. Without any one of them the code falls back to the "need
        // more coins" popup.
        if(bestPack != null && Application.internetReachability != NetworkReachability.NotReachable && storeData != null)
        {
            LanguageManager mgr = LanguageManager.Instance;
            string description;
            // Without a price string, the body text that leaves the cost out is used.
            if(string.IsNullOrEmpty(storeData.Price))
            {
                description = mgr.GetText("ms_outofmoney_buycoins_body_nocost", coinsMissing, bestPack.Coins);
            }
            else
            {
                description = mgr.GetText("ms_outofmoney_buycoins_body", coinsMissing, bestPack.Coins, ShopItemPanel.FormatRealCurrencyCost(storeData.Price, storeData.CurrencySymbol));
            }

            PopupManager.Instance.ShowMessageWithButtons(mgr.GetText("ms_outofmoney_buycoins_header"),
                description,
                mgr.GetText("ms_button_cancel"),
                mgr.GetText("ms_button_buy"),
                delegate(int button)
            {
                // Only button index 1 starts the purchase of the chosen pack.
                if (button == 1)
                {
                    CoinsTabPage.Instance.PurchaseCoins(bestPack);
                }
            });
        }
        else
        {
            // couldn't ask store to buy anything. so call it a day and send the player to the store page
            // if possible
            if(Menu != null && TabbedContainer != null)
            {
                // A yes in this popup switches the container to page index 3.
                Menu.PopupState("Popup", EVDAFEN.PopupMenuParameters.YesNoPopup(EVDAFEN.LanguageManager.Instance.GetText("ms_outofmoney"),
                    delegate(int pButton) { if (pButton == 1) { TabbedContainer.SwitchToPage(3); } return false; }));

                return true;
            }
            else
            {
                // False means no popup could be shown at all; PowerupsTabPage plays its fail sound
                // only in that case.
                return false;
            }
        }

        // True whenever the pack offer popup was shown, whether or not the player then buys.
        return true;
    }

    // gets all the coin packs, sorted by number of coins (descending)
    protected List<CoinPack> GetSortedCoinPacks()
    {
        // Sorting a copy leaves the serialized CoinPacks array in its set order.
        List<CoinPack> sortedPacks = new List<CoinPack>(CoinsTabPage._instance.CoinPacks);
        // The negated comparison sorts largest first; packs of 500, 100 and 2000 coins come out as
        // 2000, 500, 100.
        sortedPacks.Sort(delegate (CoinPack lhs, CoinPack rhs) { return -lhs.Coins.CompareTo(rhs.Coins); });
        return sortedPacks;
    }

    // gets the smallest coin pack that has at least pCoins coins
    public CoinPack GetBestCoinPack(int pCoins)
    {
        List<CoinPack> sortedPacks = GetSortedCoinPacks();
        CoinPack bestPack = null;
        if(sortedPacks != null)
        {
            // The packs run largest first, so the last one that still reaches pCoins is the
            // smallest that does. For packs of 2000, 500 and 100 and a need of 380, the picks are
            // 2000 and then 500, so 500 is returned. A need of 3000 returns null.
            foreach(CoinPack pack in sortedPacks)
            {
                if (pack.Coins >= pCoins)
                {
                    bestPack = pack;
                }
            }
        }
        return bestPack;
    }

    /// <summary>
    /// The panel carries pUnlock in Extra, which is how OnBuyButtonClicked and RefreshPanelStates
    /// later know what it stands for.
    /// </summary>
    protected ShopItemPanel CreatePanel(SpecialUnlock pUnlock, string pButtonText)
    {
        LanguageManager mgr = LanguageManager.Instance;
        ShopItemPanel panel = InventoryList.AddSubCaptionedItem(pUnlock.IconId, mgr.GetText(pUnlock.NameStringId), mgr.GetText(pUnlock.SubCaptionStringId), mgr.GetText(pUnlock.DescriptionStringId));
        panel.ActionButtonClicked += OnBuyButtonClicked;
        panel.ActionButtonText = mgr.GetText(pButtonText);
        panel.Extra = pUnlock;
        panel.SetLockVisibility(false);
        return panel;
    }

    /// <summary>
    /// The list is rebuilt from scratch on each call, so ownership and offer flags are re-read
    /// every time, and panel order follows the order the sections are added here.
    /// </summary>
    protected void RebuildPanels()
    {
        LanguageManager mgr = LanguageManager.Instance;
                // Make sure we remove all the existing panels
        InventoryList.Clear();

        // "misc" section
        InventoryList.AddLocalizedInformationPanel("ms_info_coinsmisc", "ms_info_coinsmisc_hdr");

        // "permanent double coins" panel
        ShopItemPanel permanentDoubleCoinsPanel = CreatePanel(PermanentDoubleCoins, "ms_button_buy");
        // Once the unlock is owned, its panel stays in the list but can no longer be bought.
        if (EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock)
        {
            permanentDoubleCoinsPanel.HideActionButton();
            permanentDoubleCoinsPanel.HideCost();
        }

        // The whole offers section, header included, appears only while free offers are enabled on
        // the profile.
        if (PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled)
        {
            // "offers" section
            InventoryList.AddLocalizedInformationPanel("ms_info_offers", "ms_info_offers_hdr");

            // The offer wall panel needs both a live build and an initialized OfferWallManager.
            if (LiveSettingsManager.Instance.IsLiveVersion && OfferWallManager.Instance.GetIsInitialized())
            {
                ShopItemPanel offerWallPanel = CreatePanel(OfferWall, "ms_button_get");
                offerWallPanel.HideCost();
            }

            // These social panels keep showing until the profile flag is set by
            // CheckFacebookOrTwitter.
            if (!PlayerProfileRegistry.Instance.ActiveProfile.HasLikedFacebook)
            {
                ShopItemPanel likedFacebookPanel = CreatePanel(LikeOnFacebook, "ms_button_like");
                likedFacebookPanel.HideCost();
            }

            if (!PlayerProfileRegistry.Instance.ActiveProfile.HasFollowedTwitter)
            {
                ShopItemPanel followTwitterPanel = CreatePanel(FollowOnTwitter, "ms_button_follow");
                followTwitterPanel.HideCost();
            }
        }

        InventoryList.AddLocalizedInformationPanel("ms_info_coins", "ms_info_coins_hdr");

        #region coin packs
        // The ribbon goes to the first plain coin pack panel built. With packs of 100000, 20000
        // and 5000 coins and the hat not owned, the 100000 slot becomes the hat panel, so the
        // 20000 pack gets the ribbon.
        bool mostValuePack = true;
        bool hasHatAnd100k = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory.HasHat(HatAnd100k.HatId);
        List<CoinPack> sortedPacks = GetSortedCoinPacks();
        foreach (CoinPack coinPack in sortedPacks)
        {
            // This matches only a pack of exactly 100000 coins; once the hat is owned, that pack
            // shows as an ordinary coin pack.
            if (coinPack.Coins == 100000 && !hasHatAnd100k)
            {
                CreatePanel(HatAnd100k, "ms_button_buy").HideCost();
            }
            else
            {
                // The subcaption slot is filled with the coin count, and the pack's name and
                // description go in the next two slots.
                ShopItemPanel panel = InventoryList.AddSubCaptionedItem(coinPack.IconId, mgr.GetText("ms_coinpack_subcaption", coinPack.Coins), mgr.GetText(coinPack.NameStringId), mgr.GetText(coinPack.DescriptionStringId));
                // The cost stays hidden until RefreshPanelStates sets a store price, if product
                // data for the pack exists.
                panel.HideCost();
                panel.ActionButtonText = mgr.GetText("ms_button_buy");
                panel.ActionButtonClicked += OnBuyButtonClicked;
                panel.Extra = coinPack;
                panel.SetLockVisibility(false);

                if (mostValuePack)
                {
                    // There is only one ribbon object, so each rebuild moves it under the icon of
                    // the current best pack.
                    BestValueRibbon.parent = panel.IconObject.transform;
                    BestValueRibbon.localPosition = new Vector3(
                    0.023f,
                    -0.12f,
                    -0.3f);
                    mostValuePack = false;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Store data is requested only for the coin packs and PermanentDoubleCoins. RefreshPanelStates
    /// and ShowBuyCoinsHint show a price only for products that have data.
    /// </summary>
    protected void Start()
    {
        foreach(CoinPack pack in CoinPacks)
        {
            EVDAFEN.PurchaseManager.Instance.RequestData(pack.ActualExternalStoreId);
        }
        EVDAFEN.PurchaseManager.Instance.RequestData(PermanentDoubleCoins.ActualExternalStoreId);
    }

    public override void OnSwitchedFrom()
    {
        base.OnSwitchedFrom();
        // Each panel in the list is told it is being hidden, information panels included.
        foreach (FoldoutListPanel panel in InventoryList.Panels)
        {
            panel.OnHide();
        }
    }

    public override void OnSwitchedTo()
    {
        base.OnSwitchedTo();

        // Rebuild must come first, because RefreshPanelStates walks the panels it creates.
        RebuildPanels();
        RefreshPanelStates();
    }
    #endregion

    #region Local panels and actions

    /// <summary>
    /// Panels that are not ShopItemPanel, such as information headers, are skipped before OnShow.
    /// </summary>
    private void RefreshPanelStates()
    {
        foreach (FoldoutListPanel basePanel in InventoryList.Panels)
        {
            ShopItemPanel panel = basePanel as ShopItemPanel;
            if (panel == null)
            {
                continue;
            }
            PurchaseProductData productData = null;
            panel.OnShow();
            // Extra holds either kind of item, so both casts are tried and at most one gives a
            // store id to look up.
            CoinPack coinPack = panel.Extra as CoinPack;
            if (coinPack != null)
            {
                productData = PurchaseManager.Instance.GetProductData(coinPack.ActualExternalStoreId);
            }
            SpecialUnlock specialUnlock = panel.Extra as SpecialUnlock;
            if (specialUnlock != null)
            {
                productData = PurchaseManager.Instance.GetProductData(specialUnlock.ActualExternalStoreId);
            }
            // An owned PermanentDoubleCoins panel is skipped so the cost hidden in RebuildPanels
            // stays hidden.
            if (panel.Extra == PermanentDoubleCoins && EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.OwnsPermanentDoubleCoinUnlock)
            {
                continue;
            }
            // A panel whose product has no data ends up with no cost shown, even if it showed one
            // before.
            if(productData != null)
            {
                panel.SetRealCurrencyCost(productData.Price, productData.CurrencySymbol);
            }
            else
            {
                panel.HideCost();
            }
        }
    }

    protected void OnBuyButtonClicked(ShopItemPanel pPanel)
    {
        CoinPack coinPack = pPanel.Extra as CoinPack;
        // Coin packs check the network inside PurchaseCoins.
        if(coinPack != null)
        {
            PurchaseCoins(coinPack);
        }
        SpecialUnlock specialUnlock = pPanel.Extra as SpecialUnlock;
        if(specialUnlock != null)
        {
            // With no network, every special unlock is refused, including the social links and the
            // offer wall.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                Menu.PopupState("Popup", PopupMenuParameters.MessagePopup(LanguageManager.Instance.GetText("ms_nointernet_nopurchase"),
                    delegate(int button) { return false; }));
                return;
            }
            else if(specialUnlock == OfferWall)
            {
                // The offer wall opens at the panel's screen position and profiles are saved at
                // once; no store purchase follows.
                OfferWallManager.Instance.ShowOfferWall(pPanel.GetOfferWallScreenPosition());
                EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
            }
            else if(specialUnlock == FollowOnTwitter || specialUnlock == LikeOnFacebook)
            {
                // Social unlocks skip the store: ConfirmSpecialPurchase opens the link and
                // schedules the reward check.
                ConfirmSpecialPurchase(specialUnlock);
            }
            else
            {
                // The remaining unlocks go through the store. The overlay shown here is hidden
                // again by OnPurchaseSuccess or OnPurchaseFailed.
                LoadingOverlay.Show("ms_contacting_appstore");
                PurchaseManager.Instance.Purchase(specialUnlock.ActualExternalStoreId);
            }
        }
    }

    public void PurchaseCoins(CoinPack pCoinPack)
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Menu.PopupState("Popup", PopupMenuParameters.MessagePopup(LanguageManager.Instance.GetText("ms_nointernet_nopurchase"),
                delegate(int button) { return false; }));
        }
        else
        {
            // The overlay stays up until the store reports back through one of the two event
            // handlers.
            LoadingOverlay.Show("ms_contacting_appstore");
            PurchaseManager.Instance.Purchase(pCoinPack.ActualExternalStoreId);
        }
    }

    protected void OnPurchaseSuccess(string pProductId, string pTransactionId)
    {
        // The overlay is hidden first, since either a coin pack or a special unlock may have
        // completed.
        this.LoadingOverlay.Hide();
        foreach(CoinPack pack in this.CoinPacks)
        {
            // Coin packs are checked before the special unlocks. The loop returns after the first
            // pack whose store id matches, so at most one pack is granted per success.
            if(pack.ActualExternalStoreId == pProductId)
            {
                ConfirmCoinPackPurchase(pack);
                foreach(FoldoutListPanel panel in this.InventoryList.Panels)
                {
                    if(panel.Extra == pack)
                    {
                        ShowBuySuccessEffects((ShopItemPanel)panel);
                    }
                }
                return;
            }
        }
        // A success for any other product id only hides the overlay and grants nothing.
        if(pProductId == PermanentDoubleCoins.ActualExternalStoreId)
        {
            ConfirmSpecialPurchase(PermanentDoubleCoins);
        }
        else if(pProductId == HatAnd100k.ActualExternalStoreId)
        {
            ConfirmSpecialPurchase(HatAnd100k);
        }
    }

    protected void OnPurchaseFailed(bool pWasCancelled, string pProductId, string pReason)
    {
        this.LoadingOverlay.Hide();
        // A purchase the player cancelled closes quietly; any other failure shows a fixed error
        // popup.
        if(!pWasCancelled)
        {
            PopupManager.Instance.ShowMessageWithButton("Error", "There was a problem contacting the store. We're sorry.", "OK");
        }
    }

    // after a successful coin pack purchase, update the player progress
    protected void ConfirmCoinPackPurchase(CoinPack pPack)
    {
        // report this to metrics...
        string metricsEvent = "Bought_Coins";
        // The metric records the coin amount as text under "Amount".
        System.Collections.Generic.Dictionary<string, string> metricsParameters = new System.Collections.Generic.Dictionary<string, string>();
        metricsParameters.Add("Amount", pPack.Coins.ToString());
        IcyTowerMetrics.LogEvent(metricsEvent, metricsParameters);

        // and give the coins to the player
        PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(pPack.Coins);

        // Coins are granted before saving, so the new balance is what gets stored.
        PlayerProfileRegistry.Instance.SaveProfiles();
    }

    protected void ConfirmSpecialPurchase(SpecialUnlock pData)
    {
        bool needsPanelRebuild = false;
        PlayerProfile activeProfile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
        ShopItemPanel panel = null;
        // The panel for pData is found by reference in Extra and may stay null if the current list
        // has none, for example when an unlock was never added.
        foreach(FoldoutListPanel foldoutPanel in InventoryList.Panels)
        {
            if(foldoutPanel.Extra == pData)
            {
                panel = (ShopItemPanel)foldoutPanel;
                break;
            }
        }
        if(pData == PermanentDoubleCoins)
        {
            string metricsEvent = "Bought_Item";
            System.Collections.Generic.Dictionary<string, string> metricsParameters = new System.Collections.Generic.Dictionary<string, string>();
            metricsParameters.Add("Item_Name", "PermanentDoubleCoins");
            IcyTowerMetrics.LogEvent(metricsEvent, metricsParameters);
            // The flag is set and saved before the panel changes, so the unlock holds even when no
            // panel is shown.
            activeProfile.OwnsPermanentDoubleCoinUnlock = true;
            EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
            if(panel != null)
            {
                this.ShowBuySuccessEffects(panel);
                panel.HideActionButton();
                panel.HideCost();
            }
        }
        else if(pData == HatAnd100k)
        {
            string metricsEvent = "Bought_Coins";
            System.Collections.Generic.Dictionary<string, string> metricsParameters = new System.Collections.Generic.Dictionary<string, string>();
            metricsParameters.Add("Amount", "100000");
            IcyTowerMetrics.LogEvent(metricsEvent, metricsParameters);

            // and give the coins to the player
            activeProfile.GiveBonusCoins(100000);
            // The 100000 coins and the hat are granted together, then saved in one go.
            activeProfile.ClothingInventory.GiveHat(pData.HatId);

            PlayerProfileRegistry.Instance.SaveProfiles();

            if (panel != null)
            {
                this.ShowBuySuccessEffects(panel);
                panel.HideActionButton();
                panel.HideCost();
            }
            // With the hat now owned, RebuildPanels shows the plain 100000 coin pack in place of
            // the hat panel.
            needsPanelRebuild = true;
        }
        else if(pData == OfferWall)
        {
            OfferWallManager.Instance.ShowOfferWall(panel.GetOfferWallScreenPosition());
        }
        else if(pData == LikeOnFacebook)
        {
            // The link opens only if the profile has not already been credited.
            if (!activeProfile.HasLikedFacebook)
            {
                WebUtility.OpenURL("http://social.example/game-page/", true);
                _didClickFacebook = true;
                // Invoke calls the method by its name string, so renaming CheckFacebookOrTwitter
                // would silently stop the reward.
                this.Invoke("CheckFacebookOrTwitter", 1.0f);
            }
        }
        else if(pData == FollowOnTwitter)
        {
            WebUtility.OpenURL("http://microblog.example/game-page", true);
            _didClickTwitter = true;
            this.Invoke("CheckFacebookOrTwitter", 1.0f);
        }
        else
        {
            // An unlock that matches none of the five fields is logged, and nothing is granted.
            Debug.LogError("Don't know what to give the player for purchasing " + pData.ActualExternalStoreId);
        }

        EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();

        if(needsPanelRebuild)
        {
            // Rebuilding needs RefreshPanelStates right after it, as in OnSwitchedTo, so the new
            // panels get prices.
            this.RebuildPanels();
            this.RefreshPanelStates();
        }
    }

    /// <summary>
    /// Each social reward of 100 coins is granted once: only when its click flag is set and the
    /// profile flag is still false. Both flags are then updated, so a second call grants nothing.
    /// Each reward shows a thank-you popup with the unlock's icon, taken from the list's panel
    /// prefab icon collection.
    /// </summary>
    private void CheckFacebookOrTwitter()
    {
        PlayerProfile activeProfile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
        if (_didClickFacebook && !activeProfile.HasLikedFacebook)
        {
            IcyTowerMetrics.LogEvent("Liked_Facebook");
            activeProfile.GiveBonusCoins(100);
            activeProfile.HasLikedFacebook = true;
            _didClickFacebook = false;

            EVDAFEN.PopupMenuParameters popupParameters = EVDAFEN.PopupMenuParameters.MessagePopup(EVDAFEN.LanguageManager.Instance.GetText("cs_thanks_facebook"),
                delegate(int button) { return false; });
            popupParameters.IconCollection = this.InventoryList.PanelPrefab.IconObject.collection;
            popupParameters.IconName = LikeOnFacebook.IconId;
            Menu.PopupState("Popup", popupParameters);
        }
        if (_didClickTwitter && !activeProfile.HasFollowedTwitter)
        {
            IcyTowerMetrics.LogEvent("Follow_Twitter");
            activeProfile.GiveBonusCoins(100);
            activeProfile.HasFollowedTwitter = true;
            _didClickTwitter = false;

            EVDAFEN.PopupMenuParameters popupParameters = EVDAFEN.PopupMenuParameters.MessagePopup(EVDAFEN.LanguageManager.Instance.GetText("cs_thanks_twitter"),
                delegate(int button) { return false; });
            popupParameters.IconCollection = this.InventoryList.PanelPrefab.IconObject.collection;
            popupParameters.IconName = FollowOnTwitter.IconId;
            Menu.PopupState("Popup", popupParameters);
        }
    }

    #endregion
}
