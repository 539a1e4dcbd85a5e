using EVDAFEN;
using UnityEngine;

/// <summary>
/// The magnet powerup: a coin magnet for the upgrade's duration with its reach; the super strong
/// option pulls SuperStrongFactor times as hard, and the double coin option doubles the coins'
/// value while it is on. Each pickup makes a new one, which destroys itself when it ends. Keeps
/// the profile's record of coins collected with one magnet.
/// </summary>
public class PowerupCoinMagnet : CoinMagnet
{
	public float SuperStrongFactor = 2f;

	private float _timeLeft;
	private int _coinValueFactor;
	private int _coinsCollected;

	public void SwitchOn(Player pPlayer, MagnetUpgradeData pData, float pAttractAcceleration)
	{
		SwitchOn(pPlayer);
		AttractRadius = pData.AttractRadius;
		AttractAcceleration = pData.SuperStrong ? pAttractAcceleration * SuperStrongFactor : pAttractAcceleration;
		_timeLeft = pData.Duration;
		_coinsCollected = 0;
		_coinValueFactor = pData.DoubleCoin ? 2 : 1;
		pPlayer.PickupCollector.AddCoinValueFactor(_coinValueFactor);
		pPlayer.PickupCollector.CollectedCoin += OnCoinCollected;
	}

	protected override void Update()
	{
		if (_player == null || _player.GameContext.IsPaused)
		{
			return;
		}

		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0f)
		{
			SwitchOff();
			return;
		}
		base.Update();
	}

	public override void SwitchOff()
	{
		if (_player != null)
		{
			_player.PickupCollector.RemoveCoinValueFactor(_coinValueFactor);
			_player.PickupCollector.CollectedCoin -= OnCoinCollected;
			PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
			stats.MostCoinsUsingMagnet = Mathf.Max(stats.MostCoinsUsingMagnet, _coinsCollected);
			Destroy(gameObject);
		}
		base.SwitchOff();
	}

	private void OnCoinCollected(int pValue)
	{
		_coinsCollected += pValue;
	}
}
