/*
 * Counts landings on floors whose level, optionally wrapped by RangeModulus, falls inside the
 * inclusive RangeMinimum to RangeMaximum range, and keeps the count as persistent progress loaded
 * at game start.
 */
using UnityEngine;

public class AccumulateFloorsWithinRangeStunt : Stunt
{
	public int FloorsToAccumulate;
    public int RangeModulus;
	public int RangeMinimum;
	public int RangeMaximum;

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
		
		int level = _gameContext.TowerLayout.GetFloorLevelAtHeight(pFloor.OriginalHeight);
		
		// A modulus of zero or less skips wrapping, so the range applies to the raw level; e.g.
		// modulus 10 maps level 23 to 3, which passes a 0 to 5 range.
		if(RangeModulus > 0)
		{
			level %= RangeModulus;
		}
		
		if(level < RangeMinimum || level > RangeMaximum)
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
