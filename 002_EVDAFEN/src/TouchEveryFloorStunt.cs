/*
 * Records each distinct floor level landed on this game, from 1 up to FloorToReach plus the start
 * floor, in a hashtable keyed by level.
 */
using EVDAFEN;
using UnityEngine;
 
public class TouchEveryFloorStunt : Stunt
{
	public int FloorToReach;
	
	private System.Collections.Hashtable _touchedFloors;

	protected override void OnGameStarted()
	{
		_touchedFloors = new System.Collections.Hashtable(FloorToReach);
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;
	}
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
		_touchedFloors = null;
	}
	
	protected void OnLanded(Floor pFloor)
	{
		if(IsCompleted)
		{
			return;
		}
		
		int level = pFloor.OriginalLevel;
		
		if(level > FloorToReach + _gameContext.TowerLayout.StartFloor)
		{
			return;
		}

        if(level < 1)
        {
            return;
        }
		
		_touchedFloors[level] = true;

		// Completes two short of FloorToReach distinct levels; e.g. FloorToReach 10 completes
		// after 8 different levels, and repeats are not counted.
		if(_touchedFloors.Count >= FloorToReach - 2)
		{
			Complete();
		}
	}
}
