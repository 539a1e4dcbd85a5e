/*
 * Requires the profile to own each listed upgrade at or above its minimum level when a game
 * starts. If any falls short, the stunt does nothing that game. Otherwise it completes at once,
 * or, with RequirePickup, subscribes to pickups and completes once every listed upgrade has been
 * picked up that round.
 */
using System;
using EVDAFEN;
using UnityEngine;

[Serializable]
public class NeededUpgrade
{
    public Upgrades Upgrade;
    public int MinimumLevel;
    [HideInInspector]
    public bool HasPickedUp;
}

public class PlayWithUpgradeStunt : Stunt
{
    public NeededUpgrade[] NeededUpgrades;
    public bool RequirePickup;

    protected override void OnGameStarted()
    {
        foreach(var neededUpgrade in NeededUpgrades)
        {
            neededUpgrade.HasPickedUp = false;
            // Returning on the first upgrade that falls short leaves the pickup handler
            // unsubscribed, so the stunt cannot progress this game.
            if(PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.GetLevel(neededUpgrade.Upgrade) < neededUpgrade.MinimumLevel)
            {
                return;
            }
        }

        if(RequirePickup)
        {
            _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
        }
        else
        {
            if(!IsCompleted)
            {
                Complete();
            }
        }
    }

    private void OnCollectedPickup(Upgrades pPickup)
    {
        if(!IsCompleted)
        {
            foreach(var neededUpgrade in NeededUpgrades)
            {
                if(neededUpgrade.Upgrade == pPickup)
                {
                    // The flag is cleared at each game start, so every pickup must come in the
                    // same round.
                    neededUpgrade.HasPickedUp = true;
                }
            }

            foreach(var neededUpgrade in NeededUpgrades)
            {
                if(!neededUpgrade.HasPickedUp)
                {
                    return;
                }
            }

            Complete();
        }
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
    }
}
