using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Owner of one round: prepares the level, starts, pauses and ends the game, keeps the round's
/// counters and relays what happens to the player. Declared here with the members its callers use;
/// preparing the level comes with [start], the round itself with [round]. The scene sets the
/// references below.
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

	/// <summary>
	/// How far above the start floor PrepareGame has the level generated before the player is
	/// placed.
	/// </summary>
	public float PreparedLevelHeight = 30f;

	private bool _isPaused;
	/// <summary>
	/// True from PrepareGame until a round starts on the prepared level.
	/// </summary>
	private bool _isPrepared;

	public void AbortGame()
	{
	}

	public void FinishCountdown()
	{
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
	}

	private void OnPreparedFloorsReady()
	{
		LevelGenerator.AllFloorsReady -= OnPreparedFloorsReady;

		Player.Movement.PlaceOnFloor(GetLowestLivingFloor());
		TrackingCamera.SnapToTarget();
		LoadingScreen.Instance.Hide();
	}

	public void StartGame(GameParameters pParameters)
	{
		// The prepared level is played from here on, so the next start prepares a new one.
		_isPrepared = false;
	}

	public void ResumeGame()
	{
	}

	public void TryPause()
	{
	}

	public void DeactivateCoinPattern(PowerupSpecialCoinPattern pPattern)
	{
	}
}
