using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The climbing player: ties together its movement, controls, body sprite, pickup collector and the
/// powers that are on, and chooses the body's clip. The parts are components on the player's
/// object, found on first use, since other components reach them from their own Awake.
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// Below this horizontal speed the figure keeps facing the way it faced.
	/// </summary>
	private const float TurnSpeed = 0.1f;

	public GameContext GameContext;

	private PlayerMovement _movement;
	private PlayerController _controller;
	private PlayerBodySprite _sprite;
	private PickupCollector _pickupCollector;
	private List<Power> _activePowers = new List<Power>();
	private PlayerBodySprite.BodySpriteClipId? _shownClip;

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

	/// <summary>
	/// The powers that are on, oldest first.
	/// </summary>
	public IEnumerable<Power> ActivePowers
	{
		get { return _activePowers; }
	}

	/// <summary>
	/// For a power switching on; adding one that is on already does nothing.
	/// </summary>
	public void AddActivePower(Power pPower)
	{
		if (!_activePowers.Contains(pPower))
		{
			_activePowers.Add(pPower);
		}
	}

	/// <summary>
	/// For a power switching off; one that is not on is ignored.
	/// </summary>
	public void RemoveActivePower(Power pPower)
	{
		_activePowers.Remove(pPower);
	}

	/// <summary>
	/// Walks on a floor and shows the big jump in the air, facing the way it runs, unless a power
	/// that moves the player shows the figure its own way.
	/// </summary>
	protected void LateUpdate()
	{
		foreach (Power power in _activePowers)
		{
			if (power != null && power.PowerType == PowerType.Movement)
			{
				_shownClip = null;
				return;
			}
		}

		PlayerBodySprite.BodySpriteClipId clip = Movement.IsGrounded ? PlayerBodySprite.BodySpriteClipId.Walk : PlayerBodySprite.BodySpriteClipId.Huge;
		if (_shownClip != clip)
		{
			_shownClip = clip;
			Sprite.Play(clip);
		}
		if (Mathf.Abs(Movement.Velocity.x) > TurnSpeed)
		{
			Sprite.IsMirrored = Movement.Velocity.x < 0f;
		}
	}
}
