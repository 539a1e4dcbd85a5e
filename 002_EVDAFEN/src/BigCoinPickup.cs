/*
 * Awards coins when the player takes this large coin, with the amount chosen by the player's
 * BigCoin upgrade level. Pickup.Take calls OnPickup only while IsUnlocked holds, which means the
 * level is nonzero, so the upgrade lookup there finds an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigCoinPickup : Pickup
{
    public AudioClip AdditionalPickupSound;
    public BigCoinUpgradeData[] UpgradeData;

    protected static Dictionary<string, string> _metricEventParams = new Dictionary<string, string>() { { "Type", "BigCoin" } };

    private void Awake()
    {
        base.Awake();

        // Wider than the 1.0 radius that plain coins use.
        _collisionRadius = 1.6f;
    }

    protected override void OnPickup(Player pTakingPlayer)
    {
        EVDAFEN.IcyTowerMetrics.LogEvent("Power_Up_Taken", _metricEventParams);
        
        BigCoinUpgradeData data = GetUpgradeData<BigCoinUpgradeData>(UpgradeData);
        pTakingPlayer.PickupCollector.OnCoinCollected(data.Coins);

        EVDAFEN.Audio.Play("bigcoin_pickup", AdditionalPickupSound, transform.position);
    }

    public override bool IsUnlocked
    {
        get
        {
            return GetUpgradeLevel<BigCoinUpgradeData>() != 0;
        }
    }

    protected override void OnRestart()
    {
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<BigCoinUpgradeData>();
    }
}
