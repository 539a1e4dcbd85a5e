/*
 * Wall-walking powerup pickup and its per-level tuning data. Taking it logs a metric and, when
 * PowerupPrefab is set, reuses or creates the player's wall-walking power and switches it on with
 * the chosen level's duration, speed and coin-spawn mode. It can also add a coin magnet and a
 * coin-value doubler, both of which last only as long as that power.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WallWalkingUpgradeData
{
    public float Duration = 5.0f;
    public float Speed = 5.0f;
    public bool MediumMagnet = false;
    public bool DoubleCoinValue = false;
    public bool SpawnCoins = false;
    public bool SpawnRedCoins = false;
}

public class WallWalkingPickup : Pickup
{
    static WallWalkingPickup()
    {
        _metricEventParams = new Dictionary<string, string>();
        _metricEventParams.Add("Type", "WallWalking");
    }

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
            WallWalkingPower wallWalking = pTakingPlayer.GetComponentInChildren<WallWalkingPower>();
            // Unlike the umbrella, an existing power is kept and switched on again rather than
            // replaced.
            if (wallWalking == null)
            {
                wallWalking = Instantiate(PowerupPrefab) as WallWalkingPower;
                wallWalking.transform.parent = pTakingPlayer.transform;
                wallWalking.transform.localPosition = Vector3.zero;
            }

            WallWalkingUpgradeData data = GetUpgradeData(UpgradeData);

            wallWalking.RemoveCollidingPowerFromPlayer(pTakingPlayer);
            // The coin-spawn mode is 2 whenever SpawnRedCoins is set, whatever SpawnCoins says;
            // otherwise it is 1 for SpawnCoins and 0 for neither.
            wallWalking.SwitchOn(pTakingPlayer, data.Duration, data.Speed, data.SpawnRedCoins ? 2 : (data.SpawnCoins ? 1 : 0));

            if (data.MediumMagnet)
            {
                CoinMagnet magnet = CoinMagnet.Activate(pTakingPlayer, CoinMagnetEffectPrefab);
                magnet.TieToLifetime(wallWalking);
            }

            if (data.DoubleCoinValue)
            {
                // A new multiplier is instantiated on every pickup and parented to the player,
                // like the power.
                CoinMultiplierPower coinMultiplier = Instantiate(CoinValueEffectPrefab) as CoinMultiplierPower;
                coinMultiplier.transform.parent = pTakingPlayer.transform;
                coinMultiplier.SwitchOn(pTakingPlayer);
                coinMultiplier.TieToLifetime(wallWalking);
            }
        }
    }

    protected override void OnRestart()
    {
    }

    public override bool IsUnlocked
    {
        get
        {
            // An upgrade level of 0 means the powerup is locked.
            return GetUpgradeLevel<WallWalkingUpgradeData>() != 0;
        }
    }

    public override int GetLevel()
    {
        return GetUpgradeLevel<WallWalkingUpgradeData>();
    }

    public WallWalkingPower PowerupPrefab;
    public CoinMagnet CoinMagnetEffectPrefab;
    public CoinMultiplierPower CoinValueEffectPrefab;
    public WallWalkingUpgradeData[] UpgradeData;

    protected static Dictionary<string, string> _metricEventParams;
}
