/*
 * At game end, completes if this round's coin count is strictly greater than its highest floor
 * level.
 */
using UnityEngine;
 
public class MoreCoinsThanFloorStunt : Stunt
{
    protected override void OnGameStarted()
    {
    }
    
    protected override void OnGameEnded()
    {
        if(!IsCompleted && _gameContext.HighestFloorLevelThisRound < _gameContext.CoinsCollectedThisRound)
        {
            Complete();
        }
    }
}
