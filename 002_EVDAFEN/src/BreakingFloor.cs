/*
 * When a player lands on the attached floor, the floor breaks at once; the handler is unsubscribed
 * on destruction.
 */
using UnityEngine;

public class BreakingFloor : SpecialFloorBehavior
{
	protected void Start()
	{
		_myFloor.PlayerLandedOn += OnPlayerLandedOn;
	}
	
	protected void OnDestroy()
	{
		if (_myFloor) {
			_myFloor.PlayerLandedOn -= OnPlayerLandedOn;
		}
	}

	protected void OnPlayerLandedOn(Player pPlayer)
	{
		_myFloor.Break();
	}
}
