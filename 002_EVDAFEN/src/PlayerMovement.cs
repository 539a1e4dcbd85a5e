using System;
using UnityEngine;

/// <summary>
/// Moves the player: running, automatic jumps, landing on floors and dying below the death line.
/// Declared here with the members its callers use; its behaviour comes with [round]. The position is
/// the player's feet, the object's own position.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	public event Action Died;
	public event Action Jumped;
	public event Action<Floor> LandedOnFloor;
	public event Action<Floor> PlacedOnFloor;

	public GameContext GameContext
	{
		get { return GetComponent<Player>().GameContext; }
	}

	public Vector2 Position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
	}

	public Vector2 Velocity { get; set; }
	public float MaximumHorizontalSpeed { get; private set; }
	public bool IsJumpFrozen { get; set; }

	public void JumpMaxHeight()
	{
	}

	/// <summary>
	/// Stands the player still in the middle of the floor.
	/// </summary>
	public void PlaceOnFloor(Floor pFloor)
	{
		Velocity = Vector2.zero;
		Position = new Vector2((pFloor.Left + pFloor.Right) * 0.5f, pFloor.Height);

		if (PlacedOnFloor != null)
		{
			PlacedOnFloor(pFloor);
		}
	}
}
