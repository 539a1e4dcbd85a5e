/*
 * Umbrella powerup pickup and its per-level tuning data. Taking it logs a metric, replaces any
 * umbrella power already on the player with a fresh PowerupPrefab instance, and switches it on
 * with the height, speed and magnet values chosen from UpgradeData. It counts as unlocked only
 * when its upgrade level is not 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UmbrellaUpgradeData
{
    public float Height = 35.0f;
    public float Speed = 45.0f;
    public bool MediumMagnet = false;
}

public class UmbrellaPickup : Pickup
{
    static UmbrellaPickup()
    {
        _metricEventParams = new Dictionary<string, string>();
        // The static constructor fills this once, so every umbrella pickup logs the same Type
        // parameter.
        _metricEventParams.Add("Type", "Umbrella");
    }

    private void Awake()
    {
        base.Awake();
        _collisionRadius = 1.6f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("Power_Up_Taken", _metricEventParams);

        UmbrellaPower umbrella = pTakingPlayer.GetComponentInChildren<UmbrellaPower>();
        if (umbrella != null)
        {
            // The old power is switched off first so it stops acting at once, since Destroy only
            // takes effect at the end of the frame.
            umbrella.SwitchOff();
            GameObject.Destroy(umbrella.gameObject);
        }

        umbrella = Instantiate(PowerupPrefab) as UmbrellaPower;
        umbrella.transform.parent = pTakingPlayer.transform;

        UmbrellaUpgradeData data = GetUpgradeData(UpgradeData);

        umbrella.RemoveCollidingPowerFromPlayer(pTakingPlayer);
        umbrella.SwitchOn(pTakingPlayer, data.Height, data.Speed, data.MediumMagnet, true);
    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked
    {
        get
        {
            return GetUpgradeLevel<UmbrellaUpgradeData>() != 0;
        }
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<UmbrellaUpgradeData>();
    }

    public UmbrellaPower PowerupPrefab;
    public UmbrellaUpgradeData[] UpgradeData;

    protected static Dictionary<string, string> _metricEventParams;
}
