/*
 * Counts collections of one pickup type within a single game, resetting at each game start, and
 * completes when the count reaches PickupCount, which may be any number; nothing is kept between
 * games.
 */
using EVDAFEN;
using UnityEngine;

public class PickupTwiceStunt : Stunt
{
	public Upgrades Pickup;
    public int PickupCount;

    private int _currentPickupCount;
	
	protected override void OnGameStarted()
	{
        _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;

        _currentPickupCount = 0;
	}
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
	}
		
	private void OnCollectedPickup(Upgrades pPickup)
	{
		if(pPickup != Pickup)
		{
			return;
		}

        _currentPickupCount++;
		
        if(!IsCompleted && _currentPickupCount >= PickupCount)
        {
            Complete();
        }
	}
}
