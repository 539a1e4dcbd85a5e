/*
 * Drives the game's host through whole rounds and checks powerups, magnets and boosters by what
 * they visibly do. StartRound writes a returning player's profile in a first host run, saves it,
 * restarts the host from that data folder with a fixed seed and plays into the round, running a
 * set-up action such as one built by Levels. Take clones a powerup pickup, drops it just above the
 * player and asserts it was taken; Power<T> then looks up the resulting power, while Top and Die
 * advance time or end the round. Every test begins with StartRound, because the other helpers read
 * the scene's first GameContext and the active profile.
 */
using System.Collections.Generic;
using System.Linq;
using EVDAFEN;
using UnityEngine;
using Xunit;

/// <summary>
/// Powerups, magnets and boosters in a round through the host's scenes ([powers] jobs): each powerup
/// taken acting as written and ending, stronger at a higher upgrade level; a second power of one
/// type replacing the first; each booster of the data acting; the stunts that watch powers and
/// boosters completing; a pickup placed again after its blink hid it shown again. Then the rules
/// the powers rest on. A pickup is put in the player's reach where it would otherwise have to be
/// climbed to; the level is laid out from a fixed seed.
/// </summary>
public class PowersTests
{
	/// <summary>
	/// Read anew on each use rather than cached, so it follows whichever profile is active after a
	/// host restart.
	/// </summary>
	private static PlayerProfile Profile
	{
		get { return PlayerProfileRegistry.Instance.ActiveProfile; }
	}

	private static GameContext Context
	{
		// Takes the first GameContext in the scene; with none loaded the empty array's index 0
		// throws, so this is only usable once a scene is running.
		get { return (GameContext)Object.FindObjectsOfType(typeof(GameContext))[0]; }
	}

	private static Player Player
	{
		get { return Context.Player; }
	}

	/// <summary>
	/// A returning player, set up by pSetUp (upgrade levels, stunts), with one each of the boosters
	/// pBoosters, which it selects in the booster select; in a round just after the countdown.
	/// Returns what was shown as the countdown ended.
	/// </summary>
	private static string StartRound(System.Action pSetUp, params string[] pBoosters)
	{
		// The first run only prepares and saves a profile; the restart at the data folder below
		// then begins play from that saved profile.
		HostRun.Start();
		HostRun.Do("wait 3");
		// One session started makes the player a returning one; pSetUp runs after it, so it can
		// still change the stats or stunts.
		Profile.Stats.SessionsStarted = 1;
		pSetUp();
		foreach (string booster in pBoosters)
		{
			Profile.BoosterInventory.GiveBoosters(booster, 1);
		}
		PlayerProfileRegistry.Instance.SaveProfiles();
		HostRun.Start(HostRun.DataFolder);
		// Seeded after the restart and before Play, so the layout generated for the round follows
		// from seed 3.
		UnityEngine.Random.seed = 3;
		HostRun.Do("wait 3", "press Play", "wait 1");
		foreach (string booster in pBoosters)
		{
			// The button name is "booster_" plus the lowercased id, so "Shortcut100" becomes
			// "press booster_shortcut100".
			HostRun.Do("press booster_" + booster.ToLowerInvariant());
		}
		// This Play starts the round; its output is kept in case the countdown has already ended
		// and the loop below never runs.
		string shown = HostRun.Do("press Play");
		// Polls every 0.05 s while jumping is frozen, at most 80 times (4 seconds); the last show
		// is returned, so it holds the text that ended the countdown, such as "GO!".
		for (int i = 0; i < 80 && Player.Movement.IsJumpFrozen; i++)
		{
			shown = HostRun.Do("wait 0.05", "show");
		}
		return shown;
	}

	/// <summary>
	/// Sets the upgrade levels pLevels: upgrade, level, upgrade, level...
	/// </summary>
	private static System.Action Levels(params object[] pLevels)
	{
		// Returned as an action so StartRound can run it inside the first host run, after the
		// session count is set; Levels() with no arguments changes nothing.
		return () =>
		{
			for (int i = 0; i < pLevels.Length; i += 2)
			{
				// Reads the arguments in pairs: Levels(Upgrades.Umbrella, 1, Upgrades.Magnet, 5)
				// sets two levels; an odd count indexes past the end and throws.
				Profile.UpgradeInventory.SetLevel((Upgrades)pLevels[i], (int)pLevels[i + 1]);
			}
		};
	}

	/// <summary>
	/// Puts the scene's pickup of pType in the player's reach; the player takes it.
	/// </summary>
	private static void Take(Upgrades pType)
	{
		GameContext context = Context;
		// Clones the generator's own pickup prefab of that type; First throws if the generator has
		// none.
		Pickup pickup = (Pickup)Object.Instantiate(context.PickupGenerator.PowerupPickups.First(pPickup => pPickup.Type == pType));
		// 0.6 above the player, the same offset the magnet test later uses as the centre of reach.
		pickup.ResetAndPlace(context, context.Player.Movement.Position + new Vector2(0f, 0.6f), context.PickupGenerator.transform);
		// Registered so the generator manages the clone like the pickups it spawns itself.
		context.PickupGenerator.RegisterPickup(pickup);
		// About one frame at 60 a second must be enough for the player to touch it, otherwise the
		// assert fails the test.
		HostRun.Do("wait 0.02");
		Assert.True(pickup.HasBeenTaken);
	}

	private static T Power<T>() where T : Power
	{
		// SingleOrDefault gives null when no power of T is on and throws when two are, so every
		// lookup also checks that at most one power of a type runs.
		return Player.ActivePowers.OfType<T>().SingleOrDefault();
	}

	private static float Sqrt(float pValue)
	{
		return (float)System.Math.Sqrt(pValue);
	}

	private static void Die()
	{
		// Five units under the death line, which the next frames treat as a death.
		Player.Movement.Position = new Vector2(0f, Context.RisingDeathLine.DeathLineHeight - 5f);
		HostRun.Do("wait 0.1");
	}

	/// <summary>
	/// Runs pSeconds at most until pUntil holds, and returns the player's highest point meanwhile.
	/// </summary>
	private static float Top(float pSeconds, System.Func<bool> pUntil)
	{
		float top = Player.Movement.Position.y;
		// Counts frames of 1/60 s and checks pUntil before each, so pSeconds 2 allows up to 120
		// waits and stops early once the condition holds.
		for (float t = 0f; t < pSeconds && !pUntil(); t += 1f / 60f)
		{
			HostRun.Do("wait 0.0166");
			top = Mathf.Max(top, Player.Movement.Position.y);
		}
		return top;
	}

	[Fact]
	public void TheUmbrellaFloatsThePlayerUpItsLevelsHeightAtItsSpeedWithAMagnetHigherUpThenEnds()
	{
		StartRound(Levels(Upgrades.Umbrella, 1));
		GameContext context = Context;
		PlayerMovement movement = Player.Movement;
		List<string> events = new List<string>();
		// Recorded in order, so the assert below proves exactly one switch-on and one switch-off.
		context.PowerSwitchedOn += pPower => events.Add("on " + pPower.GetType());
		context.PowerSwitchedOff += pPower => events.Add("off " + pPower.GetType());

		float start = movement.Position.y;
		Take(Upgrades.Umbrella);
		Assert.NotNull(Power<UmbrellaPower>());
		float from = movement.Position.y;
		HostRun.Do("wait 0.3");
		// Rise per second over the 0.3 s window: level 1 must climb 44 to 45.5 units a second.
		Assert.InRange((movement.Position.y - from) / 0.3f, 44f, 45.5f);
		float top = Top(2f, () => Power<UmbrellaPower>() == null);
		// The upper bound works out to 35 + 6.25 + 1 = 42.25 units above where the pickup was
		// taken.
		Assert.InRange(top - start, 35f, 35f + 25f * 25f / 100f + 1f);
		Assert.Equal(new[] { "on UmbrellaPower", "off UmbrellaPower" }, events);

		// Raised mid-round; the next pickup taken reads the new level.
		Profile.UpgradeInventory.SetLevel(Upgrades.Umbrella, 5);
		HostRun.Do("wait 1");
		start = movement.Position.y;
		Take(Upgrades.Umbrella);
		// At level 5 the umbrella also brings a coin magnet.
		CoinMagnet magnet = Power<CoinMagnet>();
		Assert.NotNull(magnet);
		from = movement.Position.y;
		HostRun.Do("wait 0.3");
		Assert.InRange((movement.Position.y - from) / 0.3f, 64f, 65.5f);
		top = Top(2f, () => Power<UmbrellaPower>() == null);
		Assert.InRange(top - start, 75f, 75f + 7.5f);
		HostRun.Do("wait 0.02");
		Assert.Empty(Player.ActivePowers);
		// Compared with == rather than Assert.Null: Unity's overloaded equality reports a
		// destroyed object as null, while its C# reference still is not.
		Assert.True(magnet == null);
	}

	[Fact]
	public void TheCartwheelBoostsItsLevelsNumberOfJumpsByItsFloorsThenEndsOrEndsWithTheRound()
	{
		StartRound(Levels(Upgrades.Cartwheel, 1));
		PlayerMovement movement = Player.Movement;
		// The height of floor level 1 serves as the size of one floor in the speed bounds below.
		float floor = Context.TowerLayout.GetHeightAtFloorLevel(1, true);
		List<float> takeOffs = new List<float>();
		// Stores the vertical speed at the moment of each jump.
		System.Action takeOff = () => takeOffs.Add(movement.Velocity.y);
		Take(Upgrades.Cartwheel);
		movement.Jumped += takeOff;
		Top(12f, () => takeOffs.Count == 4);

		// Each boosted jump rises 3 floors more than a jump of that run would (at most 44 a second).
		Assert.All(takeOffs.Take(3), pSpeed => Assert.InRange(pSpeed, Sqrt(25f * 25f + 100f * 3f * floor) - 0.01f, Sqrt(44f * 44f + 100f * 3f * floor)));
		// The fourth jump is back in the plain 25 to 44 range, so level 1 boosts exactly three
		// jumps.
		Assert.InRange(takeOffs[3], 25f, 44f);
		Assert.Null(Power<ExtraJumpingPower>());

		Profile.UpgradeInventory.SetLevel(Upgrades.Cartwheel, 5);
		// The handler is off while the second cartwheel is taken and the list is cleared after, so
		// only jumps made under the level 5 power are checked.
		movement.Jumped -= takeOff;
		Take(Upgrades.Cartwheel);
		movement.Jumped += takeOff;
		takeOffs.Clear();
		Top(3f, () => takeOffs.Count == 1);
		Assert.InRange(takeOffs[0], Sqrt(25f * 25f + 100f * 5f * floor) - 0.01f, Sqrt(44f * 44f + 100f * 5f * floor));
		CoinMagnet magnet = Power<CoinMagnet>();
		Assert.NotNull(magnet);
		// Ending the round must end every power and destroy the magnet that came with it.
		Die();
		Assert.True(Context.IsGameOver);
		Assert.Empty(Player.ActivePowers);
		Assert.True(magnet == null);
	}

	[Fact]
	public void TheMagnetPullsTheCoinsInItsLevelsReachForItsDurationAndAtTheTopLevelDoublesThemThenEnds()
	{
		StartRound(Levels(Upgrades.Magnet, 1));
		GameContext context = Context;
		PickupCollector collector = Player.PickupCollector;
		int collected = 0;
		// Sums coin values, so a doubled coin adds 2.
		collector.CollectedCoin += pValue => collected += pValue;
		Take(Upgrades.Magnet);
		PowerupCoinMagnet magnet = Power<PowerupCoinMagnet>();
		Vector2 centre = Player.Movement.Position + new Vector2(0f, 0.6f);
		// Near at 3.5 and far at 5.5 from the centre: level 1's reach has to lie between them.
		CoinPickup near = context.PickupGenerator.GenerateCoinWithValue(centre + new Vector2(3.5f, 0f), 1);
		CoinPickup far = context.PickupGenerator.GenerateCoinWithValue(centre + new Vector2(5.5f, 0f), 1);
		HostRun.Do("wait 1");
		Assert.True(near.HasBeenTaken);
		Assert.False(far.HasBeenTaken || far.IsAttracting);
		Assert.Equal(1, collected);

		// Still on at about 9.5 s and gone by 10.1 s, which pins the level 1 magnet's duration
		// between those times.
		HostRun.Do("wait 8.5");
		Assert.NotNull(Power<PowerupCoinMagnet>());
		HostRun.Do("wait 0.6");
		Assert.Null(Power<PowerupCoinMagnet>());
		Assert.True(magnet == null);
		// Only the near coin was collected under that magnet.
		Assert.Equal(1, Profile.Stats.MostCoinsUsingMagnet);

		Profile.UpgradeInventory.SetLevel(Upgrades.Magnet, 5);
		Take(Upgrades.Magnet);
		Assert.Equal(2, collector.CoinValueMultiplier);
		Assert.Equal(200f, Power<PowerupCoinMagnet>().AttractAcceleration);
		centre = Player.Movement.Position + new Vector2(0f, 0.6f);
		CoinPickup farther = context.PickupGenerator.GenerateCoinWithValue(centre + new Vector2(-7.5f, 0f), 1);
		HostRun.Do("wait 1");
		// The far coin left from level 1 and the new one 7.5 to the left are both pulled in at
		// level 5.
		Assert.True(far.HasBeenTaken && farther.HasBeenTaken);
		// One coin at value 1 earlier plus two at value 2 now: 1 + 2 * 2 = 5.
		Assert.Equal(1 + 2 * 2, collected);
		// 1 + 17.5 = 18.5 s after the take, all powers are over and coins count singly again.
		HostRun.Do("wait 17.5");
		Assert.Empty(Player.ActivePowers);
		Assert.Equal(1, collector.CoinValueMultiplier);
	}

	[Fact]
	public void WallWalkingClimbsAWallHopsToTheOtherWithItsCoinRowsMagnetAndDoubleCoinsAtTheTopLevelThenEnds()
	{
		StartRound(Levels(Upgrades.WallWalking, 1));
		GameContext context = Context;
		PlayerMovement movement = Player.Movement;
		Take(Upgrades.WallWalking);
		// While wall walking, the normal movement and the player's control are switched off.
		Assert.False(movement.enabled || Player.Controller.enabled);
		HostRun.Do("wait 1");
		// At 9.4 from the middle on either side, checked to two decimals.
		Assert.Equal(9.4f, Mathf.Abs(movement.Position.x), 2);
		float from = movement.Position.y;
		HostRun.Do("wait 1");
		// Climbs 10 units in the second measured, to one decimal.
		Assert.Equal(10f, movement.Position.y - from, 1);
		Top(3.5f, () => Power<WallWalkingPower>() == null);
		Assert.Null(Power<WallWalkingPower>());
		Assert.True(movement.enabled && Player.Controller.enabled);
		// The sprite's rotation must be back to none once the wall walk ends.
		Assert.Equal(Vector3.zero, Player.Sprite.transform.localEulerAngles);

		Profile.UpgradeInventory.SetLevel(Upgrades.WallWalking, 5);
		// Coins counted before the level 5 walk, so the gain can be compared with the stat at the
		// end.
		int coins = context.CoinsCollectedThisRound;
		HostRun.Do("wait 0.5");
		Take(Upgrades.WallWalking);
		Assert.NotNull(Power<CoinMagnet>());
		Assert.Equal(2, Player.PickupCollector.CoinValueMultiplier);
		HostRun.Do("wait 0.1");
		float y = movement.Position.y;
		// A row of untaken coins worth 2 must appear 29 to 32 units above the player.
		Assert.Contains(context.PickupGenerator.CoinPickups, pCoin => !pCoin.HasBeenTaken && pCoin.Definition.Value == 2 && pCoin.Position.y > y + 29f && pCoin.Position.y < y + 32f);

		// side is the sign of x, the wall the player is on; tilting -side for a second hops it to
		// the other wall.
		float side = Mathf.Sign(movement.Position.x);
		HostRun.Do("tilt " + (-side), "wait 1", "tilt 0");
		Assert.Equal(-side * 9.4f, movement.Position.x, 2);
		Top(9f, () => Power<WallWalkingPower>() == null);
		Assert.Null(Power<WallWalkingPower>());
		Assert.Empty(Player.ActivePowers);
		Assert.Equal(1, Player.PickupCollector.CoinValueMultiplier);
		// At least 8 coins gained, and the best-wallwalk stat equals that gain exactly.
		Assert.True(context.CoinsCollectedThisRound - coins >= 8);
		Assert.Equal(context.CoinsCollectedThisRound - coins, Profile.Stats.MostCoinsUsingWallwalk);
	}

	[Fact]
	public void TheBigCoinGivesItsLevelsCoins()
	{
		StartRound(Levels(Upgrades.BigCoin, 1));
		Take(Upgrades.BigCoin);
		// Level 1 gives 50 coins.
		Assert.Equal(50, Context.CoinsCollectedThisRound);
		Profile.UpgradeInventory.SetLevel(Upgrades.BigCoin, 4);
		Take(Upgrades.BigCoin);
		// Level 4 adds 200, bringing the round's total to 250.
		Assert.Equal(250, Context.CoinsCollectedThisRound);
		// The big coin pays out at once and leaves no power running.
		Assert.Empty(Player.ActivePowers);
	}

	[Fact]
	public void ASecondPowerOfOneTypeReplacesTheFirstAndLeavesTheOtherTypes()
	{
		StartRound(Levels(Upgrades.Umbrella, 1, Upgrades.Cartwheel, 1, Upgrades.WallWalking, 1, Upgrades.Magnet, 1));
		Take(Upgrades.Magnet);
		PowerupCoinMagnet magnet = Power<PowerupCoinMagnet>();
		Take(Upgrades.Umbrella);
		Take(Upgrades.WallWalking);
		// Wall walking ends the umbrella, and the cartwheel then ends wall walking, restoring
		// movement, control and sprite rotation.
		Assert.Null(Power<UmbrellaPower>());
		Assert.False(Player.Movement.enabled);
		Take(Upgrades.Cartwheel);
		Assert.Null(Power<WallWalkingPower>());
		Assert.True(Player.Movement.enabled && Player.Controller.enabled);
		Assert.Equal(Vector3.zero, Player.Sprite.transform.localEulerAngles);
		// The magnet taken first is still the same instance through the three movement powers.
		Assert.Same(magnet, Power<PowerupCoinMagnet>());

		Take(Upgrades.Magnet);
		Assert.NotSame(magnet, Power<PowerupCoinMagnet>());
		// Exactly the cartwheel's jumping power and the new magnet remain, in that order.
		Assert.Equal(new[] { typeof(ExtraJumpingPower), typeof(PowerupCoinMagnet) }, Player.ActivePowers.Select(pPower => pPower.GetType()).ToArray());
		HostRun.Do("wait 0.02");
		// The replaced magnet is destroyed after a frame, seen through Unity's null comparison.
		Assert.True(magnet == null);
	}

	/// <summary>
	/// The tray's icon of the booster pId, and whether it still shows (not shrunk away).
	/// </summary>
	private static bool IconShows(string pId)
	{
		IngameBoosterTray tray = Context.IngameBoosterTray;
		// Single throws unless exactly one icon in the tray shows the sprite named after the
		// booster.
		tk2dSprite icon = tray.GetComponentsInChildren<tk2dSprite>().Single(pIcon => pIcon.spriteId == pIcon.collection.GetSpriteIdByName("booster_" + pId.ToLowerInvariant()));
		// A scale of zero is how an icon counts as shrunk away.
		return icon.transform.localScale != Vector3.zero;
	}

	/// <summary>
	/// Flies the rocket up, steering to the next column of coins above, until the shortcut ends.
	/// </summary>
	private static void RideTheRocket()
	{
		// At most 900 frames, about 15 seconds, while the shortcut power lasts.
		for (int frame = 0; frame < 900 && Power<ShortcutPower>() != null; frame++)
		{
			Vector2 position = Player.Movement.Position;
			// Picks the lowest takeable coin more than 1 above the player.
			CoinPickup next = Context.PickupGenerator.CoinPickups.Where(pCoin => pCoin.CanBeTaken && pCoin.Position.y > position.y + 1f).OrderBy(pCoin => pCoin.Position.y).FirstOrDefault();
			// Stays level within 0.3 of the coin's x or with no coin left; otherwise tilts toward
			// it, so a coin at x 2 with the player at 0.5 gives tilt 1.
			float tilt = next == null || Mathf.Abs(next.Position.x - position.x) < 0.3f ? 0f : Mathf.Sign(next.Position.x - position.x);
			HostRun.Do("tilt " + tilt, "wait 0.0166");
		}
	}

	[Fact]
	public void EachBoosterActsInTheRoundTheRocketClimbsThroughCoinColumnsAndTheKickbackSavesOnce()
	{
		HashSet<int> floorsWithCoins = new HashSet<int>();
		string countdown = StartRound(Levels(Upgrades.Umbrella, 1), "Shortcut100", "DoubleCoins", "QuickFix", "Kickback", "Coinucopia", "PowerShower");
		GameContext context = Context;
		Assert.Contains("GO!", countdown);
		Assert.NotNull(Power<ShortcutPower>());
		Assert.Equal(2, Player.PickupCollector.CoinValueMultiplier);
		Assert.Equal(0.5f, context.RisingDeathLine.SpeedFactor);
		Assert.Equal(3f, context.PickupGenerator.CoinFormationSpawnFrequency);
		Assert.Equal(3f, context.PickupGenerator.PowerupSpawnFrequency);
		PlayerStats stats = Profile.Stats;
		// Each of the six boosters is counted as used once.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { stats.BoosterUsesRocket, stats.BoosterUsesDoubleCoins, stats.BoosterUsesQuickFix, stats.BoosterUsesKickback, stats.BoosterUsesCoinucopia, stats.BoosterUsesPowerShower });

		// Registered after the countdown, so only floors created during the rocket ride are
		// checked; keyed by level, so each floor counts once.
		context.LevelGenerator.FloorCreated += pFloor =>
		{
			if (context.PickupGenerator.CoinPickups.Any(pCoin => pCoin.CanBeTaken && pCoin.Position.y > pFloor.Height + 1f && pCoin.Position.y < pFloor.Height + 3.5f))
			{
				floorsWithCoins.Add(pFloor.OriginalLevel);
			}
		};
		List<int> coins = new List<int>();
		Player.PickupCollector.CollectedCoin += coins.Add;
		RideTheRocket();
		// The rocket must carry the player at least 100 floors above the start floor.
		Assert.True(Player.Movement.Position.y >= context.TowerLayout.GetHeightAtFloorLevel(context.TowerLayout.StartFloor + 100));
		Assert.True(coins.Count >= 20);
		// Every coin value is even, since coins are doubled for the whole ride.
		Assert.All(coins, pValue => Assert.Equal(0, pValue % 2));
		Assert.True(floorsWithCoins.Count >= 30, floorsWithCoins.Count + " floors with coins");
		HostRun.Do("wait 0.5");
		// The rocket's icon shrinks once it ends, while the round-long boosters stay shown.
		Assert.False(IconShows("Shortcut100"));
		Assert.True(IconShows("DoubleCoins") && IconShows("Kickback"));

		// The first powerup (the umbrella, just unlocked) comes a third of its time after the first
		// jump above floor 10: within 11 / 3 seconds.
		Top(4f, () => context.PickupGenerator.Pickups.Any(pPickup => pPickup is UmbrellaPickup));
		Assert.Contains(context.PickupGenerator.Pickups, pPickup => pPickup is UmbrellaPickup);
		Assert.True(context.IsGameRunning && IconShows("Kickback"));

		// The first death is caught: the round goes on with the player back above the line and the
		// Kickback icon then shrinks.
		Die();
		Assert.True(context.IsGameRunning);
		Assert.True(Player.Movement.Position.y > context.RisingDeathLine.DeathLineHeight);
		HostRun.Do("wait 0.5");
		Assert.False(IconShows("Kickback"));
		// With the Kickback spent, the second death ends the round.
		Die();
		Assert.True(context.IsGameOver);

		// A new round with the larger shortcut counts down with "LAUNCH!" and climbs 250 floors.
		Assert.Contains("LAUNCH!", StartRound(Levels(), "Shortcut250"));
		RideTheRocket();
		Assert.True(Player.Movement.Position.y >= Context.TowerLayout.GetHeightAtFloorLevel(Context.TowerLayout.StartFloor + 250));
		Assert.Equal(1, Profile.Stats.BoosterUsesRocket);
	}

	[Fact]
	public void TheStuntsThatWatchPowersAndBoostersCompleteInTheRoundShowTheirNoticeAndAreCashedIn()
	{
		string[] stunts = { "play_with_doublecoins", "umbrella_twice", "magnet_coins_20", "two_powerups_10s", "cartwheel_level_3" };
		StartRound(() =>
		{
			// The upgrade action is called at once here, inside the set-up.
			Levels(Upgrades.Umbrella, 1, Upgrades.Magnet, 1, Upgrades.Cartwheel, 3)();
			StuntsProgress progress = Profile.StuntsProgress;
			progress.BeginStunt("look_at_credits");
			progress.CompleteStunt("look_at_credits");
			// Abandoning every active stunt leaves only the five listed ones running.
			foreach (string id in progress.ActiveStuntIds.ToArray())
			{
				progress.AbandonStunt(id);
			}
			foreach (string id in stunts)
			{
				progress.BeginStunt(id);
			}
		}, "DoubleCoins");
		GameContext context = Context;
		List<string> completed = new List<string>();
		context.StuntManager.StuntCompleted += pStunt => completed.Add(pStunt.Id);
		// Playing with the DoubleCoins booster completes the first stunt as the round starts.
		Assert.Equal(stunts.Take(1), context.StuntManager.CompletedStunts.Select(pStunt => pStunt.Id));

		string shown = string.Empty;
		Take(Upgrades.Umbrella);
		Take(Upgrades.Umbrella);
		Take(Upgrades.Cartwheel);
		Take(Upgrades.Magnet);
		Vector2 centre = Player.Movement.Position + new Vector2(0f, 0.6f);
		for (int i = 0; i < 10; i++)
		{
			// Ten coins on a circle of radius 2.5 around the centre, 0.6 radians apart.
			context.PickupGenerator.GenerateCoinWithValue(centre + new Vector2(Mathf.Cos(i * 0.6f), Mathf.Sin(i * 0.6f)) * 2.5f, 1);
		}
		// Forty steps of 0.25 s give ten seconds, with each step's screen text appended.
		for (int i = 0; i < 40; i++)
		{
			shown += HostRun.Do("wait 0.25", "show");
		}
		Assert.Equal(new[] { "umbrella_twice", "two_powerups_10s", "cartwheel_level_3", "magnet_coins_20" }, completed);
		foreach (string name in new[] { "TWO UMBRELLAS", "QUICK HANDS", "CARTWHEEL PRO", "MAGNETIC" })
		{
			// Each notice must appear as its own line, indented by two spaces.
			Assert.Contains("  " + name + "\n", shown);
		}

		Die();
		Assert.Contains("state: StuntCashin", HostRun.Do("wait 1", "show"));
		// After death, all five stunts are completed, compared regardless of order.
		Assert.Equal(stunts.OrderBy(pId => pId), context.StuntManager.CompletedStunts.Select(pStunt => pStunt.Id).OrderBy(pId => pId));
	}

	/// <summary>
	/// A pickup placed again while its blink before vanishing has hidden it is shown again.
	/// </summary>
	[Fact]
	public void APickupPlacedAgainWhileBlinkedOutIsShown()
	{
		StartRound(Levels(Upgrades.BigCoin, 1));
		GameContext context = Context;
		Pickup pickup = (Pickup)Object.Instantiate(context.PickupGenerator.PowerupPickups.First(pPickup => pPickup.Type == Upgrades.BigCoin));
		// 100 above the player keeps it out of reach, so it stays untaken until its blink.
		pickup.ResetAndPlace(context, Player.Movement.Position + new Vector2(0f, 100f), context.PickupGenerator.transform);
		context.PickupGenerator.RegisterPickup(pickup);
		HostRun.Do("wait 7.5");
		// Up to ten more frames for the blink to hide it.
		for (int i = 0; i < 10 && pickup.renderer.enabled; i++)
		{
			HostRun.Do("wait 0.0166");
		}
		Assert.False(pickup.renderer.enabled);

		// Placed again at the same spot while hidden; a second later it must be visible and still
		// untaken.
		pickup.ResetAndPlace(context, pickup.Position, context.PickupGenerator.transform);
		HostRun.Do("wait 1");
		Assert.False(pickup.HasBeenTaken);
		Assert.True(pickup.renderer.enabled);
	}

	// ---- The rules the powers rest on ----

	/// <summary>
	/// A power switched off twice ends once: its factor of the coin value goes once (the double coins
	/// booster's stays), PowerSwitchedOff comes once, and the power tied to it ends with it and is
	/// destroyed. A cartwheel taken again while on starts its jumps over and boosts each jump once.
	/// </summary>
	[Fact]
	public void APowerEndsOnceWithWhatIsTiedToItAndAPowerTakenAgainWhileOnStartsOver()
	{
		StartRound(Levels(Upgrades.Cartwheel, 1), "DoubleCoins");
		GameContext context = Context;
		PickupCollector collector = Player.PickupCollector;
		WallWalkingPickup wallWalking = context.PickupGenerator.PowerupPickups.OfType<WallWalkingPickup>().Single();
		int switchedOff = 0;
		context.PowerSwitchedOff += pPower => switchedOff++;

		// The coin value effect that wall walking uses, switched on by hand.
		CoinMultiplierPower multiplier = (CoinMultiplierPower)Object.Instantiate(wallWalking.CoinValueEffectPrefab);
		multiplier.SwitchOn(Player);
		CoinMagnet magnet = CoinMagnet.Activate(Player, wallWalking.CoinMagnetEffectPrefab);
		// Tying the magnet to the multiplier means it ends whenever the multiplier does.
		magnet.TieToLifetime(multiplier);
		// The booster's 2 times the effect's 2 gives 4.
		Assert.Equal(4, collector.CoinValueMultiplier);
		multiplier.SwitchOff();
		multiplier.SwitchOff();
		HostRun.Do("wait 0.02");
		// Only the effect's factor is gone; the booster's 2 remains.
		Assert.Equal(2, collector.CoinValueMultiplier);
		// The count is 2, the multiplier and the magnet tied to it; the repeated SwitchOff adds
		// nothing.
		Assert.Equal(2, switchedOff);
		Assert.Empty(Player.ActivePowers);
		Assert.True(magnet == null);

		PlayerMovement movement = Player.Movement;
		float floor = context.TowerLayout.GetHeightAtFloorLevel(1, true);
		List<float> takeOffs = new List<float>();
		Take(Upgrades.Cartwheel);
		System.Action takeOff = () => takeOffs.Add(movement.Velocity.y);
		movement.Jumped += takeOff;
		Top(3f, () => takeOffs.Count == 1);
		movement.Jumped -= takeOff;
		Assert.NotNull(Power<ExtraJumpingPower>());
		takeOffs.Clear();
		// Taken again after one boosted jump; the next three jumps must all be boosted, so the
		// count restarted rather than leaving the two that remained.
		Take(Upgrades.Cartwheel);
		movement.Jumped += takeOff;
		Top(12f, () => takeOffs.Count == 4);
		Assert.All(takeOffs.Take(3), pSpeed => Assert.InRange(pSpeed, Sqrt(25f * 25f + 100f * 3f * floor) - 0.01f, Sqrt(44f * 44f + 100f * 3f * floor)));
		Assert.InRange(takeOffs[3], 25f, 44f);
	}

	/// <summary>
	/// A paused round holds the powers where they are, their time too; a rescue booster is for its
	/// own round only.
	/// </summary>
	[Fact]
	public void APausedRoundHoldsThePowersAndAKickbackIsForItsRoundOnly()
	{
		StartRound(Levels(Upgrades.Umbrella, 1, Upgrades.Magnet, 1), "Kickback");
		Take(Upgrades.Magnet);
		Take(Upgrades.Umbrella);
		// Paused 0.2 s after the two powers are taken.
		Assert.Contains("state: Pause", HostRun.Do("wait 0.2", "press Pause", "wait 0.5", "show"));
		Vector2 position = Player.Movement.Position;
		// Twelve seconds paused is longer than the level 1 magnet's life of about ten, so the
		// magnet still running after Resume shows its time was held.
		HostRun.Do("wait 12");
		Assert.Equal(position, Player.Movement.Position);
		Assert.Equal(2, Player.ActivePowers.Count());
		HostRun.Do("press Resume", "wait 0.5");
		// Still rising more than 5 units within half a second of resuming, so the umbrella carries
		// on.
		Assert.True(Player.Movement.Position.y > position.y + 5f);
		Assert.NotNull(Power<PowerupCoinMagnet>());

		Assert.Contains("state: Start", HostRun.Do("press Pause", "wait 0.5", "press Quit", "wait 1", "show"));
		Assert.Empty(Player.ActivePowers);
		// A new round with no booster picked in the select; one death now ends it, so the Kickback
		// did not carry over.
		HostRun.Do("press Play", "wait 1", "press Play", "wait 3");
		Assert.True(Context.IsGameRunning);
		Die();
		Assert.True(Context.IsGameOver);
	}
}
