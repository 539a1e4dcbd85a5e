/*
 * Adds coin values to persistent progress, but only while a power of the configured kind is
 * switched on. Game start subscribes to power on and off events, and those handlers add or remove
 * the coin handler, so coins collected outside that window are ignored.
 */
using UnityEngine;

public class AccumulateCoinsStuntWithPowerup : Stunt
{
	public int CoinsToAccumulate;

    public PowerEnum PowerType;
	
	protected override void OnGameStarted()
	{
        _gameContext.PowerSwitchedOn += OnPowerSwitchedOn;
        _gameContext.PowerSwitchedOff += OnPowerSwitchedOff;
			
	}
	
	
	private void OnPowerSwitchedOn(Power pPower)
	{
		// Matches when the power's full runtime type name string equals the enum member's name.
		if(pPower.GetType().ToString() == PowerType.ToString())
		{
			_gameContext.CoinCollected += OnCoinCollected;
		}
	}

    private void OnPowerSwitchedOff(Power pPower)
	{
		if(pPower.GetType().ToString() == PowerType.ToString())
		{
			_gameContext.CoinCollected -= OnCoinCollected;
		}
	}

    protected override void OnGameEnded()
    {
        _gameContext.CoinCollected -= OnCoinCollected;
        _gameContext.PowerSwitchedOn -= OnPowerSwitchedOn;
        _gameContext.PowerSwitchedOff -= OnPowerSwitchedOff;
    }

    public override int GetPersistentProgressGoal()
    {
        return CoinsToAccumulate;
    }

    protected void OnCoinCollected(int pValue)
    {
        int newProgress = AddPersistentProgress(pValue);
		
        if(!IsCompleted && newProgress >= CoinsToAccumulate)
        {
            Complete();
        }
    }
}
