/*
 * Counts reward tokens collected within a single game, resetting to zero at each game start, and
 * completes when the count reaches PickupCount; nothing is saved between games.
 */
using EVDAFEN;
using UnityEngine;

public class PickupRewardTokensStunt : Stunt
{
    public int PickupCount;

    private int _currentPickupCount;

    protected override void OnGameStarted()
    {
        _gameContext.Player.PickupCollector.CollectedRewardToken += OnCollectedToken;

        _currentPickupCount = 0;
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.PickupCollector.CollectedRewardToken -= OnCollectedToken;
    }

    private void OnCollectedToken()
    {
        _currentPickupCount++;
        
        if(!IsCompleted && _currentPickupCount >= PickupCount)
        {
            Complete();
        }
    }
}
