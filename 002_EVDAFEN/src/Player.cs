using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The climbing player: ties together its movement, controls, body sprite, pickup collector and the
/// powers that are on. Declared here with the members its callers use; its behaviour comes with
/// [round].
/// </summary>
public class Player : MonoBehaviour
{
	public GameContext GameContext { get; private set; }
	public PlayerMovement Movement { get; private set; }
	public PlayerController Controller { get; private set; }
	public PlayerBodySprite Sprite { get; private set; }
	public PickupCollector PickupCollector { get; private set; }

	public IEnumerable<Power> ActivePowers
	{
		get { return new Power[0]; }
	}
}
