using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Takes the pickups the player touches and reports coins, powerups and reward tokens. Declared here
/// with the members its callers use; its behaviour comes with [round].
/// </summary>
public class PickupCollector : MonoBehaviour
{
	public event Action<int> CollectedCoin;
	public event Action<Upgrades> CollectedPowerup;
	public event Action CollectedRewardToken;

	public int CoinValueMultiplier { get; private set; }

	public void OnCoinCollected(int pValue)
	{
	}

	public void OnRewardTokenCollected()
	{
	}
}
