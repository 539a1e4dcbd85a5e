using EVDAFEN;
using UnityEngine;

/// <summary>
/// The umbrella: the player floats straight up for a height at a speed, steering as usual, then
/// goes on with a standing jump's speed at most; with the medium magnet a coin magnet is on as long
/// as the umbrella. Keeps the profile's record of coins collected under one umbrella.
/// </summary>
public class UmbrellaPower : Power
{
	/// <summary>
	/// The magnet the medium magnet option switches on.
	/// </summary>
	public CoinMagnet CoinMagnetPrefab;

	private Player _player;
	private float _endHeight;
	private float _speed;
	private int _coinsCollected;

	protected void Awake()
	{
		PowerType = PowerType.Movement;
	}

	/// <summary>
	/// pFlag: the pickups always pass true; nothing in the code shows what false would change, so it
	/// is not used.
	/// </summary>
	public void SwitchOn(Player pPlayer, float pHeight, float pSpeed, bool pMediumMagnet, bool pFlag)
	{
		SwitchOn(pPlayer.GameContext);
		_player = pPlayer;
		_endHeight = pPlayer.Movement.Position.y + pHeight;
		_speed = pSpeed;
		_coinsCollected = 0;
		pPlayer.PickupCollector.CollectedCoin += OnCoinCollected;
		pPlayer.Sprite.Play(PlayerBodySprite.BodySpriteClipId.Huge);
		if (pMediumMagnet)
		{
			CoinMagnet.Activate(pPlayer, CoinMagnetPrefab).TieToLifetime(this);
		}
	}

	protected void Update()
	{
		if (_player == null || _player.GameContext.IsPaused)
		{
			return;
		}

		PlayerMovement movement = _player.Movement;
		if (movement.Position.y >= _endHeight)
		{
			movement.Velocity = new Vector2(movement.Velocity.x, Mathf.Min(movement.Velocity.y, movement.MinimumJumpSpeed));
			SwitchOff();
			return;
		}
		movement.Velocity = new Vector2(movement.Velocity.x, _speed);
	}

	public override void SwitchOff()
	{
		if (_player != null)
		{
			_player.PickupCollector.CollectedCoin -= OnCoinCollected;
			PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
			stats.MostCoinsUsingUmbrella = Mathf.Max(stats.MostCoinsUsingUmbrella, _coinsCollected);
			_player = null;
		}
		base.SwitchOff();
	}

	private void OnCoinCollected(int pValue)
	{
		_coinsCollected += pValue;
	}
}
