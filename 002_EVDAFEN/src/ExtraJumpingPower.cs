using UnityEngine;

/// <summary>
/// The cartwheel: the player's next jumps (PowerJumpCount of them) each go Floors floors higher
/// than they would; the power ends on the landing after the last. With the medium magnet a coin
/// magnet is on as long as the cartwheel. Switched on again, it starts over.
/// </summary>
public class ExtraJumpingPower : Power
{
	/// <summary>
	/// The magnet the medium magnet option switches on.
	/// </summary>
	public CoinMagnet CoinMagnetPrefab;

	private Player _player;
	private int _jumpsLeft;
	private float _extraHeight;

	protected void Awake()
	{
		PowerType = PowerType.Movement;
	}

	public void SwitchOn(Player pPlayer, CartwheelUpgradeData pData)
	{
		if (_player != null)
		{
			SwitchOff();
		}
		SwitchOn(pPlayer.GameContext);
		_player = pPlayer;
		_jumpsLeft = pData.PowerJumpCount;
		_extraHeight = pPlayer.GameContext.TowerLayout.GetHeightAtFloorLevel(pData.Floors, true) - pPlayer.GameContext.TowerLayout.GetHeightAtFloorLevel(0, true);
		pPlayer.Movement.Jumped += OnJumped;
		pPlayer.Movement.LandedOnFloor += OnLandedOnFloor;
		pPlayer.Sprite.Play(PlayerBodySprite.BodySpriteClipId.Huge);
		if (pData.MediumMagnet)
		{
			CoinMagnet.Activate(pPlayer, CoinMagnetPrefab).TieToLifetime(this);
		}
	}

	public override void SwitchOff()
	{
		if (_player != null)
		{
			_player.Movement.Jumped -= OnJumped;
			_player.Movement.LandedOnFloor -= OnLandedOnFloor;
			_player = null;
		}
		base.SwitchOff();
	}

	/// <summary>
	/// The take-off speed grows so that the jump rises the extra height on top of its own.
	/// </summary>
	private void OnJumped()
	{
		if (_jumpsLeft > 0)
		{
			_jumpsLeft--;
			PlayerMovement movement = _player.Movement;
			float speed = (float)System.Math.Sqrt(movement.Velocity.y * movement.Velocity.y + 2f * movement.Gravity * _extraHeight);
			movement.Velocity = new Vector2(movement.Velocity.x, speed);
		}
	}

	private void OnLandedOnFloor(Floor pFloor)
	{
		if (_jumpsLeft == 0)
		{
			SwitchOff();
		}
	}
}
