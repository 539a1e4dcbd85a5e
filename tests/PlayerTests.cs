/*
 * Plays rounds through the host's scenes by typing HostRun commands (press, wait, tilt, touch,
 * show) and reading the running GameContext, then sets positions and speeds directly to check
 * floors, jumps, death and pickups. NewReturningPlayer saves a profile into a data folder, and
 * PlayUntilFloor starts the program again on that folder for up to six seeded rounds, steering
 * with Steer until a target floor is reached. Handlers for a round's objects are attached in the
 * round-start callback, because each restart brings new objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EVDAFEN;
using UnityEngine;
using Xunit;

/// <summary>
/// A round from the player's side through the host's scenes ([round] jobs 1 and 2), then the rules
/// of moving, landing and collecting they rest on.
/// </summary>
public class PlayerTests
{
	private static PlayerProfile Profile
	{
		get { return PlayerProfileRegistry.Instance.ActiveProfile; }
	}

	private static GameContext Context
	{
		// Uses the first GameContext found; each started program is expected to hold one.
		get { return (GameContext)Object.FindObjectsOfType(typeof(GameContext))[0]; }
	}

	/// <summary>
	/// A returning player on a device of its own (touch control or tilt saved in its profile).
	/// </summary>
	private static string NewReturningPlayer(bool pUseTouch)
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		// Marks one session as already started and saves it, so later starts on the same folder
		// load this profile and its control setting.
		Profile.Stats.SessionsStarted = 1;
		Profile.UseTouchControl = pUseTouch;
		PlayerProfileRegistry.Instance.SaveProfiles();
		return HostRun.DataFolder;
	}

	/// <summary>
	/// Plays rounds from the start menu (booster select, countdown) steering by typed tilt or touch
	/// until one reaches the floor; a fall below the death line ends a round and the next starts
	/// the program again. Each round's level is laid out from its own fixed seed; it may take a few.
	/// </summary>
	private static bool PlayUntilFloor(string pDataFolder, bool pTouch, int pFloor, System.Action<GameContext> pOnRoundStart = null)
	{
		// Six rounds at most; the method returns true as soon as one of them reaches the floor.
		for (int round = 0; round < 6; round++)
		{
			HostRun.Start(pDataFolder);
			// The seed is set right after the start and before the 3-second wait, so each round
			// uses a fixed seed from 1 to 6.
			UnityEngine.Random.seed = round + 1;
			HostRun.Do("wait 3");
			GameContext context = Context;
			// The first PLAY opens booster select and the second starts the countdown showing
			// READY?; jumping stays frozen until 1.5 more seconds have passed.
			Assert.Contains("state: BoosterSelect", HostRun.Do("press PLAY", "wait 1", "show"));
			Assert.Contains("READY?", HostRun.Do("press PLAY", "wait 1.2", "show"));
			Assert.True(context.Player.Movement.IsJumpFrozen);
			HostRun.Do("wait 1.5");
			Assert.False(context.Player.Movement.IsJumpFrozen || context.Player.Controller.IsControlFrozen);
			if (pOnRoundStart != null)
			{
				// Runs once per round after the countdown, so callers can attach handlers to this
				// round's new objects.
				pOnRoundStart(context);
			}

			// Starts at the tower's start floor and then follows the OriginalLevel of each floor
			// landed on, which Steer uses.
			int lastLanded = context.TowerLayout.StartFloor;
			context.Player.Movement.LandedOnFloor += pFloorLanded => lastLanded = pFloorLanded.OriginalLevel;
			// Steers in 0.1-second steps for at most 60 seconds, stopping early if the round ends
			// or the floor is reached.
			for (float time = 0f; time < 60f && context.IsGameRunning && context.HighestFloorLevelThisRound < pFloor; time += 0.1f)
			{
				float steer = Steer(context, lastLanded);
				// Touch knows only left, right or none, so a steer value beyond ±0.2 picks a side.
				// Tilt passes the number in invariant culture so it is typed with a decimal point.
				string command = pTouch ? "touch " + (steer < -0.2f ? "left" : steer > 0.2f ? "right" : "none") : "tilt " + steer.ToString(CultureInfo.InvariantCulture);
				HostRun.Do(command, "wait 0.1");
			}
			if (context.HighestFloorLevelThisRound >= pFloor)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Full tilt, for the highest jumps: on toward the highest floor the jump can still reach while
	/// the player would land on it, else toward its middle; when it is no higher than the last
	/// landing, on and off the walls to jump higher.
	/// </summary>
	private static float Steer(GameContext pContext, int pLastLanded)
	{
		PlayerMovement movement = pContext.Player.Movement;
		Vector2 position = movement.Position;
		Vector2 velocity = movement.Velocity;
		float rise = Mathf.Max(0f, velocity.y);
		// The highest point of the jump is y plus v²/2g; rising at 10 with gravity 20 adds 2.5.
		float reach = position.y + rise * rise / (2f * movement.Gravity);
		// Picks the last floor in the list that has width, is in play and lies at least 0.2 below
		// that highest point.
		Floor target = pContext.LevelGenerator.Floors.LastOrDefault(pFloor => pFloor.Width > 0f && pFloor.IsInPlay && pFloor.Height <= reach - 0.2f);
		float onwards = velocity.x < 0f ? -1f : 1f;
		// With no reachable floor, or while rising toward one no higher than the last landing, the
		// player keeps full speed in its current direction.
		if (target == null || (velocity.y > 0f && target.OriginalLevel <= pLastLanded))
		{
			return onwards;
		}
		float fall = Mathf.Max(0f, position.y - target.Height);
		// The time to drop the remaining height is (vy + √(vy² + 2g·fall)) / g, and multiplying by
		// vx gives the landing x. For example, vy 0, fall 5 and g 10 give 1 second.
		float landingX = position.x + velocity.x * (velocity.y + (float)System.Math.Sqrt(velocity.y * velocity.y + 2f * movement.Gravity * fall)) / movement.Gravity;
		// If the landing point has at least 0.5 to spare on both sides, keep going; otherwise
		// steer toward the floor's middle.
		if (landingX > target.Left + 0.5f && landingX < target.Right - 0.5f)
		{
			return onwards;
		}
		return (target.Left + target.Right) * 0.5f < position.x ? -1f : 1f;
	}

	[Fact]
	public void ARoundFromTheStartMenuClimbsByTiltWithACoinWallConfettiAndASignAtFloor50()
	{
		string folder = NewReturningPlayer(false);
		List<float> milestoneHeights = new List<float>();
		float confettiOnScreen = -1f;
		Assert.True(PlayUntilFloor(folder, false, 50, pContext =>
		{
			// Cleared at each round start, since only the round that reaches floor 50 counts.
			milestoneHeights.Clear();
			((MilestoneDetector)Object.FindObjectsOfType(typeof(MilestoneDetector))[0]).MilestoneReached += (pMilestone, pHeight) =>
			{
				milestoneHeights.Add(pHeight);
				Camera camera = pContext.TrackingCamera.GetComponentInChildren<Camera>();
				// Records the confetti's height on screen as a fraction of the screen height, 0 at
				// the bottom, at the moment the milestone fires.
				confettiOnScreen = camera.WorldToScreenPoint(GameObject.Find("Confetti(Clone)").transform.position).y / Screen.height;
			};
		}));
		// The shown screen must have a line holding just 50.
		Assert.Contains("\n  50\n", HostRun.Do("show").Replace("\r", string.Empty));
		HostRun.Do("wait 0.5");

		// Exactly one milestone must have fired. The coin wall is searched from 12 above that
		// height up to 4.6 higher and must hold at least 24 coins.
		float wallBottom = Assert.Single(milestoneHeights) + 12f;
		Assert.True(Context.PickupGenerator.CoinPickups.Count(pCoin => pCoin.Position.y >= wallBottom - 0.1f && pCoin.Position.y <= wallBottom + 4.6f) >= 24);
		Assert.All(GameObject.Find("Confetti(Clone)").GetComponentsInChildren<ParticleSystem>(), pParticles => Assert.True(pParticles.isPlaying));
		// The confetti starts near the bottom of the view.
		Assert.InRange(confettiOnScreen, 0f, 0.5f);
	}

	[Fact]
	public void ScoreMultiplierAndCoinsAreShownAndCoinsFromFloorRowsAndPatternsAreCounted()
	{
		string folder = NewReturningPlayer(false);
		int collected = 0;
		int fromRows = 0;
		Assert.True(PlayUntilFloor(folder, false, 56, pContext =>
		{
			collected = 0;
			fromRows = 0;
			// Adds up the value of every coin collected this round.
			pContext.Player.PickupCollector.CollectedCoin += pValue => collected += pValue;
			// The coins a new floor gets are its row; pooled coins are used again, so each is
			// followed only until it is taken or placed anew.
			pContext.LevelGenerator.FloorCreated += pFloor =>
			{
				// Coins not yet taken that lie between 1 and 3.5 above a new floor are that
				// floor's row.
				foreach (CoinPickup coin in pContext.PickupGenerator.CoinPickups.Where(pCoin => !pCoin.HasBeenTaken && pCoin.Position.y > pFloor.Height + 1f && pCoin.Position.y < pFloor.Height + 3.5f))
				{
					System.Action<Pickup> taken = null;
					System.Action placedAnew = null;
					// Both handlers remove both handlers, so a coin counts once and is no longer
					// followed after it is reset.
					taken = pCoin => { fromRows += coin.Definition.Value; coin.Taken -= taken; coin.WasReset -= placedAnew; };
					placedAnew = () => { coin.Taken -= taken; coin.WasReset -= placedAnew; };
					coin.Taken += taken;
					coin.WasReset += placedAnew;
				}
			};
		}));

		GameContext context = Context;
		string shown = HostRun.Do("wait 0.5", "show").Replace("\r", string.Empty);
		Assert.Contains("  " + context.ScoreThisRound + "\n", shown);
		Assert.Contains("  " + context.ScoreMultiplier + "X\n", shown);
		Assert.Contains("  " + context.CoinsCollectedThisRound + "\n", shown);
		// The score is checked against the highest floor reached this round.
		Assert.True(context.ScoreThisRound >= context.HighestFloorLevelThisRound);
		Assert.Equal(collected, context.CoinsCollectedThisRound);
		// At least one coin came from a floor row, and at least one came from elsewhere.
		Assert.InRange(fromRows, 1, collected - 1);
	}

	/// <summary>
	/// Drops the player onto the middle of the floor from 2 units above and lets it land.
	/// </summary>
	private static string DropOnto(Floor pFloor, bool pJumpFrozen)
	{
		PlayerMovement movement = Context.Player.Movement;
		string happened = string.Empty;
		// The string records the order in which the events fire, and the jump entry includes the
		// vertical speed.
		System.Action<Floor> landed = pLanded => happened += "landed ";
		System.Action<Player> floorTold = pPlayer => happened += "floor ";
		System.Action jumped = () => happened += "jumped " + movement.Velocity.y + " ";
		movement.LandedOnFloor += landed;
		pFloor.PlayerLandedOn += floorTold;
		movement.Jumped += jumped;

		// With the jump frozen the player stays on the floor, so a ride or a fall can be watched.
		movement.IsJumpFrozen = pJumpFrozen;
		movement.Velocity = Vector2.zero;
		movement.Position = new Vector2((pFloor.Left + pFloor.Right) * 0.5f, pFloor.Height + 2f);
		// 0.35 seconds is long enough to fall the 2 units and land.
		HostRun.Do("wait 0.35");

		// The handlers are removed so the next drop records only its own events.
		movement.LandedOnFloor -= landed;
		pFloor.PlayerLandedOn -= floorTold;
		movement.Jumped -= jumped;
		return happened.Trim();
	}

	[Fact]
	public void EachKindOfFloorActsOnTheLandingThePlayerRidesMovingAndFallingFloors()
	{
		HostRun.Start();
		UnityEngine.Random.seed = 5;
		HostRun.Do("wait 3");
		GameContext context = Context;
		PlayerMovement movement = context.Player.Movement;
		// Raising HighBound is expected to lay out floors far enough up that each kind searched
		// below is in the list after one tick.
		context.LevelGenerator.HighBound = 3500f;
		HostRun.Do("wait 0.1");
		LinkedList<Floor> floors = context.LevelGenerator.Floors;
		// A plain floor above level 10 that has width and no special behaviour.
		Floor normal = floors.First(pFloor => pFloor.OriginalLevel > 10 && pFloor.Width > 0f && pFloor.GetComponent<SpecialFloorBehavior>() == null);
		Floor bumper = floors.First(pFloor => pFloor.GetComponent<BumperFloor>() != null && pFloor.GetComponent<HorizontalMovingFloor>() == null);
		Floor breaking = floors.First(pFloor => pFloor.GetComponent<BreakingFloor>() != null);
		Floor moving = floors.First(pFloor => pFloor.GetComponent<HorizontalMovingFloor>() != null && pFloor.GetComponent<BumperFloor>() == null);

		// Standing still the jump is the lowest; the game's counters hear of the landing before the floor.
		Assert.Equal("landed floor jumped " + movement.MinimumJumpSpeed, DropOnto(normal, false));
		// On a bumper the jump is at maximum speed and comes before the floor's own event.
		Assert.Equal("landed jumped " + movement.MaximumJumpSpeed + " floor", DropOnto(bumper, false));

		// With the jump frozen, the breaking floor disintegrates and the player then falls through
		// it.
		Assert.Equal("landed floor", DropOnto(breaking, true));
		Assert.True(breaking.IsDisintegrated);
		HostRun.Do("wait 0.3");
		Assert.True(movement.Position.y < breaking.Height - 1f);

		// Riding, the player moves with the floor (a frame behind at most).
		DropOnto(moving, true);
		Vector2 start = movement.Position;
		float left = moving.Left;
		HostRun.Do("wait 1.5");
		// The floor must have moved more than half a unit, and the player's shift must match it
		// within 0.3.
		Assert.True(Mathf.Abs(moving.Left - left) > 0.5f);
		Assert.InRange(movement.Position.x - start.x - (moving.Left - left), -0.3f, 0.3f);
		Assert.Equal(moving.Height, movement.Position.y);

		DropOnto(normal, true);
		float height = normal.Height;
		// Standing on a falling floor, the player must sink with it and stay grounded.
		normal.StartFalling();
		HostRun.Do("wait 3");
		Assert.True(normal.Height < height - 1f);
		Assert.InRange(movement.Position.y - normal.Height, -0.3f, 0.3f);
		Assert.True(movement.IsGrounded);
		Floor landedAfter = null;
		movement.LandedOnFloor += pFloor => landedAfter = pFloor;
		HostRun.Do("wait 2.5");
		Assert.True(normal.IsDisintegrated);
		// After the floor disintegrates, the player either lands on another floor or is in the
		// air.
		Assert.True(landedAfter != null ? landedAfter != normal : !movement.IsGrounded);
	}

	[Fact]
	public void AFullSpeedJumpClearsThreeFloorsPauseFreezesAndDiedComesOnceBelowTheLineInARound()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		GameContext context = Context;
		PlayerMovement movement = context.Player.Movement;
		float top = 0f;
		// Starts at full horizontal speed with no vertical speed and samples the peak every 0.02 s
		// for 1.2 s; the peak must be higher than three floors above the start.
		movement.Velocity = new Vector2(movement.MaximumHorizontalSpeed, 0f);
		movement.IsJumpFrozen = false;
		for (int i = 0; i < 60; i++)
		{
			HostRun.Do("wait 0.02");
			top = Mathf.Max(top, movement.Position.y);
		}
		Assert.True(top > context.TowerLayout.GetHeightAtFloorLevel(context.TowerLayout.StartFloor + 3));

		context.IsPaused = true;
		Vector2 paused = movement.Position;
		HostRun.Do("wait 0.5");
		// While paused the position must not change.
		Assert.Equal(paused, movement.Position);
		context.IsPaused = false;

		int died = 0;
		movement.Died += () => died++;
		// Dropping 5 below the death line before any round has begun must raise no Died event.
		movement.Position = new Vector2(0f, context.RisingDeathLine.DeathLineHeight - 5f);
		HostRun.Do("wait 0.2");
		Assert.Equal(0, died);
		// The player is put back on the lowest living floor before the round starts.
		movement.PlaceOnFloor(context.GetLowestLivingFloor());
		Profile.Stats.SessionsStarted = 1;
		HostRun.Do("press PLAY", "wait 1", "press PLAY", "wait 3");
		Assert.Equal(0, died);
		// Only inside a started round does a drop below the line raise Died, and only once.
		movement.Position = new Vector2(0f, context.RisingDeathLine.DeathLineHeight - 5f);
		HostRun.Do("wait 1");
		Assert.Equal(1, died);
	}

	[Fact]
	public void TheCollectorTakesWhatIsInReachAppliesTheCoinValueMultiplierAndStartsCountingEachRound()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		GameContext context = Context;
		PickupCollector collector = context.Player.PickupCollector;
		List<string> happened = new List<string>();
		collector.CollectedCoin += pValue => happened.Add("coin " + pValue);
		collector.CollectedPowerup += pType => happened.Add("powerup " + pType);
		collector.CollectedRewardToken += () => happened.Add("token");

		// A factor of 3 multiplies coin values, so the coin worth 2 reports 6.
		collector.AddCoinValueFactor(3);
		// Placed at x 0.5 and x 4; the asserts expect only the first to be in reach.
		CoinPickup near = context.PickupGenerator.GenerateCoinWithValue(new Vector2(0.5f, 1f), 2);
		CoinPickup far = context.PickupGenerator.GenerateCoinWithValue(new Vector2(4f, 1f), 1);
		// With the big coin upgrade at level 1, the big coin reports 150.
		Profile.UpgradeInventory.SetLevel(Upgrades.BigCoin, 1);
		BigCoinPickup bigCoin = (BigCoinPickup)Object.Instantiate(Enumerable.First(context.PickupGenerator.PowerupPickups.OfType<BigCoinPickup>()));
		bigCoin.ResetAndPlace(context, new Vector2(-1f, 1f));
		context.PickupGenerator.RegisterPickup(bigCoin);
		RewardTokenPickup token = new GameObject("Token").AddComponent<RewardTokenPickup>();
		token.PickupSounds = new AudioClip[0];
		token.ResetAndPlace(context, new Vector2(0f, 2.5f));
		context.PickupGenerator.RegisterPickup(token);
		HostRun.Do("wait 0.1");

		Assert.Equal(new[] { "coin 6", "powerup Coin", "coin 150", "powerup BigCoin", "token" }, happened);
		Assert.True(near.HasBeenTaken && bigCoin.HasBeenTaken && token.HasBeenTaken);
		Assert.False(far.HasBeenTaken);
		Assert.Equal(1, collector.PowerupsCollectedThisRound);
		Assert.Equal(1, collector.RewardTokensCollectedThisRound);
		Assert.Equal(1, Profile.Stats.PowerupsPickedUp);
		Assert.Equal(1, Profile.Stats.RewardTokensPickedUpSingleGame);

		// Removing the factor brings the multiplier back to 1. The factor of 2 added next, and
		// this round's token count, are cleared when a new round starts.
		collector.RemoveCoinValueFactor(3);
		Assert.Equal(1, collector.CoinValueMultiplier);
		collector.AddCoinValueFactor(2);
		Profile.Stats.SessionsStarted = 1;
		HostRun.Do("press PLAY", "wait 1", "press PLAY", "wait 0.1");
		Assert.Equal(0, collector.RewardTokensCollectedThisRound);
		Assert.Equal(1, collector.CoinValueMultiplier);
	}

	[Fact]
	public void TheControllerSteersByTheSavedTouchSettingOrByTheTutorialsCurveWhileFrozen()
	{
		string folder = NewReturningPlayer(true);
		Assert.True(PlayUntilFloor(folder, true, 10, pContext =>
		{
			// Touch control comes from the saved profile; with it, tilt is ignored and touching
			// left gives an axis of -1.
			Assert.True(pContext.Player.Controller.UseTouchInput);
			HostRun.Do("tilt 1", "wait 0.1");
			Assert.Equal(0f, pContext.Player.Controller.HorizontalAxis);
			HostRun.Do("tilt 0", "touch left", "wait 0.1");
			Assert.Equal(-1f, pContext.Player.Controller.HorizontalAxis);
		}));

		PlayerController controller = Context.Player.Controller;
		// With control frozen, the simulated curve drives the axis. A linear curve from -1 to 1
		// over 1 second gives about -0.5 after 0.25 s.
		controller.IsControlFrozen = true;
		controller.SimulateInput(AnimationCurve.Linear(0f, -1f, 1f, 1f), 1f);
		HostRun.Do("wait 0.25");
		Assert.InRange(controller.HorizontalAxis, -0.55f, -0.45f);
		Assert.Equal(controller.HorizontalAxis, controller.TiltInput);
		// Once the simulation stops, the axis goes back to 0.
		controller.StopSimulatingInput();
		HostRun.Do("wait 0.1");
		Assert.Equal(0f, controller.HorizontalAxis);
	}
}
