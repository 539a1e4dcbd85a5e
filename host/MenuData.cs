/*
 * Builds, in code, the data tables the menus read and one shared sprite collection for their
 * icons. Create fills each table through small factory methods. Those that name an icon pass it
 * through Icon, which appends it to _spriteNames, so MakeArt, run after every table, gives each
 * name a sprite definition. The boosters and reward tokens then take that collection as their icon
 * source, and the booster manifest is registered under BoosterDatabasePath. String ids follow a
 * pattern built from each entry's short name, such as "st_" plus a stunt id.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The data assets the menus read, a few plain entries each: stunts, ranks, hats, clothes, boosters
/// (also Resources "Booster Database"), reward tokens, collectibles, powerup upgrade costs, coin packs
/// and special offers, daily reward tiers and notification tiers. Art is one blank sprite collection
/// that knows the names the data and the menus ask for.
/// </summary>
public class MenuData
{
	/// <summary>
	/// Both the booster manifest's name and the key it is registered under in Create.
	/// </summary>
	public const string BoosterDatabasePath = "Booster Database";

	/// <summary>
	/// Holds one sprite definition per collected name, in list order, so a sprite's id is that
	/// name's index in _spriteNames; "blank", first in the list, is id 0.
	/// </summary>
	public tk2dSpriteCollectionData Art;
	public StuntDatabase Stunts;
	public RankDatabase Ranks;
	public HatDatabase Hats;
	public ClothesCostData Clothes;
	public BoosterDatabaseManifest Boosters;
	public RewardTokenDatabase RewardTokens;
	public CollectibleDatabase Collectibles;
	public PowerupUpgradeCostData Powerups;
	public CoinsTabPage.CoinPack[] CoinPacks;
	public CoinsTabPage.SpecialUnlock PermanentDoubleCoins;
	public CoinsTabPage.SpecialUnlock OfferWall;
	public CoinsTabPage.SpecialUnlock HatAnd100k;
	public CoinsTabPage.SpecialUnlock LikeOnFacebook;
	public CoinsTabPage.SpecialUnlock FollowOnTwitter;
	public DailyRewardMenuState.RewardTier[] DailyRewards;
	public LocalNotificationRewards.NotificationTier[] NotificationTiers;

	/// <summary>
	/// Starts with the names the menus ask for directly. Icon appends each data entry's icon here
	/// before MakeArt reads the list, and repeated names are not removed.
	/// </summary>
	private readonly List<string> _spriteNames = new List<string>
	{
		"blank", "os_mutesound_on", "os_mutesound_off", "os_mutemusic_on", "os_mutemusic_off",
		"btn_small_green", "btn_small_gray", "btn_small_red", "t_phone_center", "coin", "eg_icecubes",
		"eg_coin_3", "eg_booster_slowertower", "levelgauge_off", "levelgauge_on", "reward_token"
	};

	/// <summary>Makes the assets; call inside a scene builder (the art is a prefab asset).</summary>
	public static MenuData Create()
	{
		MenuData data = new MenuData();
		data.Stunts = MakeStunts(data);
		data.Ranks = MakeRanks();
		data.Hats = MakeHats(data);
		data.Clothes = MakeClothes(data);
		data.Collectibles = MakeCollectibles(data);
		data.Powerups = MakePowerups(data);
		data.MakeShopOffers();
		data.MakeRewardTiers();
		// Boosters must exist before MakeArt, since "booster_doublecoins", used by a reward token,
		// is added only by MakeBooster.
		data.Boosters = MakeBoosters(data);
		data.RewardTokens = MakeRewardTokens(data);
		// Comes after every table that calls Icon; a name added after this line would get no
		// sprite definition.
		data.Art = MakeArt(data._spriteNames);
		// IconCollection can only be set once Art exists, so these loops follow MakeArt.
		foreach (BoosterMetadata booster in data.Boosters.Boosters)
		{
			booster.IconCollection = data.Art;
		}
		foreach (RewardTokenDatabase.Reward reward in data.RewardTokens.Rewards)
		{
			reward.IconCollection = data.Art;
		}
		// Registered only after the icons point at Art, under the same path the manifest is named
		// for.
		EngineHost.RegisterAsset(BoosterDatabasePath, data.Boosters);
		return data;
	}

	/// <summary>
	/// Records the name for the art and returns it unchanged, so it works inline in an initializer.
	/// Calling it twice with one name adds that name twice.
	/// </summary>
	private string Icon(string pName)
	{
		_spriteNames.Add(pName);
		return pName;
	}

	private static tk2dSpriteCollectionData MakeArt(List<string> pNames)
	{
		// For example, the starting names "blank", "os_mutesound_on" and so on become definitions
		// 0, 1 and on, each with only its name set.
		tk2dSpriteCollectionData art = new GameObject("MenuArt").AddComponent<tk2dSpriteCollectionData>();
		List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
		foreach (string name in pNames)
		{
			definitions.Add(new tk2dSpriteDefinition { name = name });
		}
		art.spriteDefinitions = definitions.ToArray();
		EngineHost.MakeAsset(art.gameObject);
		return art;
	}

	private static StuntDatabase MakeStunts(MenuData pData)
	{
		StuntDatabase database = ScriptableObject.CreateInstance<StuntDatabase>();
		database.name = "Stunt Database";
		database.BuyoutCoinCostBase = 100;
		database.BuyoutCoinCostPerPoint = 50;

		ReachFloorStunt reachFloor = MakeStunt<ReachFloorStunt>(pData, "reach_floor_25", Stunt.StuntCategory.Floor, 1);
		reachFloor.FloorToReach = 25;
		reachFloor.Outfit = new PlayerCustomizationSettings { HatId = string.Empty, SkinId = string.Empty, SkinColorIndex = -1, ShirtColorIndex = -1, PantsColorIndex = -1 };
		CollectCoinsStunt collectCoins = MakeStunt<CollectCoinsStunt>(pData, "collect_coins_50", Stunt.StuntCategory.Coin, 1);
		collectCoins.CoinsToCollect = 50;
		AccumulateGamesStunt playGames = MakeStunt<AccumulateGamesStunt>(pData, "play_games_3", Stunt.StuntCategory.Accumulate, 2);
		playGames.GamesToPlay = 3;
		BuyNonDefaultHatStunt buyHat = MakeStunt<BuyNonDefaultHatStunt>(pData, "buy_hat", Stunt.StuntCategory.Money, 1);
		LookAtCreditsStunt lookAtCredits = MakeStunt<LookAtCreditsStunt>(pData, "look_at_credits", Stunt.StuntCategory.Play, 1);

		PlayWithBoosterStunt withBooster = MakeStunt<PlayWithBoosterStunt>(pData, "play_with_doublecoins", Stunt.StuntCategory.Play, 1);
		withBooster.BoosterIDs = new string[] { "DoubleCoins" };
		PickupTwiceStunt umbrellaTwice = MakeStunt<PickupTwiceStunt>(pData, "umbrella_twice", Stunt.StuntCategory.Powerup, 1);
		umbrellaTwice.Pickup = Upgrades.Umbrella;
		umbrellaTwice.PickupCount = 2;
		AccumulateCoinsStuntWithPowerup magnetCoins = MakeStunt<AccumulateCoinsStuntWithPowerup>(pData, "magnet_coins_20", Stunt.StuntCategory.Coin, 2);
		magnetCoins.PowerType = PowerEnum.PowerupCoinMagnet;
		magnetCoins.CoinsToAccumulate = 20;
		PickupWithinSecondsStunt quickPickups = MakeStunt<PickupWithinSecondsStunt>(pData, "two_powerups_10s", Stunt.StuntCategory.Powerup, 1);
		quickPickups.Pickups = 2;
		quickPickups.Seconds = 10f;
		PlayWithUpgradeStunt withUpgrade = MakeStunt<PlayWithUpgradeStunt>(pData, "cartwheel_level_3", Stunt.StuntCategory.Powerup, 2);
		withUpgrade.NeededUpgrades = new NeededUpgrade[] { new NeededUpgrade { Upgrade = Upgrades.Cartwheel, MinimumLevel = 3 } };
		withUpgrade.RequirePickup = true;

		database.Stunts = new Stunt[] { reachFloor, collectCoins, playGames, buyHat, lookAtCredits, withBooster, umbrellaTwice, magnetCoins, quickPickups, withUpgrade };
		return database;
	}

	private static T MakeStunt<T>(MenuData pData, string pId, Stunt.StuntCategory pCategory, int pPoints) where T : Stunt
	{
		// For pId "buy_hat" this gives the object "Stunt buy_hat", icon "stunt_buy_hat", name
		// "st_buy_hat" and description "st_buy_hat_desc".
		T stunt = new GameObject("Stunt " + pId).AddComponent<T>();
		stunt.Id = pId;
		stunt.IconId = pData.Icon("stunt_" + pId);
		stunt.NameStringId = "st_" + pId;
		stunt.DescriptionStringId = "st_" + pId + "_desc";
		stunt.Category = pCategory;
		stunt.PointValue = pPoints;
		// The database holds whatever MenuParts.Prefab returns for the stunt, not necessarily the
		// object made above.
		return MenuParts.Prefab(stunt);
	}

	/// <summary>
	/// Ranks show no icons, so this maker takes no MenuData and adds nothing to the art.
	/// </summary>
	private static RankDatabase MakeRanks()
	{
		RankDatabase database = ScriptableObject.CreateInstance<RankDatabase>();
		database.name = "Rank Database";
		// Listed by rising AccumulatedXpRequirement, 1, 3, 6 and 10, with coin rewards rising from
		// 100 to 500.
		database.Levels = new RankDatabase.Level[]
		{
			new RankDatabase.Level { RankStringId = "rk_rookie", AccumulatedXpRequirement = 1, CoinReward = 100 },
			new RankDatabase.Level { RankStringId = "rk_climber", AccumulatedXpRequirement = 3, CoinReward = 200 },
			new RankDatabase.Level { RankStringId = "rk_jumper", AccumulatedXpRequirement = 6, CoinReward = 300 },
			new RankDatabase.Level { RankStringId = "rk_champion", AccumulatedXpRequirement = 10, CoinReward = 500 },
		};
		return database;
	}

	private static HatDatabase MakeHats(MenuData pData)
	{
		HatDatabase database = ScriptableObject.CreateInstance<HatDatabase>();
		database.name = "Hat Database";
		// The default hat keeps PlayerProfile.DefaultHat as its id but uses "cap" for its art and
		// strings. "crown" is also the hat id that the HatAnd100k offer names.
		database.Hats = new HatDatabase.HatData[]
		{
			MakeHat(pData, PlayerProfile.DefaultHat, "cap", 0, 0),
			MakeHat(pData, "tophat", "tophat", 500, 0),
			MakeHat(pData, "crown", "crown", 1500, 2),
		};
		return database;
	}

	private static HatDatabase.HatData MakeHat(MenuData pData, string pId, string pName, int pCost, int pLevelLock)
	{
		// Each hat adds two names to the art, for example "hat_tophat" and "mannequin_tophat".
		return new HatDatabase.HatData
		{
			Id = pId,
			IconId = pData.Icon("hat_" + pName),
			NameStringId = "hat_" + pName,
			DescriptionStringId = "hat_" + pName + "_desc",
			MannequinPreviewId = pData.Icon("mannequin_" + pName),
			CoinCostValue = pCost,
			LevelLock = pLevelLock,
		};
	}

	private static ClothesCostData MakeClothes(MenuData pData)
	{
		ClothesCostData clothes = ScriptableObject.CreateInstance<ClothesCostData>();
		clothes.name = "Clothes Cost Data";
		// ColorIndex counts from 0 within each slot. Each slot's index-0 colour costs nothing and
		// has no level lock, and the dark skin is free as well.
		clothes.Shirts = new ClothesCostData.ClothingColorData[]
		{
			MakeColor(pData, ClothesCostData.ClothingSlot.Shirt, "shirt", "white", 0, 0, 0),
			MakeColor(pData, ClothesCostData.ClothingSlot.Shirt, "shirt", "red", 1, 300, 0),
			MakeColor(pData, ClothesCostData.ClothingSlot.Shirt, "shirt", "blue", 2, 600, 1),
		};
		clothes.Pants = new ClothesCostData.ClothingColorData[]
		{
			MakeColor(pData, ClothesCostData.ClothingSlot.Pants, "pants", "blue", 0, 0, 0),
			MakeColor(pData, ClothesCostData.ClothingSlot.Pants, "pants", "black", 1, 300, 0),
		};
		clothes.Skins = new ClothesCostData.ClothingColorData[]
		{
			MakeColor(pData, ClothesCostData.ClothingSlot.Skin, "skin", "light", 0, 0, 0),
			MakeColor(pData, ClothesCostData.ClothingSlot.Skin, "skin", "dark", 1, 0, 0),
		};
		return clothes;
	}

	private static ClothesCostData.ClothingColorData MakeColor(MenuData pData, ClothesCostData.ClothingSlot pSlot, string pSlotName, string pColor, int pIndex, int pCost, int pLevelLock)
	{
		// The icon is slot and colour, such as "shirt_red", so a shirt and pants "blue" stay
		// apart. All colours of one slot share one description, such as "shirt_desc".
		return new ClothesCostData.ClothingColorData
		{
			Slot = pSlot,
			IconId = pData.Icon(pSlotName + "_" + pColor),
			NameStringId = pSlotName + "_" + pColor,
			DescriptionStringId = pSlotName + "_desc",
			ColorIndex = pIndex,
			CoinCostValue = pCost,
			LevelLock = pLevelLock,
		};
	}

	/// <summary>
	/// The boosters with their in-round effects: a shortcut up 100 or 250 floors (one of them a
	/// game), double coins, a slower death line (QuickFix), a kick back up from the death line
	/// (Kickback), three times the coin rows (Coinucopia) and three times the powerups (PowerShower).
	/// </summary>
	private static BoosterDatabaseManifest MakeBoosters(MenuData pData)
	{
		BoosterDatabaseManifest manifest = ScriptableObject.CreateInstance<BoosterDatabaseManifest>();
		manifest.name = BoosterDatabasePath;
		// QuickFix alone has no package deal and is kept out of the shop, and only the two
		// shortcuts use BoosterCombination.Shortcut.
		manifest.Boosters = new BoosterMetadata[]
		{
			MakeBooster(pData, "Shortcut100", "shortcut100", 250, 3, 600, BoosterCombination.Shortcut, true, pEffect => pEffect.ShortcutFloors = 100),
			MakeBooster(pData, "Shortcut250", "shortcut250", 500, 3, 1200, BoosterCombination.Shortcut, true, pEffect => pEffect.ShortcutFloors = 250),
			MakeBooster(pData, "DoubleCoins", "doublecoins", 300, 5, 1200, BoosterCombination.None, true, pEffect => pEffect.CoinValueFactor = 2),
			MakeBooster(pData, "QuickFix", "quickfix", 400, 0, 0, BoosterCombination.None, false, pEffect => pEffect.DeathLineSpeedFactor = 0.5f),
			MakeBooster(pData, "Kickback", "kickback", 400, 3, 1000, BoosterCombination.None, true, pEffect => pEffect.RescuesFromDeath = true),
			MakeBooster(pData, "Coinucopia", "coinucopia", 300, 3, 750, BoosterCombination.None, true, pEffect => pEffect.CoinSpawnFrequency = 3f),
			MakeBooster(pData, "PowerShower", "powershower", 300, 3, 750, BoosterCombination.None, true, pEffect => pEffect.PowerupSpawnFrequency = 3f),
		};
		return manifest;
	}

	private static BoosterMetadata MakeBooster(MenuData pData, string pId, string pName, int pCost, int pPackageCount, int pPackageCost, BoosterCombination pCombination, bool pInShop, System.Action<BoosterGameplayEffect> pEffect)
	{
		// Each booster gets its own effect asset. pEffect sets a single field, and the others stay
		// as CreateInstance leaves them.
		BoosterGameplayEffect effect = ScriptableObject.CreateInstance<BoosterGameplayEffect>();
		effect.name = pId + " Effect";
		pEffect(effect);
		// Only IconBaseName goes through Icon. The small and inventory icons are the same string,
		// so a name like "booster_doublecoins" enters the art once.
		return new BoosterMetadata
		{
			Id = pId,
			InternalReadableName = pId,
			ReadableNameStringId = "bo_" + pName,
			DescriptionStringId = "bo_" + pName + "_desc",
			PackageDealReadableNameStringId = "bo_" + pName + "_pack",
			PackageDealDescriptionStringId = "bo_" + pName + "_pack_desc",
			IconBaseName = pData.Icon("booster_" + pName),
			IconSmallName = "booster_" + pName,
			InventoryIconName = "booster_" + pName,
			AvailableInShop = pInShop,
			CoinCost = pCost,
			PackageDealCount = pPackageCount,
			PackageDealCoinCost = pPackageCost,
			Combination = pCombination,
			IngameEffect = effect,
		};
	}

	private static RewardTokenDatabase MakeRewardTokens(MenuData pData)
	{
		RewardTokenDatabase database = ScriptableObject.CreateInstance<RewardTokenDatabase>();
		database.name = "Reward Token Database";
		// These icon ids skip Icon but still have sprites: "coin" and "reward_token" are in the
		// starting list, and "booster_doublecoins" comes from MakeBooster. The weights are 5, 2, 1
		// and 1, nine in total.
		database.Rewards = new RewardTokenDatabase.Reward[]
		{
			new RewardTokenDatabase.Reward { ProbabilityWeight = 5f, Type = RewardTokenDatabase.RewardType.Coins, ItemIdOrCount = "100", ItemStringId = "rt_coins", IconId = "coin" },
			new RewardTokenDatabase.Reward { ProbabilityWeight = 2f, Type = RewardTokenDatabase.RewardType.Booster, ItemIdOrCount = "DoubleCoins", ItemStringId = "bo_doublecoins", IconId = "booster_doublecoins" },
			new RewardTokenDatabase.Reward { ProbabilityWeight = 1f, Type = RewardTokenDatabase.RewardType.Collectible, ItemIdOrCount = string.Empty, ItemStringId = "rt_trophy", IconId = "reward_token" },
			new RewardTokenDatabase.Reward { ProbabilityWeight = 1f, Type = RewardTokenDatabase.RewardType.BonusRewardTokens, ItemIdOrCount = "2", ItemStringId = "rt_bonus_tokens", IconId = "reward_token" },
		};
		return database;
	}

	private static CollectibleDatabase MakeCollectibles(MenuData pData)
	{
		CollectibleDatabase database = ScriptableObject.CreateInstance<CollectibleDatabase>();
		database.name = "Collectible Database";
		// Each collectible adds "trophy_" plus its id as an icon, such as "trophy_golden_boot";
		// SortOrder runs 1 to 3.
		database.Collectibles = new CollectibleDatabase.CollectibleData[]
		{
			MakeCollectible(pData, "golden_boot", 1),
			MakeCollectible(pData, "snow_globe", 2),
			MakeCollectible(pData, "rubber_duck", 3),
		};
		return database;
	}

	private static CollectibleDatabase.CollectibleData MakeCollectible(MenuData pData, string pId, int pSortOrder)
	{
		return new CollectibleDatabase.CollectibleData
		{
			Id = pId,
			RewardTokenIconId = pData.Icon("trophy_" + pId),
			NameStringId = "tr_" + pId,
			DescriptionStringId = "tr_" + pId + "_desc",
			SortOrder = pSortOrder,
		};
	}

	private static PowerupUpgradeCostData MakePowerups(MenuData pData)
	{
		PowerupUpgradeCostData data = ScriptableObject.CreateInstance<PowerupUpgradeCostData>();
		data.name = "Powerup Upgrade Cost Data";
		// SortOrder runs 0 to 6 in array order. The SubHeader entry at 5 uses the "blank" icon
		// from the starting list and has no levels, and only the start floor upgrade is marked as
		// a tower upgrade.
		data.Powerups = new PowerupUpgradeCostData.PowerupData[]
		{
			MakePowerup(pData, Upgrades.BigCoin, "bigcoin", 0, false, 200, 600, 1600, 3200, 6400),
			MakePowerup(pData, Upgrades.Umbrella, "umbrella", 1, false, 250, 750, 2000, 4000, 8000),
			MakePowerup(pData, Upgrades.Magnet, "magnet", 2, false, 250, 750, 2000, 4000, 8000),
			MakePowerup(pData, Upgrades.WallWalking, "wallwalking", 3, false, 300, 900, 2400, 4800, 9600),
			MakePowerup(pData, Upgrades.Cartwheel, "cartwheel", 4, false, 300, 900, 2400, 4800, 9600),
			new PowerupUpgradeCostData.PowerupData { UpgradeId = Upgrades.SubHeader, SortOrder = 5, IconId = "blank", NameStringId = "ms_info_towerups_hdr", MaxLevelDescriptionStringId = "ms_info_towerups", UpgradeLevels = new PowerupUpgradeCostData.UpgradeLevel[0] },
			MakePowerup(pData, Upgrades.IncreasedStartFloor, "startfloor", 6, true, 500, 1500, 4000, 8000, 15000),
		};
		return data;
	}

	private static PowerupUpgradeCostData.PowerupData MakePowerup(MenuData pData, Upgrades pId, string pName, int pSortOrder, bool pTower, params int[] pCosts)
	{
		// Gives one level per cost. For example, bigcoin's five costs (200, 600, 1600, 3200, 6400)
		// give five levels, all with the description "pu_bigcoin_next", while an empty pCosts
		// gives none.
		PowerupUpgradeCostData.UpgradeLevel[] levels = new PowerupUpgradeCostData.UpgradeLevel[pCosts.Length];
		for (int i = 0; i < pCosts.Length; i++)
		{
			levels[i] = new PowerupUpgradeCostData.UpgradeLevel { CoinCost = pCosts[i], DescriptionStringId = "pu_" + pName + "_next" };
		}
		return new PowerupUpgradeCostData.PowerupData
		{
			UpgradeId = pId,
			SortOrder = pSortOrder,
			IconId = pData.Icon("powerup_" + pName),
			NameStringId = "pu_" + pName,
			MaxLevelDescriptionStringId = "pu_max",
			UpgradeLevels = levels,
			isTowerUpgrade = pTower,
		};
	}

	private void MakeShopOffers()
	{
		// Each pack's icon goes through Icon. The packs hold 2000, 10000, 30000 and 100000 coins,
		// each with its own store id.
		CoinPacks = new CoinsTabPage.CoinPack[]
		{
			new CoinsTabPage.CoinPack { IconId = Icon("coinpack_small"), NameStringId = "cp_small", DescriptionStringId = "cp_desc", Coins = 2000, ExternalStoreID = "coins_small" },
			new CoinsTabPage.CoinPack { IconId = Icon("coinpack_medium"), NameStringId = "cp_medium", DescriptionStringId = "cp_desc", Coins = 10000, ExternalStoreID = "coins_medium" },
			new CoinsTabPage.CoinPack { IconId = Icon("coinpack_large"), NameStringId = "cp_large", DescriptionStringId = "cp_desc", Coins = 30000, ExternalStoreID = "coins_large" },
			new CoinsTabPage.CoinPack { IconId = Icon("coinpack_huge"), NameStringId = "cp_huge", DescriptionStringId = "cp_desc", Coins = 100000, ExternalStoreID = "coins_huge" },
		};
		// Offers with no store purchase pass an empty store id. Only HatAnd100k names a hat,
		// "crown", which matches a hat id from MakeHats.
		PermanentDoubleCoins = MakeOffer("doublecoins", "double_coins_forever", null);
		OfferWall = MakeOffer("offerwall", string.Empty, null);
		HatAnd100k = MakeOffer("hatand100k", "hat_and_100k", "crown");
		LikeOnFacebook = MakeOffer("facebook", string.Empty, null);
		FollowOnTwitter = MakeOffer("twitter", string.Empty, null);
	}

	private CoinsTabPage.SpecialUnlock MakeOffer(string pName, string pStoreId, string pHatId)
	{
		// A null hat id becomes an empty string, so HatId is never null. For example, "facebook"
		// gives the icon "offer_facebook" and the strings "so_facebook", "so_facebook_sub" and
		// "so_facebook_desc".
		return new CoinsTabPage.SpecialUnlock
		{
			IconId = Icon("offer_" + pName),
			NameStringId = "so_" + pName,
			SubCaptionStringId = "so_" + pName + "_sub",
			DescriptionStringId = "so_" + pName + "_desc",
			ExternalStoreID = pStoreId,
			HatId = pHatId ?? string.Empty,
		};
	}

	private void MakeRewardTiers()
	{
		// Only the first and third tiers pass their icon names through Icon; the others reuse the
		// same strings as literals, so each name is listed once in the art. Coins rise by 100 a
		// tier, from 100 to 500.
		DailyRewards = new DailyRewardMenuState.RewardTier[]
		{
			new DailyRewardMenuState.RewardTier { CoinCount = 100, BoosterId = string.Empty, SmallIcon = Icon("dr_coins_small"), LargeIcon = Icon("dr_coins_large") },
			new DailyRewardMenuState.RewardTier { CoinCount = 200, BoosterId = string.Empty, SmallIcon = "dr_coins_small", LargeIcon = "dr_coins_large" },
			new DailyRewardMenuState.RewardTier { CoinCount = 300, BoosterId = "DoubleCoins", BoosterCount = 1, SmallIcon = Icon("dr_booster_small"), LargeIcon = Icon("dr_booster_large") },
			new DailyRewardMenuState.RewardTier { CoinCount = 400, BoosterId = string.Empty, SmallIcon = "dr_coins_small", LargeIcon = "dr_coins_large" },
			new DailyRewardMenuState.RewardTier { CoinCount = 500, BoosterId = "Shortcut250", BoosterCount = 1, SmallIcon = "dr_booster_small", LargeIcon = "dr_booster_large" },
		};
		// Tiers run from 72 hours down to 4. The 4-hour tier gives no coins, uses the no-reward
		// message for both strings and is marked FirstTimeOnly.
		NotificationTiers = new LocalNotificationRewards.NotificationTier[]
		{
			new LocalNotificationRewards.NotificationTier { Hours = 72, CoinReward = 150, MessageStringId = "ln_msg_reward", NoRewardMessageStringId = "ln_msg_noreward" },
			new LocalNotificationRewards.NotificationTier { Hours = 24, CoinReward = 50, MessageStringId = "ln_msg_reward", NoRewardMessageStringId = "ln_msg_noreward", AlignToMidday = true },
			new LocalNotificationRewards.NotificationTier { Hours = 4, CoinReward = 0, MessageStringId = "ln_msg_noreward", NoRewardMessageStringId = "ln_msg_noreward", FirstTimeOnly = true },
		};
	}
}
