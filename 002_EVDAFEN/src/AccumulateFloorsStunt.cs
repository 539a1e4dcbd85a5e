/*
 * Tracks total floors climbed across games as persistent progress. The saved value is read once at
 * game start, and each landing rewrites progress as that base plus this round's climb above the
 * start floor.
 */
using UnityEngine;

public class AccumulateFloorsStunt : Stunt
{
	public int FloorsToAccumulate;

    private int _floorsJumpedBeforeThisGame;
	
	protected override void OnGameStarted()
	{
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
        _floorsJumpedBeforeThisGame = StuntsProgress.GetStuntProgress(Id);
	}
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
	}

    public override int GetPersistentProgressGoal()
    {
        return FloorsToAccumulate;
    }

    protected void OnLandedOnFloor(Floor pFloor)
    {
        if(IsCompleted)
        {
            return;
        }

        // E.g. saved 10, start floor 5, highest 12 gives 7 + 10 = 17; the max keeps the round's
        // part at 0 before the player climbs.
        int totalFloorsJumped = Mathf.Max(0, _gameContext.HighestFloorLevelThisRound - _gameContext.TowerLayout.StartFloor) + _floorsJumpedBeforeThisGame;

        StuntsProgress.SetStuntProgress(Id, totalFloorsJumped);
		
        if(totalFloorsJumped >= FloorsToAccumulate)
        {
            Complete();
        }
    }
}
