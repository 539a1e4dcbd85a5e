/*
 * Completes on a landing once this round's highest floor reaches FloorToReach, but only until the
 * rising death line has sped up CollapseIndex times; both handlers are then removed for the rest
 * of the game. Offered only when the profile's start floor is below the target.
 */
using EVDAFEN;
using UnityEngine;
 
public class ReachFloorBeforeCollapseStunt : Stunt
{
    public int FloorToReach;
    public int CollapseIndex;

    protected int _increasesSeen;

    public override bool IsAvailable
    {
        get
        {
            return PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.StartFloor < FloorToReach;
        }
    }

    protected override void OnGameStarted()
    {
        _increasesSeen = 0;
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;
        _gameContext.RisingDeathLine.SpeedIncreased += OnSpeedIncreased;
    }

    protected void Cleanup()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
        _gameContext.RisingDeathLine.SpeedIncreased -= OnSpeedIncreased;
    }

    protected override void OnGameEnded()
    {
        Cleanup();
    }
    
    protected void OnLanded(Floor pFloor)
    {
        if(_gameContext.HighestFloorLevelThisRound >= FloorToReach)
        {
            Complete();
        }
    }

    protected void OnSpeedIncreased()
    {
        _increasesSeen++;

        // E.g. with CollapseIndex 2, the second speed increase stops tracking; a value of 0 or
        // less stops it at the first.
        if(_increasesSeen >= CollapseIndex)
        {
            Cleanup();
        }
    }
}
