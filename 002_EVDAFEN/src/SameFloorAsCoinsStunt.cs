/*
 * At game end, completes if the round's coin count exactly equals its highest floor level.
 */
using UnityEngine;
 
public class SameFloorAsCoinsStunt : Stunt
{
    protected override void OnGameStarted()
    {
    }
    
    protected override void OnGameEnded()
    {
        if(!IsCompleted && _gameContext.HighestFloorLevelThisRound == _gameContext.CoinsCollectedThisRound)
        {
            Complete();
        }
    }
}
