/*
 * Grants the extra-jumping power when the player takes this pickup, using the player's Cartwheel
 * upgrade level. The power lives as a component under the player. An existing one is reused;
 * otherwise the prefab is instantiated and placed at the player's origin.
 * RemoveCollidingPowerFromPlayer is called on the power before SwitchOn receives the level's data.
 * The metrics event is logged even when no prefab is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CartwheelPickup : Pickup
{
    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string>() { { "Type", "Cartwheel" } };

    public AudioClip AdditionalPickupSound;
    public CartwheelUpgradeData[] UpgradeData;

    public ExtraJumpingPower PowerupPrefab;

    private void Awake()
    {
        base.Awake();

        _collisionRadius = 1.6f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("Power_Up_Taken", _metricEventParams);
        
        if (PowerupPrefab != null)
        {
            // Reusing the child already on the player means a second pickup feeds the same
            // instance instead of adding another copy.
            ExtraJumpingPower powerup = pTakingPlayer.GetComponentInChildren<ExtraJumpingPower>();

            if (powerup == null)
            {
                powerup = (ExtraJumpingPower)Instantiate(PowerupPrefab);
                powerup.transform.parent = pTakingPlayer.transform;
                powerup.transform.localPosition = Vector3.zero;
            }

            CartwheelUpgradeData data = GetUpgradeData<CartwheelUpgradeData>(UpgradeData);

            powerup.RemoveCollidingPowerFromPlayer(pTakingPlayer);
            powerup.SwitchOn(pTakingPlayer, data);

            EVDAFEN.Audio.Play("cartwheel_pickup", AdditionalPickupSound, transform.position);
        }
    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked
    {
        get
        {
            return GetUpgradeLevel<CartwheelUpgradeData>() != 0;
        }
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<CartwheelUpgradeData>();
    }
}
