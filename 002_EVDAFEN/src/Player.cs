using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The climbing player: ties together its movement, controls, body sprite, pickup collector and the
/// powers that are on. Declared here with the members its callers use; its behaviour comes with
/// [round]. The parts are components on the player's object, found on first use, since other
/// components reach them from their own Awake.
/// </summary>
public class Player : MonoBehaviour
{
	public GameContext GameContext;

	private PlayerMovement _movement;
	private PlayerController _controller;
	private PlayerBodySprite _sprite;
	private PickupCollector _pickupCollector;

	public PlayerMovement Movement
	{
		get { return _movement != null ? _movement : (_movement = GetComponent<PlayerMovement>()); }
	}

	public PlayerController Controller
	{
		get { return _controller != null ? _controller : (_controller = GetComponent<PlayerController>()); }
	}

	public PlayerBodySprite Sprite
	{
		get { return _sprite != null ? _sprite : (_sprite = GetComponentInChildren<PlayerBodySprite>()); }
	}

	public PickupCollector PickupCollector
	{
		get { return _pickupCollector != null ? _pickupCollector : (_pickupCollector = GetComponent<PickupCollector>()); }
	}

	public IEnumerable<Power> ActivePowers
	{
		get { return new Power[0]; }
	}
}
