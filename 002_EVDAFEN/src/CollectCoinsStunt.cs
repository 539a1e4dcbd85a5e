/*
 * Completes once this round's coin total reaches CoinsToCollect, but only if the named booster was
 * enabled at game start; an empty or null booster name waives that requirement.
 */
using EVDAFEN;
using UnityEngine;

public class CollectCoinsStunt : Stunt
{
    public int CoinsToCollect;
    public string RequiredBooster;

    protected bool _hasRequiredBooster;

    protected override void OnGameStarted()
    {
        if(!string.IsNullOrEmpty(RequiredBooster))
        {
            _hasRequiredBooster = _gameContext.CurrentGameParameters.HasEnabledBooster(RequiredBooster);
        }
        else
        {
            _hasRequiredBooster = true;
        }

        _gameContext.CoinCollected += OnCoinCollected;
    }

    protected override void OnGameEnded()
    {
        _gameContext.CoinCollected -= OnCoinCollected;
    }

    protected void OnCoinCollected(int pValue)
    {
        // Reads the round total rather than pValue, so coin values are not summed here.
        if(_hasRequiredBooster && !IsCompleted && _gameContext.CoinsCollectedThisRound >= CoinsToCollect)
        {
            Complete();
        }
    }
}
