using System;
using System.Linq;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus through the host's scenes (jobs 3 to 7, the language and quitting), then the faults
/// found in the rules they rest on: the daily reward kept over a restart, the lifetime cap of
/// returning-player coins, powerup upgrades past the first level, forced boosters in a combination,
/// Back after a stunt cashed in from the shop, the stunts reloaded beside the old ones, leaving the
/// stunt cash-in early, the buyout screen's coin counter, Back held down, a message box left while
/// its talking head comes in and one opened without parameters, the booster screen's cost box,
/// clothes the shop does not sell, a powerup row's lock after a level-up, and the results after a
/// round without coins.
/// </summary>
public class MenuTests
{
	private static PlayerProfile Profile
	{
		get { return PlayerProfileRegistry.Instance.ActiveProfile; }
	}

	private static GameContext Context
	{
		get { return (GameContext)UnityEngine.Object.FindObjectsOfType(typeof(GameContext))[0]; }
	}

	/// <summary>
	/// Runs the commands, each followed by half a second, and returns what `show` prints then.
	/// </summary>
	private static string Go(params string[] pCommands)
	{
		return HostRun.Do(pCommands.SelectMany(c => new string[] { c, "wait 0.5" }).Append("show").ToArray());
	}

	/// <summary>
	/// A device whose player has started a game before (so the start screen offers its extras and
	/// Play leads to the booster select), on the start screen with pCoins coins.
	/// </summary>
	private static void StartWithCoins(int pCoins)
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		Profile.Stats.SessionsStarted = 1;
		Profile.GiveBonusCoins(pCoins - Profile.CoinBalance);
		PlayerProfileRegistry.Instance.SaveProfiles();
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
	}

	/// <summary>
	/// Changes one value of the saved profile before the next Start on this device.
	/// </summary>
	private static void SetSaved(string pKey, int pValue)
	{
		JValue player = JValue.Decode(uFuga.Storage.persistent.GetString("player"));
		player[pKey] = pValue;
		uFuga.Storage.persistent.Set("player", player.Encode(JValue.EncodeMode.Compact));
	}

	[Fact]
	public void TheDailyRewardIsClaimedItsCoinsAndBoosterGivenAndSavedThenStart()
	{
		HostRun.Start();
		HostRun.Do("wait 3", "quit");
		SetSaved("consecutiveDaysPlayed", 2);
		HostRun.PassTime(24);
		HostRun.Start(HostRun.DataFolder);
		string reward = Go("wait 3", "press OK");
		Assert.Contains("state: DailyReward", reward);
		Assert.Contains("  300", reward);
		Assert.Contains("  TOMORROW", reward);
		int coins = Profile.CoinBalance;

		Assert.Contains("state: Start", Go("press Collect", "wait 1"));
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		Assert.Equal(coins + 300, Profile.CoinBalance);
		Assert.Equal(1, Profile.BoosterInventory.GetForcedUseCount("DoubleCoins"));
		Assert.False(Profile.DailyRewardIsAvailable);
	}

	[Fact]
	public void AReturningPlayerGetsTheCoinsOfTheLongestTierPassedWithANativeAlert()
	{
		HostRun.Start();
		HostRun.Do("wait 3", "quit");
		int coins = Profile.CoinBalance;
		HostRun.PassTime(80);
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("alert: Welcome back! | You got 150 coins for coming back! | [OK]", HostRun.Do("wait 3", "show"));
		Assert.Equal(coins + 150, Profile.CoinBalance);
		Assert.Equal(1, Profile.LocalNotificationRewardsCashed);
		HostRun.Do("press OK");
		Assert.Null(EtceteraAndroid.PendingAlertButtons);
	}

	[Fact]
	public void TheStartMenuReachesStatsTheShopTheStuntsAndTheSettingsWithCreditsAndBackFromEach()
	{
		StartWithCoins(1000);
		Assert.Contains("FACEBOOK", Go("press More"));
		Assert.Contains("Error: Failed to log in to Facebook", Go("press Facebook"));
		Assert.Contains("Games started", Go("press Stats"));
		Assert.Contains("state: Start", Go("press Back"));
		string shop = Go("press Shop");
		Assert.Contains("state: MyStuff", shop);
		Assert.Contains("Metrics: logEvent Shop_Visited {", shop);
		Assert.Contains("state: Start", Go("press Back"));

		Assert.Contains("REACH FLOOR 25", Go("press StuntList"));
		Assert.Contains("  150", Go("press Skip1"));
		Assert.Contains("state: StuntCashin", Go("press Yes", "wait 1"));
		Assert.Equal(1000 - 150 + 100, Profile.CoinBalance);
		Assert.Equal(1, Profile.StuntsProgress.CompletedStuntsCount);
		Assert.Contains("PLAY 3 GAMES", Go("back", "back", "back", "back"));
		Assert.Contains("state: Start", Go("back"));

		bool soundMuted = Audio.IsSoundEffectsMuted;
		Go("press Settings", "press Sound", "press Music", "press Touch");
		Assert.Equal(!soundMuted, Audio.IsSoundEffectsMuted);
		Assert.True(Profile.UseTouchControl && Profile.SwitchedControls && Context.Player.Controller.UseTouchInput);
		Assert.Contains("alert: Language changed", Go("press Deutsch"));
		Assert.Equal("de", Profile.DesiredLanguage);
		Go("press OK", "press MoreGames");
		Assert.Contains(LiveSettingsManager.Instance.MoreGamesURL, EngineHost.OpenedUrls);

		Assert.Contains("Alex Rowan", Go("press Credits"));
		HostRun.Do(Enumerable.Repeat("touch up", 10).ToArray());
		Assert.True(Profile.LastTimeSeenCreditsScreen > DateTime.Now.AddMinutes(-1));
		Assert.Contains("state: Settings", Go("press Back"));
		Assert.Contains("state: Start", Go("press Back"));
		Assert.Contains("state: Tutorial", Go("press Settings", "press Tutorial"));
	}

	/// <summary>
	/// The language chosen in Settings is used from the next start, words and number grouping;
	/// English comes back the same way.
	/// </summary>
	[Fact]
	public void TheLanguageChosenInSettingsIsUsedFromTheNextStartAndEnglishComesBackTheSameWay()
	{
		StartWithCoins(250);
		Go("press More", "press Settings", "press Deutsch", "press OK");
		HostRun.Do("quit");
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("ERKLIMM DEN TURM", Go("wait 3"));
		Assert.Contains("30.000 MÜNZEN", Go("press More", "press Shop", "press CoinsTab"));

		Go("back", "press Settings", "press English", "press OK");
		HostRun.Do("quit");
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("CLIMB THE TOWER", Go("wait 3"));
		Assert.Contains("30,000 COINS", Go("press More", "press Shop", "press CoinsTab"));
	}

	/// <summary>
	/// As on the device, the app is paused before it quits, so what the pause saves is kept: the
	/// coins a booster cost at a round's start. Back on the start menu quits the app.
	/// </summary>
	[Fact]
	public void QuittingMidRoundKeepsTheBoosterSpendingAndBackOnTheStartMenuQuits()
	{
		StartWithCoins(1000);
		Assert.Contains("state: Game", Go("press PLAY", "press booster_shortcut100", "press PLAY", "wait 3"));
		HostRun.Do("quit");
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		Assert.Equal(1000 - 250, Profile.CoinBalance);

		Assert.False(EngineHost.QuitRequested);
		HostRun.Do("back");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TheShopSellsBoostersHatsShirtsAndPowerupsRefusesWhenShortAndItsCoinPacksFail()
	{
		StartWithCoins(2000);
		Go("press More", "press Shop", "press SHORTCUT 100", "press BUY", "press SHORTCUT 100 X3", "press BUY");
		Go("press ClothesTab", "press TOP HAT", "press BUY", "press RED SHIRT", "press BUY");
		Assert.Contains("YOU UNLOCKED THE UMBRELLA", Go("press PowerupsTab", "press UMBRELLA", "press UNLOCK", "wait 1"));
		Go("back");
		Assert.Equal(2000 - 250 - 600 - 500 - 300 - 250, Profile.CoinBalance);

		Assert.Contains("alert: Not enough coins", Go("press MAGNET", "press UNLOCK"));
		Assert.Contains("alert: Error", Go("press Buy"));
		Go("press OK");
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		Assert.Equal(100, Profile.CoinBalance);
		Assert.Equal(4, Profile.BoosterInventory.GetCount("Shortcut100"));
		Assert.Equal("tophat", Profile.EquippedHat);
		Assert.Equal(1, Profile.EquippedShirtColorIndex);
		Assert.Equal(1, Profile.UpgradeInventory.GetLevel(Upgrades.Umbrella));
		string round = Go("press PLAY", "press PLAY", "wait 3");
		Assert.Contains("state: Game", round);
		Assert.Contains("figure: hat mannequin_tophat, skin (1.00 0.86 0.73), shirt (0.85 0.15 0.15)", round);
		Go("press Pause", "press Quit");

		Profile.PlayerLevel = 2;
		string coinPage = Go("press More", "press Shop", "press CoinsTab");
		Assert.Contains("30,000 COINS", coinPage);
		Assert.Contains("FREE COINS", coinPage);
		Assert.Contains("CROWN AND 100,000 COINS", coinPage);
		Assert.Contains("alert: Error", Go("press CROWN AND 100,000 COINS", "press BUY"));
		Go("press OK");
		Assert.Contains("alert: Error", Go("press PILE OF COINS", "press BUY"));
		Assert.Equal(100, Profile.CoinBalance);
		Assert.Contains("OFFERWALL: offer wall shown", HostRun.Do("press OK", "press FREE COINS", "press GET"));
	}

	[Fact]
	public void BoosterSelectTakesOwnedAndBoughtBoostersLocksForcedOnesAndAllowsOnePerCombination()
	{
		StartWithCoins(1000);
		Profile.BoosterInventory.GiveBoosters("DoubleCoins", 1);
		Profile.BoosterInventory.GiveForcedUseBoosters("QuickFix", 1);
		Assert.Contains("state: BoosterSelect", Go("press Play", "press booster_quickfix"));
		Go("press booster_shortcut100", "press booster_shortcut250", "press booster_doublecoins");
		Assert.Equal(new string[] { "DoubleCoins", "QuickFix", "Shortcut250" }, Context.NextGameParameters.EnabledBoosters.OrderBy(b => b).ToArray());
		Assert.Contains("  500", Go());

		Assert.Contains("state: Game", Go("press Play"));
		Assert.Equal(500, Profile.CoinBalance);
		Assert.Equal(0, Profile.BoosterInventory.GetCount("DoubleCoins") + Profile.BoosterInventory.GetCount("QuickFix"));
	}

	// ---- Faults found in the rules the jobs rest on ----

	[Fact]
	public void AnUnclaimedDailyRewardIsStillDueAfterARestartOnTheSameDay()
	{
		HostRun.Start();
		HostRun.Do("wait 3", "quit");
		HostRun.PassTime(24);
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("state: DailyReward", HostRun.Do("wait 3", "press OK", "show", "quit"));
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("state: DailyReward", HostRun.Do("wait 3", "show"));
	}

	[Fact]
	public void ReturningPlayerCoinsStopAtTheLifetimeMaximum()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		Profile.LocalNotificationRewardsCashed = 5;
		PlayerProfileRegistry.Instance.SaveProfiles();
		HostRun.Do("quit");
		int coins = Profile.CoinBalance;
		HostRun.PassTime(80);
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		Assert.Equal(coins, Profile.CoinBalance);
		Assert.Null(EtceteraAndroid.PendingAlertButtons);
	}

	[Fact]
	public void OncePowerupsAreAllUnlockedOneCanBeUpgradedPastTheFirstLevelToTheFifth()
	{
		StartWithCoins(15000);
		foreach (Upgrades upgrade in new Upgrades[] { Upgrades.Umbrella, Upgrades.Magnet, Upgrades.WallWalking, Upgrades.Cartwheel })
		{
			Profile.UpgradeInventory.SetLevel(upgrade, 1);
		}
		Assert.Contains("YOU UNLOCKED THE BIG COIN", Go("press More", "press Shop", "press PowerupsTab", "press BIG COIN", "press UNLOCK", "wait 1"));
		Go("press OK", "press UMBRELLA", "press UPGRADE", "press UPGRADE", "press UPGRADE", "press UPGRADE");
		Assert.Equal(5, Profile.UpgradeInventory.GetLevel(Upgrades.Umbrella));
		Assert.Equal(15000 - 200 - 750 - 2000 - 4000 - 8000, Profile.CoinBalance);
	}

	[Fact]
	public void ABoosterOfTheSameCombinationAsAForcedOneGivesWayToIt()
	{
		StartWithCoins(1000);
		Profile.BoosterInventory.GiveForcedUseBoosters("Shortcut250", 1);
		Go("press Play", "press booster_shortcut100", "press Play");
		Assert.Equal(new string[] { "Shortcut250" }, Context.NextGameParameters.EnabledBoosters.ToArray());
		Assert.Equal(1000, Profile.CoinBalance);
		Assert.Equal(0, Profile.BoosterInventory.GetCount("Shortcut250"));
	}

	[Fact]
	public void BackFromBoosterSelectAfterAStuntCashedInFromTheShopGoesWhereItCameFrom()
	{
		StartWithCoins(3000);
		Profile.StuntsProgress.CompleteStunt("reach_floor_25");
		Profile.StuntsProgress.AbandonStunt("reach_floor_25");
		Context.StuntManager.Reload();
		Go("press Play", "press Shop", "press ClothesTab", "press TOP HAT", "press BUY", "press Back", "wait 1");
		Assert.Contains("state: BoosterSelect", Go("back", "back", "back", "back"));
		Assert.Contains("state: Start", Go("press Back"));
	}

	/// <summary>
	/// Reloading the stunts from the profile (as the start menu's reset does) leaves only the
	/// reloaded ones under the stunt manager, none of the old ones beside them.
	/// </summary>
	[Fact]
	public void ReloadingTheStuntsLeavesOnlyTheReloadedOnes()
	{
		StartWithCoins(0);
		StuntManager manager = Context.StuntManager;
		manager.Reload();
		HostRun.Do("wait 0.1");
		Assert.Equal(manager.ActiveStunts, manager.GetComponentsInChildren<Stunt>(true));
	}

	[Fact]
	public void LeavingTheStuntCashInEarlyDoesNotBringItsScreensBackLater()
	{
		StartWithCoins(1000);
		Go("press More", "press StuntList", "press Skip1");
		string shown = HostRun.Do("press Yes", "wait 1", "back", "wait 0.6", "back", "wait 0.6", "back", "wait 0.6", "back", "wait 0.6", "show");
		Assert.Contains("state: ActiveStunts", shown);
		Assert.Contains("state: ActiveStunts", Go("wait 5"));
	}

	[Fact]
	public void TheBuyoutScreensCoinCounterOpensTheCoinsPage()
	{
		StartWithCoins(100);
		Go("press More", "press StuntList", "press Skip1", "press BuyCoins");
		Assert.Contains("30,000 COINS", Go());
	}

	/// <summary>
	/// Back held down for a second goes back once: from the stats to the start menu, which it
	/// does not then quit.
	/// </summary>
	[Fact]
	public void BackHeldDownGoesBackOnce()
	{
		StartWithCoins(250);
		Go("press More", "press Stats");
		EngineHost.SetKey(KeyCode.Escape, true);
		HostRun.Do("wait 1");
		EngineHost.SetKey(KeyCode.Escape, false);
		Assert.Contains("state: Start", Go());
		Assert.False(EngineHost.QuitRequested);
	}

	/// <summary>
	/// A message box left by Back while its talking head is still coming in: the next message box
	/// shows the head again.
	/// </summary>
	[Fact]
	public void TheNextMessageBoxShowsTheTalkingHeadAfterOneLeftWhileItCameIn()
	{
		StartWithCoins(1000);
		Go("press More", "press Shop", "press PowerupsTab", "press UMBRELLA");
		HostRun.Do("press UNLOCK", "wait 0.1", "back", "wait 1");
		Assert.Contains("YOU UNLOCKED THE MAGNET", Go("press MAGNET", "press UNLOCK", "wait 1"));
		PopupMenuState popup = (PopupMenuState)UnityEngine.Object.FindObjectsOfType(typeof(PopupMenuState))[0];
		Assert.Equal(Vector3.one, popup.TalkingHead.Head.transform.localScale);
	}

	/// <summary>
	/// A message box opened without its parameters is left by Back, back to the screen it covered.
	/// </summary>
	[Fact]
	public void AMessageBoxOpenedWithoutParametersIsLeftByBack()
	{
		StartWithCoins(250);
		Context.MenuStateCollection.PopupState("Popup");
		Assert.Contains("state: Popup", Go("wait 1"));
		Assert.Contains("state: Start", Go("back", "wait 1"));
	}

	/// <summary>
	/// The booster screen's cost box comes in once a picked booster costs coins, and goes again
	/// when it is put back.
	/// </summary>
	[Fact]
	public void TheBoosterCostBoxComesInWhilePickedBoostersCostCoins()
	{
		StartWithCoins(1000);
		Go("press Play");
		Transform costBox = ((BoosterSelectMenuState)Context.MenuStateCollection.ActiveState).TotalCostBox.transform;
		Assert.Equal(Vector3.zero, costBox.localScale);
		Go("press booster_shortcut100");
		Assert.Equal(Vector3.one, costBox.localScale);
		Go("press booster_shortcut100");
		Assert.Equal(Vector3.zero, costBox.localScale);
	}

	/// <summary>
	/// A shirt the shop does not sell (so flagged in the clothes data before the game loads it) is
	/// not listed on the clothes page, as a hat is not.
	/// </summary>
	[Fact]
	public void AShirtTheShopDoesNotSellIsNotListed()
	{
		StartWithCoins(1000);
		HostRun.Start(HostRun.DataFolder);
		ClothesTabPage page = null;
		for (int i = 0; i < 600 && page == null; i++)
		{
			HostRun.Do("wait 0.01");
			page = (ClothesTabPage)UnityEngine.Object.FindObjectsOfType(typeof(ClothesTabPage)).FirstOrDefault();
		}
		Assert.Empty(page.InventoryList.Panels);
		page.ClothesCostData.Shirts[1].AvailableInShop = false;
		HostRun.Do("wait 3");
		string clothes = Go("press More", "press Shop", "press ClothesTab");
		Assert.Contains("WHITE SHIRT", clothes);
		Assert.DoesNotContain("RED SHIRT", clothes);
	}

	/// <summary>
	/// After a level-up the powerups page builds its rows anew; a row locked until the others are
	/// upgraded opens on its lock text.
	/// </summary>
	[Fact]
	public void APowerupRowBuiltAfterALevelUpOpensOnItsLockText()
	{
		StartWithCoins(1000);
		Profile.UpgradeInventory.SetLevel(Upgrades.Umbrella, 1);
		Go("press More", "press Shop", "back");
		Profile.PlayerLevel = 1;
		Assert.Contains("Upgrade your other power-ups first.", Go("press Shop", "press PowerupsTab", "press UMBRELLA"));
	}

	/// <summary>
	/// A round that earned no coins still ends the results' coin count-up, so the shop button's
	/// ball then shows what the player can buy.
	/// </summary>
	[Fact]
	public void AfterARoundWithoutCoinsTheResultsShowTheShopBall()
	{
		StartWithCoins(1000);
		UnityEngine.Random.seed = 1;
		Go("press Play", "press Play", "wait 3");
		Context.Player.Movement.PlaceOnFloor(Context.LevelGenerator.Floors.Where(f => f.OriginalLevel == 7).ElementAt(0));
		HostRun.Do("tilt 0");
		for (int i = 0; i < 60 && Context.IsGameRunning; i++)
		{
			HostRun.Do("wait 0.5");
		}
		Assert.Equal(0, Context.CoinsCollectedThisRound);
		Assert.Contains("state: Postgame", Go("wait 4"));
		Assert.True(((PostgameMenuState)Context.MenuStateCollection.ActiveState).MyStuffNotificationBall.GetComponent<NotificationBall>().IsVisible);
	}
}
