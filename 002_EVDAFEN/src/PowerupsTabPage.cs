/*
 * Builds the power-ups shop page, where coins buy levels in upgrades listed in UpgradeCostData.
 * Rebuild lists the entries by SortOrder and skips those whose HideUntilLevel is above the
 * player's level. RefreshPanel sets each panel's cost, button text and lock from the player's
 * UpgradeInventory. Non-tower upgrades past level 0 are locked while any visible non-tower upgrade
 * is still at level 0. A buy takes coins and raises the level by one. If the player lacks the
 * coins, it falls back to CoinsTabPage.ShowBuyCoinsHint.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

public class PowerupsTabPage : TabPage 
{
	// Make static for easy access
	protected static PowerupsTabPage	_instance = null;
	public static PowerupsTabPage Instance
	{
		get
		{
			return _instance;
		}
	}

    // Prefab to display the MyStuff panels
    public MyStuffFoldoutList           InventoryList = null;
    public PowerupUpgradeCostData       UpgradeCostData;

    /// <summary>
    /// This holds the player level at the last Rebuild. RefreshAllPanels rebuilds when the level
    /// differs, so entries unhidden by a level-up appear.
    /// </summary>
    protected int   lastBuildLevel = -1;

	// Use this for initialization
	protected void Start () 
	{
		// Instance stays null until this Start has run.
		_instance = this;
        Rebuild();
	}

    protected void Rebuild()
    {
        lastBuildLevel = PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel;

        this.InventoryList.Clear();

        this.InventoryList.AddLocalizedInformationPanel("ms_info_powerups", "ms_info_powerups_hdr");
        // Entries are sorted ascending by SortOrder, so subheaders sit among the powerups by their
        // SortOrder.
        IEnumerable<PowerupUpgradeCostData.PowerupData> powerUpDatas = this.UpgradeCostData.Powerups.Sorted(delegate(PowerupUpgradeCostData.PowerupData a, PowerupUpgradeCostData.PowerupData b) { return a.SortOrder.CompareTo(b.SortOrder); });
        foreach (PowerupUpgradeCostData.PowerupData data in powerUpDatas)
        {
            this.AddPanel(data);
        }
    }

    protected void AddPanel(PowerupUpgradeCostData.PowerupData pData)
    {
        // Entries whose HideUntilLevel is above the player's level get no panel at all.
        if (pData.HideUntilLevel > EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel)
        {
            return;
        }

        LanguageManager languageManager = LanguageManager.Instance;

        // Subheader entries become information panels, reusing MaxLevelDescriptionStringId and
        // NameStringId as the two text ids.
        if (pData.UpgradeId == Upgrades.SubHeader)
        {
            this.InventoryList.AddLocalizedInformationPanel(pData.MaxLevelDescriptionStringId, pData.NameStringId);
            return;
        }

        ShopItemPanel panel = this.InventoryList.AddLevelItem(pData.IconId, languageManager.GetText(pData.NameStringId), string.Empty);
        // The maximum level is the number of upgrade steps; three entries in UpgradeLevels allow
        // levels 0 to 3.
        panel.MaxLevel = pData.UpgradeLevels.Length;
        panel.ActionButtonClicked += OnBuyButtonClicked;
        panel.Extra = pData;

        this.RefreshPanel(panel);
    }

	public override void OnSwitchedFrom () 
	{
		base.OnSwitchedFrom ();

        foreach (FoldoutListPanel panel in this.InventoryList.Panels)
        {
            panel.OnHide();
        }
	}
	
	public override void OnSwitchedTo ()
	{
		base.OnSwitchedTo ();

        // show all the panels
        foreach (FoldoutListPanel panel in this.InventoryList.Panels)
        {
            panel.OnShow();
        }

        RefreshAllPanels();
	}

    protected void RefreshAllPanels()
    {
        int playerLevel = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel;

        // Buying an upgrade does not change the player level, so a purchase alone never triggers a
        // rebuild.
        if (lastBuildLevel != playerLevel)
        {
            Rebuild();
        }

        // refresh the items
        foreach (FoldoutListPanel panel in this.InventoryList.Panels)
        {
            if (panel is ShopItemPanel)
            {
                this.RefreshPanel((ShopItemPanel)panel);
            }
        }
    }

    protected void RefreshPanel(ShopItemPanel pPanel)
    {
        // This is worked out once per panel, over every visible non-tower powerup.
        int lowestLevel = GetLowestCommonUpgradeLevel();
        pPanel.IsEquipIconVisible = false;
        pPanel.SetLockVisibility(false);

        // get the upgrade level of this panel
        PowerupUpgradeCostData.PowerupData data = pPanel.Extra as PowerupUpgradeCostData.PowerupData;
        if (data != null)
        {
            LanguageManager languageManager = LanguageManager.Instance;
            UpgradeInventory tiers = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory;

            int level = tiers.GetLevel(data.UpgradeId);
            pPanel.Level = level;

            if(level == 0)
            {
                pPanel.ActionButtonText = LanguageManager.Instance.GetText("ms_button_unlock");
            }
            else
            {
                pPanel.ActionButtonText = LanguageManager.Instance.GetText("ms_button_upgrade");
            }


            // UpgradeLevels[level] is the next step to buy; at level 2 of 3 the cost comes from
            // UpgradeLevels[2].
            if(level < data.UpgradeLevels.Length)
            {
                pPanel.SetCoinCost(data.UpgradeLevels[level].CoinCost);
                // A started non-tower upgrade is locked while any other visible one is still at 0.
                // With A at 1 and B at 0, the lowest level is 0, so A is locked and B can still be
                // unlocked.
                if(lowestLevel == 0 && level > 0 && !data.isTowerUpgrade)
                {
                    pPanel.LockDescription = languageManager.GetText("ms_upgrademorefirst");
                    pPanel.ActionButtonEnabled = false;
                    pPanel.SetLockVisibility(true);
                }
                else
                {
                    pPanel.Description = languageManager.GetText(data.UpgradeLevels[level].DescriptionStringId);
                    pPanel.ActionButtonEnabled = true;
                    pPanel.SetLockVisibility(false);
                }
            }
            else
            {
                // At the maximum level the panel shows only the max-level description.
                pPanel.HideCost();
                pPanel.HideActionButton();
                pPanel.Description = languageManager.GetText(data.MaxLevelDescriptionStringId);
            }
        }
    }

    public int GetLowestCommonUpgradeLevel()
    {
        UpgradeInventory tiers = PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory;

        // 99 stands in when no entry counts, so with no eligible powerups the lock test against 0
        // never passes.
        int lowestLevel = 99;

        foreach (PowerupUpgradeCostData.PowerupData data in this.UpgradeCostData.Powerups)
        {
            // Section headers and powerups not shown yet have no level the player could raise.
            if(data.isTowerUpgrade || data.UpgradeId == Upgrades.SubHeader || data.HideUntilLevel > PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel)
            {
                continue;
            }
            lowestLevel = Mathf.Min(lowestLevel, tiers.GetLevel(data.UpgradeId));
        }
        return lowestLevel;
    }

    protected void OnBuyButtonClicked(ShopItemPanel pPanel)
    {
        PowerupUpgradeCostData.PowerupData data = pPanel.Extra as PowerupUpgradeCostData.PowerupData;
        if (data != null)
        {
            PlayerProfile activeProfile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
            UpgradeInventory tiers = activeProfile.UpgradeInventory;

            int currentLevel = tiers.GetLevel(data.UpgradeId);
            // The next step's cost is indexed by the current level, the same way RefreshPanel
            // does.
            int targetCost = data.UpgradeLevels[currentLevel].CoinCost;

            int lowestLevel = GetLowestCommonUpgradeLevel();

            // The lock rule is checked again here, so a locked upgrade cannot be bought even if
            // its button is pressed.
            if (lowestLevel == 0 && currentLevel > 0 && !data.isTowerUpgrade)
            {
                ShowBuyFailedEffects(pPanel);
            }
            else if (activeProfile.CoinBalance >= targetCost)
            {
                // take this from the player
                activeProfile.TakeCoins(targetCost);
                // and upgrade
                tiers.SetLevel(data.UpgradeId, Mathf.Min(currentLevel + 1, data.UpgradeLevels.Length));

                EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();

                ShowBuySuccessEffects(pPanel);

                // report this to metrics...
                string metricsEvent = "Bought_Item";
                System.Collections.Generic.Dictionary<string, string> metricsParameters = new System.Collections.Generic.Dictionary<string, string>();
                metricsParameters.Add("Item_Name", data.UpgradeId.ToString());
                IcyTowerMetrics.LogEvent(metricsEvent, metricsParameters);

                // Refreshing all panels redoes the lock state, since buying a first level can
                // raise the lowest common level above 0 and unlock the others.
                RefreshAllPanels();

                // if it was the first time, show a popup telling the player what it does
                if(currentLevel == 0)
                {
                    // The popup text id is built from the UpgradeId name, so each powerup needs a
                    // matching "ms_justactivatedpowerup_" string.
                    EVDAFEN.PopupMenuParameters parameters = EVDAFEN.PopupMenuParameters.MessagePopup(EVDAFEN.LanguageManager.Instance.GetText("ms_justactivatedpowerup_" + data.UpgradeId));
                    parameters.IconName = data.IconId;
                    parameters.IconCollection = pPanel.IconObject.collection;
                    Menu.PopupState("Popup", parameters);
                    pPanel.Close();
                }
            }
            else if(!CoinsTabPage.ShowBuyCoinsHint(targetCost, Menu, this.TabbedContainer))
            {
                ShowBuyFailedEffects(pPanel);
            }
        }
    }
}
