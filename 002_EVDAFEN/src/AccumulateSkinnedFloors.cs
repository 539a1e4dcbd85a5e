/*
 * Counts landings on floors whose SkinId equals the configured one, keeping the running count as
 * persistent progress loaded at game start.
 */
using UnityEngine;

public class AccumulateSkinnedFloors : Stunt
{
	public int FloorsToAccumulate;
	public string SkinId;
	
	private int _accumulatedFloors;

	protected override void OnGameStarted()
	{
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
		
		_accumulatedFloors = StuntsProgress.GetStuntProgress(Id);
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
		
		// Every matching landing counts, including repeat landings on the same floor; a null
		// SkinId matches only floors whose SkinId is also null.
		if(pFloor.SkinId != SkinId)
		{
			return;
		}
		
		_accumulatedFloors++;
		
        StuntsProgress.SetStuntProgress(Id, _accumulatedFloors);
		
		if(_accumulatedFloors >= FloorsToAccumulate)
        {
            Complete();
        }
    }
}
