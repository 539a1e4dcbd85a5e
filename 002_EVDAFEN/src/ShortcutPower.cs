using EVDAFEN;
using UnityEngine;

/// <summary>
/// The shortcut (rocket) booster's climb: the player flies straight up a number of floors at
/// ClimbSpeed, steering as usual, through the columns of coins of the context's ShortcutFinder
/// coin pattern; at the top it goes on with a full jump's speed at most, the booster is spent
/// (its tray icon hides) and the power destroys itself.
/// </summary>
public class ShortcutPower : Power
{
	/// <summary>
	/// Climbing speed, units per second.
	/// </summary>
	public float ClimbSpeed = 100f;

	private Player _player;
	private float _endHeight;
	private string _boosterId;

	protected void Awake()
	{
		PowerType = PowerType.Movement;
	}

	public void SwitchOn(Player pPlayer, int pFloors, string pBoosterId)
	{
		SwitchOn(pPlayer.GameContext);
		_player = pPlayer;
		_boosterId = pBoosterId;
		ITowerLayout layout = pPlayer.GameContext.TowerLayout;
		float height = pPlayer.Movement.Position.y;
		_endHeight = layout.GetHeightAtFloorLevel(layout.GetFloorLevelAtHeight(height) + pFloors);
		pPlayer.GameContext.ActivateCoinPattern(PowerupSpecialCoinPattern.ShortcutFinder, _endHeight - height);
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
			movement.Velocity = new Vector2(movement.Velocity.x, Mathf.Min(movement.Velocity.y, movement.MaximumJumpSpeed));
			SwitchOff();
			return;
		}
		movement.Velocity = new Vector2(movement.Velocity.x, ClimbSpeed);
	}

	public override void SwitchOff()
	{
		if (_player != null)
		{
			_player.GameContext.DeactivateCoinPattern(PowerupSpecialCoinPattern.ShortcutFinder);
			_player.GameContext.IngameBoosterTray.HideIcon(_boosterId);
			_player = null;
			Destroy(gameObject);
		}
		base.SwitchOff();
	}
}
