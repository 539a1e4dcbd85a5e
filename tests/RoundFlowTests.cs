using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EVDAFEN;
using UnityEngine;
using Xunit;

/// <summary>
/// A round through the host's scenes (jobs 3 to 6): the rising death line, pause and quit, game
/// over with the results chain and play again, the tutorial; with them the faults these jobs
/// showed: no pause button in the first round, reward tokens recycled as they appeared, "play
/// again" placing the player where the last round ended with the camera left behind, the line the
/// tutorial started carried into the round, a lower floor put over the best on the leaderboard, a
/// single in-round song never played, a stunt's speed-ups counted on from the last round. Then the
/// rule the score rests on. A player who looks ahead (Climb) tilts the device; the level is laid
/// out from a fixed seed.
/// </summary>
public class RoundFlowTests
{
	public RoundFlowTests()
	{
		// The leaderboards are registered once per process, so a new run registers them anew.
		foreach (FieldInfo board in typeof(LeaderboardSubmitter).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			board.SetValue(null, null);
		}
	}

	private static PlayerProfile Profile
	{
		get { return PlayerProfileRegistry.Instance.ActiveProfile; }
	}

	private static GameContext Context
	{
		get { return (GameContext)UnityEngine.Object.FindObjectsOfType(typeof(GameContext))[0]; }
	}

	private static string State
	{
		get { return Context.MenuStateCollection.ActiveState.Name; }
	}

	/// <summary>
	/// Runs the commands, each followed by half a second, and returns what `show` prints then.
	/// </summary>
	private static string Go(params string[] pCommands)
	{
		return HostRun.Do(pCommands.SelectMany(c => new string[] { c, "wait 0.5" }).Append("show").ToArray());
	}

	/// <summary>
	/// A device whose player has played before, its level laid out from pSeed, in a round just
	/// after the countdown.
	/// </summary>
	private static void StartRound(int pSeed)
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		Profile.Stats.SessionsStarted = 1;
		PlayerProfileRegistry.Instance.SaveProfiles();
		HostRun.Start(HostRun.DataFolder);
		UnityEngine.Random.seed = pSeed;
		HostRun.Do("wait 3", "press Play", "wait 1", "press Play", "wait 3");
	}

	/// <summary>
	/// Plays until pUntil holds, the round ends or pSeconds pass: each frame it makes for the
	/// highest floor it can still land on (one the collapse has not reached first, if it can),
	/// keeping the floor it chose unless a higher one comes in reach, by trying two ways of
	/// steering (keep running, or make for the middle), and tilts the way that lands there.
	/// </summary>
	private static void Climb(float pSeconds, Func<bool> pUntil = null)
	{
		GameContext context = Context;
		PlayerMovement movement = context.Player.Movement;
		Floor target = null;
		bool keepRunning = false;
		for (float t = 0f; t < pSeconds && context.IsGameRunning && (pUntil == null || !pUntil()); t += 1f / 60f)
		{
			bool canLand = target != null && target.IsInPlay && !target.IsFalling && Lands(movement, target, keepRunning);
			Floor[] floors = context.LevelGenerator.Floors.Where(f => f.IsInPlay && !f.IsFalling && f.Width > 0f && (!canLand || f.Height > target.Height)).Reverse().ToArray();
			foreach (Floor floor in floors.Where(f => f.Height > context.RisingDeathLine.FloorCollapseHeight + 1f).Concat(floors))
			{
				bool running = Lands(movement, floor, true);
				if (running || Lands(movement, floor, false))
				{
					target = floor;
					keepRunning = running;
					canLand = true;
					break;
				}
			}
			target = canLand ? target : null;
			float tilt = target != null ? Steer(movement.Position.x, movement.Velocity.x, target, keepRunning) : Mathf.Sign(movement.Velocity.x);
			HostRun.Do("tilt " + tilt.ToString(CultureInfo.InvariantCulture), "wait 0.0166");
		}
	}

	private static float Steer(float pX, float pSpeed, Floor pFloor, bool pKeepRunning)
	{
		float centre = (pFloor.Left + pFloor.Right) / 2f;
		bool inside = Mathf.Abs(centre - pX) < pFloor.Width / 2f - 1f;
		return pKeepRunning && inside && pSpeed != 0f ? Mathf.Sign(pSpeed) : Mathf.Sign(centre - pX);
	}

	/// <summary>
	/// Follows the player's flight frame by frame, steered one way, and tells whether it comes
	/// down on the floor.
	/// </summary>
	private static bool Lands(PlayerMovement pMovement, Floor pFloor, bool pKeepRunning)
	{
		Vector2 position = pMovement.Position;
		Vector2 velocity = pMovement.Velocity;
		float wall = 10f - pMovement.GetComponent<Player>().Sprite.HalfHeight;
		for (int frame = 0; frame < 240; frame++)
		{
			velocity.x = Mathf.Clamp(velocity.x + Steer(position.x, velocity.x, pFloor, pKeepRunning) * pMovement.HorizontalAcceleration / 60f,
				-pMovement.MaximumHorizontalSpeed, pMovement.MaximumHorizontalSpeed);
			position.x += velocity.x / 60f;
			if (Mathf.Abs(position.x) > wall)
			{
				position.x = Mathf.Sign(position.x) * wall;
				velocity.x = -velocity.x;
			}
			float previous = position.y;
			velocity.y -= pMovement.Gravity / 60f;
			position.y += velocity.y / 60f;
			if (velocity.y <= 0f && previous >= pFloor.Height && position.y <= pFloor.Height)
			{
				return position.x >= pFloor.Left + 0.3f && position.x <= pFloor.Right - 0.3f;
			}
		}
		return false;
	}

	/// <summary>
	/// With no one steering, the player bounces where it stands until the collapse takes its
	/// floor.
	/// </summary>
	private static void StopSteeringUntilTheRoundEnds()
	{
		HostRun.Do("tilt 0");
		for (int i = 0; i < 60 && Context.IsGameRunning; i++)
		{
			HostRun.Do("wait 0.5");
		}
	}

	/// <summary>
	/// The line waits for five floors: the highest jump from the start floor stays under them, so a
	/// round can't end on floor 0 by the line starting before the player has left it.
	/// </summary>
	[Fact]
	public void TheHighestJumpFromTheStartFloorDoesNotStartTheLine()
	{
		StartRound(1);
		PlayerMovement movement = Context.Player.Movement;
		movement.PlaceOnFloor(Context.GetLowestLivingFloor());
		movement.JumpMaxHeight();
		HostRun.Do("wait 1");

		Assert.False(Context.RisingDeathLine.IsRising);
	}

	[Fact]
	public void TheDeathLineRisesWithTheClimbSpeedsUpWithAWarningCollapsesTheFloorsAndEndsTheRound()
	{
		StartRound(1);
		GameContext context = Context;
		RisingDeathLine line = context.RisingDeathLine;
		Assert.Equal(line.StartingHeight, line.DeathLineHeight);

		Climb(10, () => line.IsRising);
		Assert.True(context.Player.Movement.Position.y >= line.StartScrollThresholdHeight);
		Assert.Equal(line.MinimumSpeed, line.CurrentSpeed);

		int speedUps = 0;
		line.SpeedIncreased += () => speedUps++;
		bool floorsFell = false;
		Climb(60, () =>
		{
			floorsFell |= context.LevelGenerator.Floors.Any(f => f.IsFalling && f.OriginalHeight < line.FloorCollapseHeight);
			return speedUps > 0;
		});
		Assert.True(context.IsGameRunning);
		Assert.True(line.CurrentSpeed > line.MinimumSpeed);
		WarningSign sign = (WarningSign)UnityEngine.Object.FindObjectsOfType(typeof(WarningSign))[0];
		Climb(0.4f);
		Assert.Equal(4f, sign.transform.localPosition.y, 2);
		Assert.Contains(sign.Text.text, new string[] { "FASTER!", "KEEP CLIMBING!", "WATCH YOUR STEP!", "IT'S COMING!", "MOVE IT!", "HIGHER!" });
		Assert.True(floorsFell);
		Assert.True(Profile.Stats.GetHighestFloorOnSpeedupRecord(1) > 0);

		StopSteeringUntilTheRoundEnds();
		Assert.True(context.IsGameOver);
		Assert.True(context.Player.Movement.Position.y < line.DeathLineHeight);
		Assert.NotEqual("Game", State);
	}

	[Fact]
	public void PauseStopsTheRoundResumeGoesOnAndQuitGoesToStartWithoutResults()
	{
		StartRound(2);
		GameContext context = Context;
		int balance = Profile.CoinBalance;
		Climb(5);
		Assert.True(context.CoinsCollectedThisRound > 0);

		string paused = Go("press Pause");
		Assert.Contains("state: Pause", paused);
		Assert.Contains("RESUME", paused);
		Vector2 position = context.Player.Movement.Position;
		float line = context.RisingDeathLine.DeathLineHeight;
		HostRun.Do("wait 3");
		Assert.Equal(position, context.Player.Movement.Position);
		Assert.Equal(line, context.RisingDeathLine.DeathLineHeight);

		Assert.Contains("state: Game", Go("press Resume", "wait 0.5"));
		Assert.NotEqual(position, context.Player.Movement.Position);
		Assert.Contains("state: Pause", Go("back"));
		Assert.Contains("state: Game", Go("back", "wait 0.5"));
		Assert.Contains("state: Pause", Go("background", "foreground", "background", "foreground"));

		Assert.Contains("state: Start", Go("press Quit", "wait 1"));
		Assert.False(context.IsGameRunning);
		Assert.Equal(balance, Profile.CoinBalance);
		Assert.Equal(0, Profile.AlltimeTimesPlayed);
		Assert.Equal(0, Profile.AlltimeHighestFloor);
		Assert.Equal(1, Profile.Stats.SessionsQuit);
		Assert.Equal(0f, context.Player.Movement.Position.y);
	}

	[Fact]
	public void GameOverCashesInTokensAndStuntsShowsTheResultsThenPlaysAgainAndQuits()
	{
		StartRound(5);
		GameContext context = Context;
		int balance = Profile.CoinBalance;
		Climb(300);
		int floor = context.HighestFloorLevelThisRound;
		int coins = context.CoinsCollectedThisRound;
		Assert.Contains("state: RewardTokenCashin", Go("wait 1"));
		Assert.Equal(balance + coins, Profile.CoinBalance);
		Assert.Equal(floor, Profile.AlltimeHighestFloor);
		Assert.Equal(context.ScoreThisRound, Profile.AlltimeHighestScore);
		Assert.Equal(1, Profile.AlltimeTimesPlayed);
		Assert.Equal(floor, LeaderboardManager.Instance.GetLeaderboard("TopFloor").GetBestLocalScore().Score);
		Assert.Equal(coins, LeaderboardManager.Instance.GetLeaderboard("TopCoins").GetBestLocalScore().Score);

		string opened = Go("press Tap", "wait 1");
		Assert.Contains("Tap to continue", opened);
		for (int i = 0; i < 40 && State == "RewardTokenCashin"; i++)
		{
			HostRun.Do("press Tap", "wait 1.5");
		}
		string stunt = Go("wait 0.5");
		Assert.Contains("state: StuntCashin", stunt);
		Assert.Contains("REACH FLOOR 25", stunt);
		Assert.Equal(1, Profile.PlayerLevel);
		Assert.Contains("state: PostgameLevelup", Go("press Continue", "wait 6"));
		Assert.Contains("state: PostgameActiveStunts", Go("press Continue", "wait 1", "press OK", "wait 3"));
		string results = Go("press Continue", "wait 3");
		Assert.Contains("state: Postgame", results);
		Assert.Contains(floor + " FLOORS", results);
		Assert.Contains("  " + coins + "\n", results);
		Assert.Contains("state: Postgame", Go("background", "foreground"));

		Assert.Contains("state: BoosterSelect", Go("press PlayAgain", "wait 0.5"));
		string again = Go("press Play", "wait 1");
		Assert.Contains("state: Game", again);
		Assert.Contains("READY?", again);
		Assert.True(context.IsGameRunning);
		Assert.Equal(0, context.ScoreThisRound);
		Assert.Equal(0, context.CoinsCollectedThisRound);
		Assert.Equal(0f, context.Player.Movement.Position.y);
		Assert.Equal(context.RisingDeathLine.StartingHeight, context.RisingDeathLine.DeathLineHeight);

		HostRun.Do("wait 2");
		Climb(15);
		Assert.True(Mathf.Abs(context.TrackingCamera.transform.position.y - context.Player.Movement.Position.y) < 10f);
		StopSteeringUntilTheRoundEnds();
		for (int i = 0; i < 40 && State != "Postgame"; i++)
		{
			HostRun.Do("press Tap", "press Continue", "wait 1.5");
		}
		Assert.Contains("state: Start", Go("press Quit", "wait 1"));
		Assert.Equal(2, Profile.AlltimeTimesPlayed);
		Assert.True(context.HighestFloorLevelThisRound < floor);
		Assert.Equal(floor, LeaderboardManager.Instance.GetLeaderboard("TopFloor").GetBestLocalScore().Score);

		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		Assert.Equal(floor, Profile.AlltimeHighestFloor);
		Assert.Equal(2, Profile.AlltimeTimesPlayed);
	}

	[Fact]
	public void TheTutorialShowsItsPagesWithSimulatedInputThenARoundStartsWithTheLineDown()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		Assert.Contains("LET'S LEARN TO CLIMB!", Go("press Play", "wait 0.5"));
		GameContext context = Context;
		PlayerMovement movement = context.Player.Movement;

		Assert.Contains("YOU JUMP BY YOURSELF EACH TIME YOU LAND.", Go("press Next", "wait 1"));
		float jump = 0f;
		for (int i = 0; i < 40; i++)
		{
			HostRun.Do("wait 0.05");
			jump = Mathf.Max(jump, movement.Position.y);
		}
		Assert.True(jump > 4f);
		Assert.Equal(0f, movement.Position.x);

		Assert.Contains("TOUCH THE LEFT OR RIGHT SIDE TO MOVE.", Go("press Next", "wait 1"));
		Assert.NotEqual(0f, context.Player.Controller.HorizontalAxis);
		Assert.NotEqual(0f, movement.Position.x);

		Assert.Contains("RUN BEFORE YOU JUMP TO JUMP HIGHER.", Go("press Next", "wait 1"));
		float highJump = 0f;
		for (int i = 0; i < 60; i++)
		{
			HostRun.Do("wait 0.05");
			highJump = Mathf.Max(highJump, movement.Position.y);
		}
		Assert.True(highJump > jump + 5f);

		string outro = Go("press Next", "wait 1");
		Assert.Contains("NOW CLIMB AS HIGH AS YOU CAN!", outro);
		Assert.Contains("PLAY", outro);
		Assert.Equal(0f, movement.Position.y);

		string round = Go("press Play", "wait 0.5");
		Assert.Contains("state: Game", round);
		Assert.Contains("PAUSE", round);
		Assert.Equal(context.RisingDeathLine.StartingHeight, context.RisingDeathLine.DeathLineHeight);
		Assert.Equal(1, Profile.Stats.SessionsStarted);
		HostRun.Do("wait 3");
		Assert.True(movement.Position.y > 0f);
		Assert.True(context.IsGameRunning);
	}

	/// <summary>
	/// With a single in-round song assigned, the first round plays it.
	/// </summary>
	[Fact]
	public void ASingleInRoundSongPlaysInTheFirstRound()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		Profile.Stats.SessionsStarted = 1;
		PlayerProfileRegistry.Instance.SaveProfiles();
		HostRun.Start(HostRun.DataFolder);
		HostRun.Do("wait 3");
		AudioClip song = new AudioClip { name = "song", length = 60f };
		Context.MenuStateCollection.transform.Find("Game").GetComponent<GamePseudoMenuState>().IngameMusic = new AudioClip[] { song };
		HostRun.Do("press Play", "wait 1", "press Play", "wait 3");

		AudioUnit music = Audio.GetAudioUnit("_music_");
		Assert.NotNull(music);
		Assert.Same(song, music.GetComponent<AudioSource>().clip);
	}

	/// <summary>
	/// A stunt to reach a floor before the line's second speed-up, held over two rounds (as the
	/// stunt manager holds it): the speed-ups of the first round don't count in the second, where
	/// the floor reached after one speed-up completes it.
	/// </summary>
	[Fact]
	public void AFloorBeforeTheCollapseStuntCountsEachRoundsSpeedUpsAfresh()
	{
		StartRound(1);
		GameContext context = Context;
		ReachFloorBeforeCollapseStunt stunt = new GameObject("Stunt").AddComponent<ReachFloorBeforeCollapseStunt>();
		stunt.FloorToReach = 3;
		stunt.CollapseIndex = 2;
		stunt.StartGame(context);
		context.GameStarting += () => stunt.StartGame(context);
		context.RisingDeathLine.IncreaseDifficulty();
		context.RisingDeathLine.IncreaseDifficulty();
		Assert.Contains("state: Start", Go("press Pause", "press Quit", "wait 1"));

		HostRun.Do("press Play", "wait 1", "press Play", "wait 3");
		context.RisingDeathLine.IncreaseDifficulty();
		Climb(10, () => context.HighestFloorLevelThisRound >= 3);
		Assert.True(context.HighestFloorLevelThisRound >= 3);
		Assert.True(stunt.IsCompleted);
	}

	/// <summary>
	/// Each landing scores the floors gained over the previous one times the multiplier built up
	/// before it; a gain of two floors or more raises the multiplier, a smaller one resets it. The
	/// counters are up to date for whoever listens after the game.
	/// </summary>
	[Fact]
	public void EachLandingScoresItsFloorsGainedTimesTheComboMultiplier()
	{
		StartRound(4);
		GameContext context = Context;
		int score = 0, multiplier = 1, previous = context.HighestFloorLevelThisRound, combo = 0, topCombo = 0, raised = 0, landings = 0, wrong = 0;
		context.ComboMultiplierIncreased += m => raised = m;
		context.Player.Movement.LandedOnFloor += floor =>
		{
			int gained = floor.OriginalLevel - previous;
			previous = floor.OriginalLevel;
			score += Math.Max(0, gained) * multiplier;
			combo = gained >= 2 ? combo + 1 : 0;
			topCombo = Math.Max(topCombo, combo);
			multiplier = gained >= 2 ? multiplier + 1 : 1;
			landings++;
			wrong += score != context.ScoreThisRound || multiplier != context.ScoreMultiplier || (gained >= 2 && raised != multiplier) ? 1 : 0;
		};
		Climb(300);
		Assert.True(landings > 50);
		Assert.Equal(0, wrong);
		Assert.True(topCombo >= 3);
		Assert.Equal(topCombo, Profile.AlltimeHighestCombos);
		Assert.True(score > context.HighestFloorLevelThisRound);
	}
}
