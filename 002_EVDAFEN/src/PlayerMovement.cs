using System;
using UnityEngine;

/// <summary>
/// Moves the player: running, automatic jumps, landing on floors and dying below the death line.
/// Declared here with the members its callers use; its behaviour comes with [round].
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	public event Action Died;
	public event Action Jumped;
	public event Action<Floor> LandedOnFloor;
	public event Action<Floor> PlacedOnFloor;

	public GameContext GameContext { get; private set; }
	public Vector2 Position { get; set; }
	public Vector2 Velocity { get; set; }
	public float MaximumHorizontalSpeed { get; private set; }
	public bool IsJumpFrozen { get; set; }

	public void JumpMaxHeight()
	{
	}

	public void PlaceOnFloor(Floor pFloor)
	{
	}
}
