using UnityEngine;

/// <summary>
/// Base of the powers a pickup gives the player for a while (umbrella, wall walking, cartwheel,
/// magnets, coin multiplier, shortcut). Powers of one <see cref="PowerType"/> exclude each other.
/// Declared here with the members its callers use; its behaviour comes with [powers].
/// </summary>
public abstract class Power : MonoBehaviour
{
	public PowerType PowerType { get; set; }

	protected void SwitchOn(GameContext pGameContext)
	{
	}

	public virtual void SwitchOff()
	{
	}

	public void RemoveCollidingPowerFromPlayer(Player pPlayer)
	{
	}

	public void TieToLifetime(Power pPower)
	{
	}
}
