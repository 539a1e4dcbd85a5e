/*
 * Counts the death line's speed-ups in each game and stores, for each speed-up number, the highest
 * floor the player had reached, in the active profile's stats.
 */
using UnityEngine;
using EVDAFEN;

public class SpeedupRecordDetector : MonoBehaviour
{
    public RisingDeathLine RisingDeathLine;
    public GameContext GameContext;

    protected int _speedIncreaseNumber;

	// Use this for initialization
	protected void Start ()
    {
	    GameContext.GameStarted += OnGameStarted;
        RisingDeathLine.SpeedIncreased += OnSpeedIncreased;
	}

    protected void OnGameStarted()
    {
        // Reset here so numbering starts again at 1 each game.
        _speedIncreaseNumber = 0;
    }

    protected void OnSpeedIncreased()
    {
        _speedIncreaseNumber++;
        var floorReached = GameContext.HighestFloorLevelThisRound;
        PlayerProfileRegistry.Instance.ActiveProfile.Stats.RegisterHighestFloorOnSpeedupRecord(_speedIncreaseNumber, floorReached);
    }
}
