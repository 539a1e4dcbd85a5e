/*
 * Builds a shop list of boosters and handles buying them with coins. Start sorts the boosters by
 * coin cost and adds a panel for each one sold in the shop, plus a second panel right after it
 * when the booster has a package deal. Each panel carries a PanelExtraData, which the shared buy
 * handler reads to choose the price and quantity. A successful purchase debits the active profile,
 * grants the boosters, saves, logs a metric and refreshes every panel's owned count. Switching
 * tabs shows or hides the panels, and showing the tab also refreshes the counts.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class BoostersTabPage : TabPage
{
    /// <summary>
    /// Stored in each panel's Extra, so the shared click handler and RefreshPanel can tell which
    /// booster and which offer a panel stands for.
    /// </summary>
    protected class PanelExtraData
    {
        public BoosterMetadata Booster;
        /// <summary>
        /// When true, the price is PackageDealCoinCost and the quantity PackageDealCount, instead
        /// of CoinCost and 1.
        /// </summary>
        public bool IsPackageDeal;
    }

    public MyStuffFoldoutList InventoryList;

    protected void Start() {
        LanguageManager lang = EVDAFEN.LanguageManager.Instance;
        // Ascending cost order: boosters costing 300, 100 and 200 are listed as 100, 200, 300.
        var boosterMetas = BoosterDatabase.Instance.BoosterMetadata.Sorted((a, b) => {
            return a.CoinCost.CompareTo(b.CoinCost);
        });
        InventoryList.AddLocalizedInformationPanel("ms_info_boosters", "ms_info_boosters_hdr");
        foreach (BoosterMetadata booster in boosterMetas) {
            // Boosters not sold in the shop get no panel at all.
            if (!booster.AvailableInShop)
                continue;
            ShopItemPanel panel;

            panel = InventoryList.AddSubCaptionedItem(booster.InventoryIconName, lang.GetText(booster.ReadableNameStringId), string.Empty, lang.GetText(booster.DescriptionStringId));
            panel.SetCoinCost(booster.CoinCost);
            panel.ActionButtonText = lang.GetText("ms_button_buy");
            panel.ActionButtonClicked += OnBuyButtonClicked;
            panel.Extra = new PanelExtraData { Booster = booster };
            // The sub-caption is created empty and filled here with the owned count.
            RefreshPanel(panel);

            // The package panel sits directly after the single-item panel; a count of 5 shows "5X"
            // over the icon.
            if (booster.PackageDealCount > 0) {
                panel = InventoryList.AddSubCaptionedItem(booster.InventoryIconName, lang.GetText(booster.PackageDealReadableNameStringId), string.Empty, lang.GetText(booster.PackageDealDescriptionStringId));
                panel.SetCoinCost(booster.PackageDealCoinCost);
                panel.IconOverlayText = booster.PackageDealCount + "X";
                panel.ActionButtonText = lang.GetText("ms_button_buy");
                panel.ActionButtonClicked += OnBuyButtonClicked;
                panel.Extra = new PanelExtraData { Booster = booster, IsPackageDeal = true };
                RefreshPanel(panel);
            }
        }
    }

    protected void OnBuyButtonClicked(FoldoutListPanel pPanel) {
        // Panels whose Extra is not a PanelExtraData are ignored.
        PanelExtraData extra = (pPanel.Extra as PanelExtraData);
        if (extra != null) {
            BoosterMetadata boosterMeta = extra.Booster;
            PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
            int cost = extra.IsPackageDeal ? boosterMeta.PackageDealCoinCost : boosterMeta.CoinCost;
            // An equal balance is enough: a balance of 100 buys an item costing 100 and leaves 0.
            if (profile.CoinBalance >= cost) {
                Debug.Log("Successfully purchased");
                profile.TakeCoins(cost);
                profile.BoosterInventory.GiveBoosters(boosterMeta.Id, extra.IsPackageDeal ? boosterMeta.PackageDealCount : 1);
                // Saved after both the coin debit and the grant, so the stored profile holds both
                // changes.
                PlayerProfileRegistry.Instance.SaveProfiles();
                ShowBuySuccessEffects(pPanel);                
                
                var eventName = "Bought_Item";
                var eventParams = new Dictionary<string, string>();
                eventParams.Add("Item_Name", boosterMeta.Id);
                IcyTowerMetrics.LogEvent(eventName, eventParams);
                
                // Every shop panel is refreshed, because the single and package panels of one
                // booster show the same owned count.
                foreach(FoldoutListPanel panel in InventoryList.Panels)
                {
                    if(panel is ShopItemPanel)
                    {
                        RefreshPanel((ShopItemPanel)panel);
                    }
                }
            } else {
                // Failure effects play only when ShowBuyCoinsHint returns false.
                if (!CoinsTabPage.ShowBuyCoinsHint(cost, Menu, TabbedContainer)) {
                    ShowBuyFailedEffects(pPanel);
                }
            }
        }
    }

    public override void OnSwitchedFrom()
    {
        base.OnSwitchedFrom();
        foreach(FoldoutListPanel item in InventoryList.Panels)
        {
            item.OnHide();
        }
    }

    public override void OnSwitchedTo()
    {
        base.OnSwitchedTo();
        foreach(FoldoutListPanel item in InventoryList.Panels)
        {
            item.OnShow();
        }
        // Counts are refreshed each time the tab appears, so they match the active profile at that
        // moment.
        RefreshAllPanels();
    }

    protected void RefreshAllPanels() {
        foreach (FoldoutListPanel foldoutPanel in InventoryList.Panels) {
            if (foldoutPanel is ShopItemPanel) {
                RefreshPanel((ShopItemPanel)foldoutPanel);
            }
        }
    }

    /// <summary>
    /// Hides the lock, then sets the sub-caption to the "ms_youhave" text, formatted with the
    /// active profile's current count of this booster.
    /// </summary>
    protected void RefreshPanel(ShopItemPanel pPanel) {
        pPanel.SetLockVisibility(false);
        PanelExtraData extra = (pPanel.Extra as PanelExtraData);
        if (extra != null) {
            BoosterMetadata boosterMeta = extra.Booster;
            pPanel.SubCaption = LanguageManager.Instance.GetText("ms_youhave", PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GetCount(boosterMeta.Id));

        }
    }
}
