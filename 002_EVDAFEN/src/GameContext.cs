using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Owner of one round: prepares the level, starts, pauses and ends the game, keeps the round's
/// counters and relays what happens to the player. Declared here with the members its callers use;
/// PrepareGame comes with [start], the rest with [round].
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
	public bool IsPaused { get; set; }

	public GameParameters CurrentGameParameters { get; private set; }
	public GameParameters NextGameParameters { get; set; }

	public Player Player { get; private set; }
	public ITowerLayout TowerLayout { get; private set; }
	public TrackingCamera TrackingCamera { get; private set; }
	public RisingDeathLine RisingDeathLine { get; private set; }
	public PickupGenerator PickupGenerator { get; private set; }
	public StuntManager StuntManager { get; private set; }
	public LevelGenerator LevelGenerator { get; private set; }

	public void AbortGame()
	{
	}

	public void FinishCountdown()
	{
	}

	public Floor GetLowestLivingFloor()
	{
		return null;
	}

	public bool GetWouldCauseGameRestart(GameParameters pParameters)
	{
		return false;
	}

	public void PrepareGame(GameParameters pParameters)
	{
	}

	public void StartGame(GameParameters pParameters)
	{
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
