/*
 * Counts collections of one pickup type across games; the saved count is loaded at game start,
 * incremented on each matching pickup and written back each time.
 */
using UnityEngine;

public class AccumulatePickupStunt : Stunt
{
	public EVDAFEN.Upgrades Pickup;
	public int PickupCount;

    private int _currentPickupCount;
	
	protected override void OnGameStarted()
	{
        _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
        _currentPickupCount = StuntsProgress.GetStuntProgress(Id);
	}
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
	}

    public override int GetPersistentProgressGoal()
    {
        return PickupCount;
    }
		
	private void OnCollectedPickup(EVDAFEN.Upgrades pPickup)
	{
		if(pPickup != Pickup)
		{
			return;
		}

        _currentPickupCount++;

        StuntsProgress.SetStuntProgress(Id, _currentPickupCount);

        // Progress is still saved after completion; only the Complete call is guarded.
        if(!IsCompleted && _currentPickupCount >= PickupCount)
        {
            Complete();
        }
	}
}
