/*
 * Counts landings on floors that carry every component type named in SpecialFloorTypesRequired and
 * completes at Floors. With InARow, any non-matching landing resets the count and the seen list,
 * and a floor already counted in the current run is ignored. With Accumulate, the count starts
 * from persistent progress and is saved back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpOnSpecialFloorsStunt : Stunt
{
    public string[] SpecialFloorTypesRequired;
    public int Floors;
    public bool InARow;
    public bool Accumulate;

    protected List<Floor> _recentlyJumpedFloors = new List<Floor>();
    protected int _floorsJumped;
		
	protected override void OnGameStarted()
	{
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
        _floorsJumped = 0;

        if(Accumulate)
        {
            _floorsJumped = StuntsProgress.GetStuntProgress(Id);
        }
	}

    public override int GetPersistentProgressGoal()
    {
        if(Accumulate)
        {
            return Floors;
        }

        return 0;
    }
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
	}
	
	protected void OnLanded(Floor pFloor)
	{
		if(IsCompleted)
		{
			return;
		}
		
		foreach(string type in SpecialFloorTypesRequired)
		{
			// GetComponent by type name gives null when that component is absent; an empty
			// required list lets every floor match.
			if(pFloor.GetComponent(type) == null)
			{
				if(InARow)
				{
					_floorsJumped = 0;
                    _recentlyJumpedFloors.Clear();
				}
				
				return;
			}
		}
        
		if(InARow)
		{
			//Checking that we haven't jumped on the same falling floor more than once
			if(_recentlyJumpedFloors.Contains(pFloor))
			{
				return;
			}

            _recentlyJumpedFloors.Add(pFloor);
		}

        _floorsJumped++;

        if(Accumulate)
        {
            StuntsProgress.SetStuntProgress(Id, _floorsJumped);
        }
		
		if(_floorsJumped >= Floors)
		{
			Complete();
		}
	}

}
