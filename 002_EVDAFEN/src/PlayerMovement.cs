using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Moves the player: running by the controller's axis between the tower's walls, an automatic jump
/// on every landing that goes higher the faster the player runs, landing on floors from above,
/// riding moving and falling floors, and dying below the death line. The position is the player's
/// feet, the object's own position. Stands still while the game is paused.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	/// <summary>
	/// Downward acceleration, units per second squared.
	/// </summary>
	public float Gravity = 50f;

	/// <summary>
	/// Horizontal acceleration at full steering, units per second squared.
	/// </summary>
	public float HorizontalAcceleration = 30f;

	/// <summary>
	/// Slowing down while not steered, units per second squared.
	/// </summary>
	public float Friction = 20f;

	/// <summary>
	/// Fastest run, units per second.
	/// </summary>
	public float MaximumHorizontalSpeed = 16f;

	/// <summary>
	/// Take-off speed standing still (25 gives a little over one floor of 4.71).
	/// </summary>
	public float MinimumJumpSpeed = 25f;

	/// <summary>
	/// Take-off speed at full run and of JumpMaxHeight (44 gives 19.4 units, so a full-speed jump
	/// clears the two missing floors above the start but stays under the five floors the death
	/// line waits for).
	/// </summary>
	public float MaximumJumpSpeed = 44f;

	/// <summary>
	/// Share of the speed kept, turned around, when running into a wall.
	/// </summary>
	public float WallBounce = 1f;

	private Floor _floor;
	private float _floorLeft;
	private int _lastFloorLevel;
	private bool _isLaunched;
	private bool _hasDied;

	public event Action Died;
	public event Action Jumped;
	public event Action<Floor> LandedOnFloor;
	public event Action<Floor> PlacedOnFloor;

	public GameContext GameContext
	{
		get { return GetComponent<Player>().GameContext; }
	}

	/// <summary>
	/// Moving the player off the top of the floor it stands on lets it fall from there.
	/// </summary>
	public Vector2 Position
	{
		get { return transform.localPosition; }
		set
		{
			transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z);
			if (_floor != null && (Mathf.Abs(value.y - _floor.Height) > 0.01f || value.x < _floor.Left || value.x > _floor.Right))
			{
				_floor = null;
			}
		}
	}

	public Vector2 Velocity { get; set; }
	public bool IsJumpFrozen { get; set; }

	/// <summary>
	/// True while standing on a floor (only while jumping is frozen, or for the frame of a landing).
	/// </summary>
	public bool IsGrounded
	{
		get { return _floor != null; }
	}

	/// <summary>
	/// Jumps as high as a full-speed jump, whatever the running speed.
	/// </summary>
	public void JumpMaxHeight()
	{
		_isLaunched = true;
		TakeOff(MaximumJumpSpeed);
	}

	/// <summary>
	/// Stands the player still in the middle of the floor.
	/// </summary>
	public void PlaceOnFloor(Floor pFloor)
	{
		Velocity = Vector2.zero;
		Position = new Vector2((pFloor.Left + pFloor.Right) * 0.5f, pFloor.Height);
		StandOn(pFloor);
		_hasDied = false;

		if (PlacedOnFloor != null)
		{
			PlacedOnFloor(pFloor);
		}
	}

	protected void Update()
	{
		GameContext context = GameContext;
		if (context.IsPaused || _hasDied || Time.deltaTime <= 0f)
		{
			return;
		}

		float deltaTime = Time.deltaTime;
		Vector2 position = Position;
		Vector2 velocity = Velocity;

		float axis = GetComponent<Player>().Controller.HorizontalAxis;
		if (Mathf.Abs(axis) > 0.01f)
		{
			velocity.x += axis * HorizontalAcceleration * deltaTime;
		}
		else
		{
			velocity.x = Mathf.Sign(velocity.x) * Mathf.Max(0f, Mathf.Abs(velocity.x) - Friction * deltaTime);
		}
		velocity.x = Mathf.Clamp(velocity.x, -MaximumHorizontalSpeed, MaximumHorizontalSpeed);
		position.x += velocity.x * deltaTime;

		ITowerLayout layout = context.TowerLayout;
		if (layout != null)
		{
			float wall = layout.FullWidthInSegments * layout.SegmentBaseWidth * 0.5f - GetComponent<Player>().Sprite.HalfHeight;
			if (Mathf.Abs(position.x) > wall)
			{
				position.x = Mathf.Sign(position.x) * wall;
				velocity.x = -velocity.x * WallBounce;
			}
		}

		if (_floor != null)
		{
			// Riding: the floor carries the player along and down; off its edge, or once it has
			// broken, the player falls.
			position.x += _floor.Left - _floorLeft;
			_floorLeft = _floor.Left;
			position.y = _floor.Height;
			if (!_floor.IsInPlay || _floor.IsDisintegrated || position.x < _floor.Left || position.x > _floor.Right)
			{
				_floor = null;
				velocity.y = 0f;
			}
			else if (!IsJumpFrozen)
			{
				// Jumping was unfrozen while standing: the first jump goes from here.
				Velocity = velocity;
				TakeOff(JumpSpeed);
				velocity = Velocity;
			}
		}

		Floor landing = null;
		if (_floor == null)
		{
			velocity.y -= Gravity * deltaTime;
			float previousHeight = position.y;
			position.y += velocity.y * deltaTime;
			if (velocity.y <= 0f)
			{
				landing = FindFloorCrossed(context.LevelGenerator, previousHeight, position);
				if (landing != null)
				{
					position.y = landing.Height;
					velocity.y = 0f;
				}
			}
		}

		Position = position;
		Velocity = velocity;
		if (landing != null)
		{
			Land(landing);
		}

		if (context.IsGameRunning && context.RisingDeathLine != null && Position.y < context.RisingDeathLine.DeathLineHeight)
		{
			_hasDied = true;
			if (Died != null)
			{
				Died();
			}
		}
	}

	/// <summary>
	/// The highest floor in play whose top the feet passed going down, between two heights, with
	/// the feet over it.
	/// </summary>
	private static Floor FindFloorCrossed(IFloorProvider pFloors, float pFromHeight, Vector2 pTo)
	{
		Floor crossed = null;
		foreach (Floor floor in pFloors.Floors)
		{
			if (floor.Height > pFromHeight)
			{
				break;
			}
			if (floor.Height >= pTo.y && floor.IsInPlay && !floor.IsDisintegrated && floor.Width > 0f
				&& pTo.x >= floor.Left && pTo.x <= floor.Right)
			{
				crossed = floor;
			}
		}
		return crossed;
	}

	/// <summary>
	/// Tells the listeners (the game's counters first), then the floor, so bumpers launch and
	/// breaking floors break, then jumps unless jumping is frozen or the floor launched the player.
	/// </summary>
	private void Land(Floor pFloor)
	{
		if (GameContext.IsGameRunning)
		{
			PlayerStats stats = PlayerProfileRegistry.Instance.ActiveProfile.Stats;
			int gain = pFloor.OriginalLevel - _lastFloorLevel;
			stats.FloorsClimbed += Mathf.Max(0, gain);
			stats.HighestFall = Mathf.Max(stats.HighestFall, -gain);
		}
		StandOn(pFloor);

		if (LandedOnFloor != null)
		{
			LandedOnFloor(pFloor);
		}
		pFloor.OnPlayerLandedOn(GetComponent<Player>());

		if (!IsJumpFrozen && !_isLaunched)
		{
			TakeOff(JumpSpeed);
		}
	}

	/// <summary>
	/// Take-off speed for the running speed: from MinimumJumpSpeed standing to MaximumJumpSpeed at
	/// full run.
	/// </summary>
	private float JumpSpeed
	{
		get { return Mathf.Lerp(MinimumJumpSpeed, MaximumJumpSpeed, Mathf.Abs(Velocity.x) / MaximumHorizontalSpeed); }
	}

	private void StandOn(Floor pFloor)
	{
		_floor = pFloor;
		_floorLeft = pFloor.Left;
		_isLaunched = false;
		_lastFloorLevel = pFloor.OriginalLevel;
	}

	private void TakeOff(float pSpeed)
	{
		_floor = null;
		Velocity = new Vector2(Velocity.x, pSpeed);
		if (GameContext.IsGameRunning)
		{
			PlayerProfileRegistry.Instance.ActiveProfile.Stats.TimesJumped++;
		}

		if (Jumped != null)
		{
			Jumped();
		}
	}
}
