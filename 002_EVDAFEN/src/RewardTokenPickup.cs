/*
 * Reward token pickup with a 2-unit collision radius that is always unlocked at level 1; taking it
 * logs a metric event with no parameters and notifies the player's pickup collector.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardTokenPickup : Pickup
{
    private void Awake()
    {
        base.Awake();
        _collisionRadius = 2.0f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("Reward_Token_Taken", _metricEventParams);

        pTakingPlayer.PickupCollector.OnRewardTokenCollected();
    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked
    {
        get
        {
            return true;
        }
    }

    public override int GetLevel()
    {
        return 1;
    }

    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string>();
}
