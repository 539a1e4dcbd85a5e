/*
 * Starts a coin magnet on the player when this pickup is taken, using the Magnet upgrade level.
 * Each pickup instantiates a new magnet under the player. RemoveCollidingPowerFromPlayer is called
 * on it before SwitchOn, which receives the level data and a fixed 100. Without a prefab, only an
 * error is logged, after the metrics event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagnetPickup : Pickup
{
    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string>() { { "Type", "Magnet" } };

    public PowerupCoinMagnet PowerupEffectPrefab;
    public MagnetUpgradeData[] UpgradeData;

    private void Awake()
    {
        base.Awake();

        _collisionRadius = 1.6f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("Power_Up_Taken", _metricEventParams);
        
        if (PowerupEffectPrefab == null)
        {
            Debug.LogError("Can't create magnet effect - no effect prefab assigned");
        }
        else
        {
            // Unlike the cartwheel pickup, no existing magnet child is looked up, so each pickup
            // creates a fresh instance.
            PowerupCoinMagnet powerup = (PowerupCoinMagnet)Instantiate(PowerupEffectPrefab);
            powerup.transform.parent = pTakingPlayer.transform;
            powerup.transform.localPosition = Vector3.zero;

            MagnetUpgradeData data = GetUpgradeData<MagnetUpgradeData>(UpgradeData);
            powerup.RemoveCollidingPowerFromPlayer(pTakingPlayer);
            powerup.SwitchOn(pTakingPlayer, data, 100.0f);
        }
    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked
    {
        get
        {
            return GetUpgradeLevel<MagnetUpgradeData>() != 0;
        }
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<MagnetUpgradeData>();
    }
}
