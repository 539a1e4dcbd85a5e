using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the powers a pickup or a booster gives the player for a while (umbrella, wall walking,
/// cartwheel, magnets, coin multiplier, shortcut). A power is switched on for the context's player:
/// it is listed in the player's active powers and the context raises PowerSwitchedOn; switching it
/// off (safe to do twice) undoes that, raises PowerSwitchedOff and ends and destroys the powers
/// tied to its lifetime. Powers of one <see cref="PowerType"/> exclude each other. The context
/// switches off every power when the round ends.
/// </summary>
public abstract class Power : MonoBehaviour
{
	private GameContext _gameContext;
	private List<Power> _tiedPowers = new List<Power>();

	public PowerType PowerType { get; set; }

	/// <summary>
	/// True from SwitchOn until SwitchOff.
	/// </summary>
	protected bool IsOn
	{
		get { return _gameContext != null; }
	}

	protected void SwitchOn(GameContext pGameContext)
	{
		_gameContext = pGameContext;
		pGameContext.Player.AddActivePower(this);
		pGameContext.OnPowerSwitched(this, true);
	}

	/// <summary>
	/// A power that moved the player leaves the figure upright where the player stands.
	/// </summary>
	public virtual void SwitchOff()
	{
		if (_gameContext == null)
		{
			return;
		}
		GameContext context = _gameContext;
		_gameContext = null;
		context.Player.RemoveActivePower(this);
		if (PowerType == PowerType.Movement)
		{
			context.Player.Sprite.transform.localEulerAngles = Vector3.zero;
			context.Player.Sprite.transform.localPosition = Vector3.zero;
		}

		foreach (Power power in _tiedPowers)
		{
			power.SwitchOff();
			Destroy(power.gameObject);
		}
		_tiedPowers.Clear();
		context.OnPowerSwitched(this, false);
	}

	/// <summary>
	/// Switches off every other active power of the player that is of this power's type.
	/// </summary>
	public void RemoveCollidingPowerFromPlayer(Player pPlayer)
	{
		foreach (Power power in new List<Power>(pPlayer.ActivePowers))
		{
			if (power != this && power.PowerType == PowerType)
			{
				power.SwitchOff();
			}
		}
	}

	/// <summary>
	/// This power ends (and is destroyed) when pPower ends.
	/// </summary>
	public void TieToLifetime(Power pPower)
	{
		pPower._tiedPowers.Add(this);
	}
}
