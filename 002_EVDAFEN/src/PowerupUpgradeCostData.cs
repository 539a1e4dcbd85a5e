/*
 * Asset data listing each powerup's upgrade levels, coin costs and display string ids. It also
 * counts how many next upgrades the active player can currently pay for.
 */
using EVDAFEN;
using System;
using UnityEngine;

public class PowerupUpgradeCostData : ScriptableObject
{
    [Serializable]
    public class UpgradeLevel
    {
        public int CoinCost;
        public string DescriptionStringId;
    }

    [Serializable]
    public class PowerupData
    {
        public Upgrades UpgradeId;
        public int SortOrder;
        public string IconId;
        public string NameStringId;
        public string MaxLevelDescriptionStringId;
        /// <summary>
        /// Indexed by the player's current level: at level 2 the next purchase costs
        /// UpgradeLevels[2], and at a level equal to Length there is nothing left to buy.
        /// </summary>
        public UpgradeLevel[] UpgradeLevels;
        public bool isTowerUpgrade;
        public int HideUntilLevel;
    }

    public PowerupData[] Powerups;

    public int GetAffordableItemsCount(PlayerProfile pProfile)
    {
        int numAffordableItems = 0;

        if (PowerupsTabPage.Instance == null)
        {
            // Without the powerups tab the lowest common upgrade level is unknown, so nothing is
            // counted.
            return 0;
        }

        int startLevel = PowerupsTabPage.Instance.GetLowestCommonUpgradeLevel();

        foreach (PowerupData powerupData in Powerups)
        {
            // Don't count any unlocked yet
            if (powerupData.HideUntilLevel > pProfile.PlayerLevel)
            {
                continue;
            }

            // It's just a header (phtooey)
            if (powerupData.UpgradeId == Upgrades.SubHeader)
            {
                continue;
            }

            int currentLevel = pProfile.UpgradeInventory.GetLevel(powerupData.UpgradeId);

            // We're looking for fully upgraded combo powers, so skip basic combo powers
            if(!powerupData.isTowerUpgrade && startLevel == 0 && currentLevel == 1)
            {
                continue;
            }

            // Already at max level (or above?), so we're done
            if(currentLevel >= powerupData.UpgradeLevels.Length)
            {
                continue;
            }
            
            // Count if we have enough
            if (pProfile.CoinBalance >= powerupData.UpgradeLevels[currentLevel].CoinCost)
            {
                ++numAffordableItems;
            }
        }

        return numAffordableItems;
    }
}
