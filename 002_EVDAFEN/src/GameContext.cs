using System;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Owner of one round: prepares the level, starts, pauses and ends the game, keeps the round's
/// counters and relays what happens to the player and its powers; the enabled boosters take effect
/// when the countdown ends. While a round runs it keeps the level generated around the camera, lets
/// the floors below the death line collapse, and ends the round when the player falls below the
/// line (unless a booster rescues it once): the results go to the profile, the stats, the stunts
/// and the leaderboards, and on to the post-game screens. The scene sets the references below.
/// </summary>
public class GameContext : MonoBehaviour
{
	public event Action<int> CoinCollected;
	public event Action<PowerupSpecialCoinPattern, float> CoinPatternActivated;
	public event Action<PowerupSpecialCoinPattern> CoinPatternDeactivated;
	public event Action<int> ComboMultiplierIncreased;
	public event Action GameEnded;
	public event Action GameStarted;
	public event Action GameStarting;
	public event Action<bool> PauseChanged;
	public event Action<Power> PowerSwitchedOn;
	public event Action<Power> PowerSwitchedOff;

	public int CoinsCollectedThisRound { get; private set; }
	public int HighestFloorLevelThisRound { get; private set; }
	public int ScoreMultiplier { get; private set; }
	public int ScoreThisRound { get; private set; }
	public bool IsGameOver { get; private set; }
	public bool IsGameRunning { get; private set; }

	/// <summary>
	/// Raises PauseChanged when the value changes.
	/// </summary>
	public bool IsPaused
	{
		get { return _isPaused; }
		set
		{
			if (_isPaused != value)
			{
				_isPaused = value;
				if (PauseChanged != null)
				{
					PauseChanged(value);
				}
			}
		}
	}

	public GameParameters CurrentGameParameters { get; private set; }
	public GameParameters NextGameParameters { get; set; }

	/// <summary>
	/// Null until the first PrepareGame.
	/// </summary>
	public ITowerLayout TowerLayout { get; private set; }

	public Player Player;
	public TrackingCamera TrackingCamera;
	public RisingDeathLine RisingDeathLine;
	public PickupGenerator PickupGenerator;
	public StuntManager StuntManager;
	public LevelGenerator LevelGenerator;
	public MenuStateCollection MenuStateCollection;
	public IngameBoosterTray IngameBoosterTray;

	/// <summary>
	/// How far above the start floor PrepareGame has the level generated before the player is
	/// placed.
	/// </summary>
	public float PreparedLevelHeight = 30f;

	/// <summary>
	/// How far above the top of the view the level is generated while a round runs.
	/// </summary>
	public float LevelAheadOfView = 10f;

	/// <summary>
	/// Floors gained in one jump that keep a combo going and raise the score multiplier.
	/// </summary>
	public int ComboMinimumFloorsGained = 2;

	private bool _isPaused;
	private int _lastLandedFloorLevel;
	private int _comboLength;
	private int _topComboThisRound;
	private int _combosThisRound;
	private int _rewardTokensThisRound;
	/// <summary>
	/// The round's streak of jumps that each gained the same 1 to 4 floors, for the streak stats.
	/// </summary>
	private int _streakFloorsGained;
	private int _streakLength;
	private LeaderboardSubmitter _leaderboardSubmitter;
	/// <summary>
	/// True from PrepareGame until a round starts on the prepared level.
	/// </summary>
	private bool _isPrepared;
	/// <summary>
	/// True from PrepareGame until the player stands on the new level; the level's bounds wait
	/// for it, as the camera is still where the last round ended.
	/// </summary>
	private bool _isPlacingPlayer;
	/// <summary>
	/// The booster that will save the player once from the death line this round, if any.
	/// </summary>
	private string _rescueBoosterId;

	/// <summary>
	/// Subscribed once, before the stunts subscribe at each GameStarting, so the counters are
	/// up to date when their handlers read them.
	/// </summary>
	protected void Start()
	{
		Player.Movement.LandedOnFloor += OnPlayerLandedOnFloor;
		Player.Movement.Died += OnPlayerDied;
		Player.PickupCollector.CollectedCoin += OnCoinCollected;
		Player.PickupCollector.CollectedRewardToken += OnRewardTokenCollected;
	}

	/// <summary>
	/// Ends the round without results: nothing is given or recorded, but GameEnded still lets the
	/// stunts, the countdown and the powers unhook.
	/// </summary>
	public void AbortGame()
	{
		if (IsGameRunning)
		{
			EndRound();
		}
	}

	/// <summary>
	/// The countdown is over: the player gets control and the enabled boosters take effect (after
	/// GameStarted, which sets the pickup frequencies back).
	/// </summary>
	public void FinishCountdown()
	{
		if (IsGameRunning)
		{
			Player.Movement.IsJumpFrozen = false;
			Player.Controller.IsControlFrozen = false;
			foreach (string id in CurrentGameParameters.EnabledBoosters)
			{
				BoosterMetadata booster = BoosterDatabase.Instance.FindBooster(id);
				if (booster != null && booster.IngameEffect != null)
				{
					booster.IngameEffect.Apply(this, id);
				}
			}
		}
	}

	/// <summary>
	/// For a booster whose effect saves the player once from falling below the death line.
	/// </summary>
	public void SetRescueFromDeath(string pBoosterId)
	{
		_rescueBoosterId = pBoosterId;
	}

	/// <summary>
	/// For a power switching on or off: raises PowerSwitchedOn or PowerSwitchedOff.
	/// </summary>
	public void OnPowerSwitched(Power pPower, bool pIsOn)
	{
		Action<Power> handler = pIsOn ? PowerSwitchedOn : PowerSwitchedOff;
		if (handler != null)
		{
			handler(pPower);
		}
	}

	/// <summary>
	/// Missing floors are generated 0 wide, so they never count.
	/// </summary>
	public Floor GetLowestLivingFloor()
	{
		foreach (Floor floor in LevelGenerator.Floors)
		{
			if (floor.IsInPlay && !floor.IsFalling && !floor.IsDisintegrated && floor.Width > 0)
			{
				return floor;
			}
		}
		return null;
	}

	/// <summary>
	/// A prepared level is reused for a layout of the same kind as long as no round has been played
	/// on it and the start floor the profile's upgrades give has not changed since.
	/// </summary>
	public bool GetWouldCauseGameRestart(GameParameters pParameters)
	{
		if (!_isPrepared || TowerLayout == null || pParameters.TowerLayout.GetType() != TowerLayout.GetType())
		{
			return true;
		}

		GameplaySettings settings = PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings;
		settings.Update(LevelGenerator.TowerUpgradeDatabase);
		return settings.StartFloor != TowerLayout.StartFloor;
	}

	/// <summary>
	/// Applies the profile's upgrades to the layout, restarts the level, pickups and death line, and
	/// once the first floors are generated places the player on the lowest one, snaps the camera
	/// and hides the loading screen.
	/// </summary>
	public void PrepareGame(GameParameters pParameters)
	{
		GameplaySettings settings = PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings;
		settings.Update(LevelGenerator.TowerUpgradeDatabase);
		pParameters.TowerLayout.StartFloor = settings.StartFloor;
		TowerLayout = pParameters.TowerLayout;

		// The player waits, frozen, until a round starts.
		Player.Movement.Velocity = Vector2.zero;
		Player.Movement.IsJumpFrozen = true;
		Player.Controller.IsControlFrozen = true;

		LevelGenerator.Restart();
		PickupGenerator.Restart(TowerLayout);
		RisingDeathLine.Restart();
		LevelGenerator.HighBound = PreparedLevelHeight;

		// AllFloorsReady fires every frame once generation has caught up; only the first is wanted.
		LevelGenerator.AllFloorsReady -= OnPreparedFloorsReady;
		LevelGenerator.AllFloorsReady += OnPreparedFloorsReady;
		_isPrepared = true;
		_isPlacingPlayer = true;
		// The prepared level runs under the menus and the tutorial (it was paused when the last
		// round's "Game" state was left).
		IsPaused = false;
	}

	private void OnPreparedFloorsReady()
	{
		LevelGenerator.AllFloorsReady -= OnPreparedFloorsReady;
		_isPlacingPlayer = false;

		Player.Movement.PlaceOnFloor(GetLowestLivingFloor());
		TrackingCamera.SnapToTarget();
		// The menus move the camera themselves until a round starts ("play again" places the
		// player in the round).
		TrackingCamera.IsPaused = !IsGameRunning;
		LoadingScreen.Instance.Hide();
	}

	/// <summary>
	/// Starts a round on the prepared level, or prepares a new one first ("play again"), with the
	/// counters at zero and the death line at its start, then announces it: GameStarting for the
	/// stunts and the booster tray, GameStarted for the countdown and the rest.
	/// </summary>
	public void StartGame(GameParameters pParameters)
	{
		if (GetWouldCauseGameRestart(pParameters))
		{
			PrepareGame(pParameters);
		}
		// The prepared level is played from here on, so the next start prepares a new one.
		_isPrepared = false;
		CurrentGameParameters = pParameters;

		ScoreThisRound = 0;
		ScoreMultiplier = 1;
		CoinsCollectedThisRound = 0;
		HighestFloorLevelThisRound = TowerLayout.StartFloor;
		_lastLandedFloorLevel = TowerLayout.StartFloor;
		_comboLength = 0;
		_topComboThisRound = 0;
		_combosThisRound = 0;
		_rewardTokensThisRound = 0;
		_streakFloorsGained = 0;
		_streakLength = 0;
		_rescueBoosterId = null;
		IsGameOver = false;
		IsGameRunning = true;
		// The round starts paused: the "Game" state unpauses it at GameStarted, which shows its
		// controls, and the countdown waits for that.
		IsPaused = true;

		// The tutorial may have bounced the player high enough to start the line.
		RisingDeathLine.Restart();
		TrackingCamera.IsPaused = false;
		StuntManager.SetEnabled(TowerLayout.IsStuntManagerEnabled);

		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.SecondLastPlayedGameStarted = profile.LastPlayedGameStarted;
		profile.LastPlayedGameStarted = DateTime.Now;
		profile.Stats.SessionsStarted++;

		if (GameStarting != null)
		{
			GameStarting();
		}
		if (GameStarted != null)
		{
			GameStarted();
		}
	}

	/// <summary>
	/// Back from "Pause".
	/// </summary>
	public void ResumeGame()
	{
		IsPaused = false;
	}

	/// <summary>
	/// Goes to "Pause" once, from a running round in "Game": the Back key repeats every frame it
	/// is held and the app's pause comes in any state.
	/// </summary>
	public void TryPause()
	{
		if (IsGameRunning && !IsPaused && !MenuStateCollection.IsSwitchingStates
			&& MenuStateCollection.ActiveState != null && MenuStateCollection.ActiveState.Name == "Game")
		{
			MenuStateCollection.SwitchToState("Pause");
		}
	}

	/// <summary>
	/// A power's special coin pattern starts at pHeight (the coin pattern generator makes it).
	/// </summary>
	public void ActivateCoinPattern(PowerupSpecialCoinPattern pPattern, float pHeight)
	{
		if (CoinPatternActivated != null)
		{
			CoinPatternActivated(pPattern, pHeight);
		}
	}

	public void DeactivateCoinPattern(PowerupSpecialCoinPattern pPattern)
	{
		if (CoinPatternDeactivated != null)
		{
			CoinPatternDeactivated(pPattern);
		}
	}

	/// <summary>
	/// While the round runs: the level is generated above the view and recycled below it, the
	/// recycling offset under its bottom (the pickups follow the level's low bound), and the floors
	/// below the death line's collapse height start to fall.
	/// </summary>
	protected void Update()
	{
		if (!IsGameRunning || IsPaused || _isPlacingPlayer)
		{
			return;
		}

		float cameraHeight = TrackingCamera.transform.position.y;
		float halfView = TrackingCamera.GetComponentInChildren<Camera>().orthographicSize;
		LevelGenerator.HighBound = cameraHeight + halfView + LevelAheadOfView;
		LevelGenerator.LowBound = cameraHeight - halfView - RisingDeathLine.RecyclingOffset;

		float collapseHeight = RisingDeathLine.FloorCollapseHeight;
		foreach (Floor floor in LevelGenerator.Floors)
		{
			if (floor.OriginalHeight >= collapseHeight)
			{
				break;
			}
			if (floor.IsInPlay && !floor.IsFalling && !floor.IsDisintegrated && floor.Height < collapseHeight)
			{
				floor.StartFalling();
			}
		}
	}

	private void OnPlayerLandedOnFloor(Floor pFloor)
	{
		if (!IsGameRunning)
		{
			return;
		}

		int level = pFloor.OriginalLevel;
		int floorsGained = level - _lastLandedFloorLevel;
		_lastLandedFloorLevel = level;
		HighestFloorLevelThisRound = Mathf.Max(HighestFloorLevelThisRound, level);
		ScoreLanding(floorsGained);
		CountStreak(floorsGained);
	}

	/// <summary>
	/// The score and combo rule. A landing scores the floors it gained over the previous landing
	/// times the multiplier built up so far. A gain of ComboMinimumFloorsGained or more goes on
	/// with the combo and raises the multiplier by one; a smaller gain (the same floor, one floor,
	/// a fall) ends the combo and the multiplier is 1 again.
	/// </summary>
	private void ScoreLanding(int pFloorsGained)
	{
		ScoreThisRound += Mathf.Max(0, pFloorsGained) * ScoreMultiplier;

		if (pFloorsGained >= ComboMinimumFloorsGained)
		{
			if (_comboLength == 0)
			{
				_combosThisRound++;
			}
			_comboLength++;
			_topComboThisRound = Mathf.Max(_topComboThisRound, _comboLength);
			ScoreMultiplier++;
			if (ComboMultiplierIncreased != null)
			{
				ComboMultiplierIncreased(ScoreMultiplier);
			}
		}
		else
		{
			_comboLength = 0;
			ScoreMultiplier = 1;
		}
	}

	/// <summary>
	/// Keeps the profile's longest streaks of jumps of one, two, three and four floors each.
	/// </summary>
	private void CountStreak(int pFloorsGained)
	{
		_streakLength = pFloorsGained == _streakFloorsGained ? _streakLength + 1 : 1;
		_streakFloorsGained = pFloorsGained;

		PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
		switch (pFloorsGained)
		{
			case 1: stats.LongestJumpStreakSingle = Mathf.Max(stats.LongestJumpStreakSingle, _streakLength); break;
			case 2: stats.LongestJumpStreakDouble = Mathf.Max(stats.LongestJumpStreakDouble, _streakLength); break;
			case 3: stats.LongestJumpStreakTriple = Mathf.Max(stats.LongestJumpStreakTriple, _streakLength); break;
			case 4: stats.LongestJumpStreakQuadruple = Mathf.Max(stats.LongestJumpStreakQuadruple, _streakLength); break;
		}
	}

	/// <summary>
	/// The value comes already multiplied by the collector's coin multiplier.
	/// </summary>
	private void OnCoinCollected(int pValue)
	{
		if (IsGameRunning)
		{
			CoinsCollectedThisRound += pValue;
			if (CoinCollected != null)
			{
				CoinCollected(pValue);
			}
		}
	}

	private void OnRewardTokenCollected()
	{
		if (IsGameRunning)
		{
			_rewardTokensThisRound++;
		}
	}

	/// <summary>
	/// Game over: the round ends, its coins and records go to the profile, the stats, the stunts'
	/// games and the leaderboards, the profile is saved, and the results go on to the token
	/// cash-in, the stunt cash-in or the results screen.
	/// </summary>
	private void OnPlayerDied()
	{
		if (!IsGameRunning)
		{
			return;
		}
		Floor rescueFloor = _rescueBoosterId != null ? GetRescueFloor() : null;
		if (rescueFloor != null)
		{
			RescueFromDeath(rescueFloor);
			return;
		}
		EndRound();

		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.GiveCoins(CoinsCollectedThisRound);
		profile.RoundCompleted(HighestFloorLevelThisRound, ScoreThisRound, _topComboThisRound, CoinsCollectedThisRound);
		if (CoinsCollectedThisRound == 0)
		{
			profile.Stats.HighestFloorWithoutCoins = Mathf.Max(profile.Stats.HighestFloorWithoutCoins, HighestFloorLevelThisRound);
		}
		profile.StuntsProgress.IncreaseGamesPlayed();

		if (_leaderboardSubmitter == null)
		{
			_leaderboardSubmitter = new LeaderboardSubmitter();
		}
		_leaderboardSubmitter.SubmitTopFloor(HighestFloorLevelThisRound);
		_leaderboardSubmitter.SubmitCoinsCollected(CoinsCollectedThisRound);
		_leaderboardSubmitter.SubmitAlltimeCoinsCollected(profile.AlltimeCoinsCollected);
		_leaderboardSubmitter.FinishSubmit();

		PlayerProfileRegistry.Instance.SaveProfiles();

		// Stunts complete inside GameEnded, so this is read after it.
		PostGameParameters results = new PostGameParameters
		{
			floor = HighestFloorLevelThisRound,
			coinsCollected = CoinsCollectedThisRound,
			score = ScoreThisRound,
			numberOfCombos = _combosThisRound,
			rewardTokensCollected = _rewardTokensThisRound,
			completedStunts = StuntManager.HasCompletedStunts
		};
		if (results.rewardTokensCollected > 0)
		{
			MenuStateCollection.SwitchToState("RewardTokenCashin", results);
		}
		else if (results.completedStunts)
		{
			MenuStateCollection.SwitchToState("StuntCashin", results);
		}
		else
		{
			MenuStateCollection.SwitchToState("Postgame", results);
		}
	}

	/// <summary>
	/// The lowest floor still standing above the collapse height (the floors below it are set
	/// falling, and the line may have been pulled up past them).
	/// </summary>
	private Floor GetRescueFloor()
	{
		foreach (Floor floor in LevelGenerator.Floors)
		{
			if (floor.Height >= RisingDeathLine.FloorCollapseHeight && floor.IsInPlay && !floor.IsFalling && !floor.IsDisintegrated && floor.Width > 0)
			{
				return floor;
			}
		}
		return null;
	}

	/// <summary>
	/// The rescue booster is spent: the player is kicked up from pFloor.
	/// </summary>
	private void RescueFromDeath(Floor pFloor)
	{
		IngameBoosterTray.HideIcon(_rescueBoosterId);
		_rescueBoosterId = null;
		Player.Movement.PlaceOnFloor(pFloor);
		Player.Movement.JumpMaxHeight();
	}

	/// <summary>
	/// Stops the round: the player is frozen, the line stops, the powers end and GameEnded is
	/// raised.
	/// </summary>
	private void EndRound()
	{
		IsGameRunning = false;
		IsGameOver = true;
		Player.Movement.IsJumpFrozen = true;
		Player.Controller.IsControlFrozen = true;
		RisingDeathLine.StopRising();
		foreach (Power power in new List<Power>(Player.ActivePowers))
		{
			power.SwitchOff();
		}

		if (GameEnded != null)
		{
			GameEnded();
		}
	}
}
