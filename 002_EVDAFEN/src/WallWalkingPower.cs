/*
 * Runs a timed power-up that moves the player up the tower walls, with hops from side to side.
 * SwitchOn disables the player's own controller and movement, so that Update moves the player
 * directly: it climbs at a set speed, slides toward the chosen wall, and reads the tilt to switch
 * walls. When the time runs out, or the player dies, SwitchOff gives control back and records the
 * best coin total for the run. SpawnCoins runs one frame after SwitchOn and lays rows of coins
 * above the player.
 */
using UnityEngine;
using System;

public class WallWalkingPower : Power {
	public float WalkSpeed;
	public float WallSwitchAcceleration;
	public float WallSwitchSensitivity;

	public float WallSwitchJumpSpeed;
	public float WallSwitchVerticalAcceleration;

	public ParticleSystem ParticleSystem;

	public AudioClip WallrunSound;
	public AudioClip[] WalljumpSounds;

	protected Player _player;
	/// <summary>
	/// Vertical climb speed in units per second. It is reset to WalkSpeed on touching a wall and
	/// grows while crossing between walls.
	/// </summary>
	protected float _currentWalkSpeed;
	protected Transform _playerSpriteTransform;

	/// <summary>
	/// The furthest x the player may reach from the tower's center, on either side.
	/// </summary>
	protected float _halfTowerWidth;
	protected float _durationRemaining;

	protected int _coinRowValue;
	protected int _coinsCollected;

	protected WallSide _walkingOnWall;

	protected enum WallSide {
		Right,
		Left
	}

	/// <summary>
	/// Horizontal speed while crossing between walls. It is exactly 0 only while attached to a
	/// wall, and the side switch checks for that value.
	/// </summary>
	private float _wallSwitchSpeed;

	protected void Awake()
	{
		PowerType = PowerType.Movement; // This covers up "falling" animation when wallwalking
	}

	protected void Update() {
		if (_player != null && _durationRemaining > 0) {
			// Returning before the decrement keeps the timer from running down while the game is
			// paused.
			if (_player.GameContext.IsPaused)
			{
				return;
			}

			_durationRemaining -= Time.deltaTime;
			if (_durationRemaining <= 0) {
				// At the end of the run the player gets a horizontal nudge away from the current
				// wall, at 75% of the maximum speed, and then a full jump.
				float speed = _player.Movement.MaximumHorizontalSpeed * 0.75f;

				// Give the player a little nudge horizontally so we can use
				// JumpMaxHeight() and they'll land where they started
				_player.Movement.Velocity = new Vector2(_walkingOnWall == WallSide.Right ? -speed : speed, 0);
				_player.Movement.JumpMaxHeight();

				SwitchOff();
				return;
			}

			if (_walkingOnWall == WallSide.Right) {
				// Touching the right wall ends the crossing and fixes the climb speed. Until then,
				// the player speeds up both sideways and upward.
				if (_player.Movement.Position.x >= _halfTowerWidth)
				{
					_wallSwitchSpeed = 0;
					_currentWalkSpeed = WalkSpeed;
					if (!ParticleSystem.isPlaying) { ParticleSystem.Play(); }
				}
				else
				{
					_wallSwitchSpeed += WallSwitchAcceleration * Time.deltaTime;
					_currentWalkSpeed += WallSwitchVerticalAcceleration * Time.deltaTime;
				}
			}
			else
			{
				if (_player.Movement.Position.x <= -_halfTowerWidth)
				{
					_wallSwitchSpeed = 0;
					_currentWalkSpeed = WalkSpeed;
					if (!ParticleSystem.isPlaying) { ParticleSystem.Play(); }
				}
				else
				{
					_wallSwitchSpeed -= WallSwitchAcceleration * Time.deltaTime;
					_currentWalkSpeed += WallSwitchVerticalAcceleration * Time.deltaTime;
				}
			}

			_player.Movement.Position += new Vector2(0, _currentWalkSpeed * Time.deltaTime);
			// The clamp keeps the player from passing either wall, whatever the crossing speed has
			// grown to.
			_player.Movement.Position = new Vector2(Mathf.Clamp(_player.Movement.Position.x + (_wallSwitchSpeed * Time.deltaTime),
			                                                    -_halfTowerWidth, _halfTowerWidth), _player.Movement.Position.y);

			// Wait a frame before switching sides so we don't "turn around" if our speed is already set for the other side
			if (_wallSwitchSpeed == 0)
			{
				PlayerController controller = _player.Controller;
				// Touch input switches on any tilt toward the other side. Other input needs the
				// tilt to pass WallSwitchSensitivity, so with a value of 0.3, an axis of -0.5 on
				// the right wall switches to the left.
				if (controller.UseTouchInput)
				{
					// Only allow you to switch direction while tilting in the direction you want to go, but just once
					// until you get centered back on the wall (i.e. _wallSwitchSpeed == 0)
					if (_walkingOnWall == WallSide.Right && controller.HorizontalAxis < 0)
					{
						SwitchToSide(WallSide.Left);
					}
					else if (_walkingOnWall == WallSide.Left && controller.HorizontalAxis > 0)
					{
						SwitchToSide(WallSide.Right);
					}
				}
				else
				{
					if (_walkingOnWall == WallSide.Right && controller.HorizontalAxis < -WallSwitchSensitivity)
					{
						SwitchToSide(WallSide.Left);
					}
					else if (_walkingOnWall == WallSide.Left && controller.HorizontalAxis > WallSwitchSensitivity)
					{
						SwitchToSide(WallSide.Right);
					}
				}
			}
		}
	}

	protected void SwitchToSide(WallSide pSide)
	{
		_walkingOnWall = pSide;
		Debug.Log("Switched walls to " + _walkingOnWall);

		if (_walkingOnWall == WallSide.Right)
		{
			_player.Sprite.IsMirrored = true;
			
			// The sprite is turned 90 degrees so that it stands on the wall, and it is offset by
			// its half height.
			_playerSpriteTransform.localEulerAngles = new Vector3(0, 0, 90);
			_playerSpriteTransform.localPosition = new Vector3(_player.Sprite.HalfHeight, _player.Sprite.HalfHeight, 0);

			ParticleSystem.Stop();
			ParticleSystem.transform.localPosition = new Vector3(_player.Sprite.HalfHeight - 0.2f, _player.Sprite.HalfHeight, 0);
			
			// The crossing speed becomes nonzero here, which blocks another switch until the next
			// wall is reached.
			_wallSwitchSpeed = WallSwitchJumpSpeed;
		}
		else if (_walkingOnWall == WallSide.Left)
		{
			_player.Sprite.IsMirrored = false;
			
			_playerSpriteTransform.localEulerAngles = new Vector3(0, 0, -90);
			_playerSpriteTransform.localPosition = new Vector3(-_player.Sprite.HalfHeight, _player.Sprite.HalfHeight, 0);

			ParticleSystem.Stop();
			ParticleSystem.transform.localPosition = new Vector3(-_player.Sprite.HalfHeight + 0.2f, _player.Sprite.HalfHeight, 0);

			_wallSwitchSpeed = -WallSwitchJumpSpeed;
		}

		EVDAFEN.Audio.Stop("wallrun");
		EVDAFEN.Audio.PlayRandom("jump", WalljumpSounds, _playerSpriteTransform);

		// A pending loop start is cancelled first, so quick switches don't stack restarts. The
		// loop begins 0.4 seconds after the jump sound.
		CancelInvoke("PlayWallrunSound");
		Invoke("PlayWallrunSound", 0.4f);
	}

	private void PlayWallrunSound()
	{
		// Play the loop repeatingly. This removes unresponsiveness when replaying AudioSource.Play()
		EVDAFEN.Audio.Play("wallrun", WallrunSound, _playerSpriteTransform, useLoop: true);
	}

	public void SwitchOn(Player pPlayer, float pDuration, float pSpeed, int pCoinValue) {
		if (pPlayer == null) {
			throw new ArgumentNullException("pPlayer");
		}
		if (pDuration <= 0) {
			throw new ArgumentOutOfRangeException("pDuration");
		}
		// Calling SwitchOn while the power is already on ends the current run first, so the old
		// handlers and its coin total are closed out.
		if (IsSwitchedOn) {
			SwitchOff();
		}

		SwitchOn(pPlayer.GameContext);

		_player = pPlayer;
		_playerSpriteTransform = _player.Sprite.transform;
		_durationRemaining = pDuration;
		_coinRowValue = pCoinValue;
		WalkSpeed = pSpeed;

		_player.PickupCollector.CollectedCoin += OnCoinCollected;
		_player.Movement.Died += OnPlayerDied;

		// For example, 10 segments of width 4 give 20. Minus a sprite half height of 1.5, the
		// limit is 18.5, because the turned sprite's half height is its distance out from the
		// wall.
		_halfTowerWidth = _player.GameContext.TowerLayout.FullWidthInSegments * _player.GameContext.TowerLayout.SegmentBaseWidth * 0.5f - _player.Sprite.HalfHeight;
		_player.GameContext.TrackingCamera.SoftOffset = 10;
		// Both components are turned off so that only Update moves the player, until SwitchOff
		// turns them back on.
		_player.Controller.enabled = false;
		_player.Movement.enabled = false;

		_playerSpriteTransform.localPosition = Vector3.zero;
		_player.Sprite.Play(PlayerBodySprite.BodySpriteClipId.Walk);
		// The starting wall is the one on the player's current side. An x of exactly 0 picks the
		// left wall.
		SwitchToSide((_player.Movement.Position.x > 0) ? WallSide.Right : WallSide.Left);

		if (_coinRowValue > 0) {
			// Coins are spawned on the next frame, and only when the coin value is positive.
			EVDAFEN.uFuga.Instance.DelayToNextFrame(SpawnCoins);
		}
	}

	protected void SpawnCoins() {
		// Rows cover the climb expected over the time left, minus 2.3 seconds. At speed 20 with 5
		// seconds left this is 20 × 2.7 = 54. A duration of 2.3 seconds or less spawns no rows.
		float upDistance = WalkSpeed * (_durationRemaining - 2.3f);

		// Don't spawn *any* coins if uphill is shorter than this
		GameContext gc = _player.GameContext;
		float wallBurstVerticalIncrement = WalkSpeed * 0.04f;
		bool placeLeft = false;
		// Rows start 30 units above the player and are spaced 13.2 to 30.8 units apart at random.
		for (float i = 0; i < upDistance; i += (UnityEngine.Random.value * 0.8f + 0.6f) * 22) {
			float verticalAcceleration = wallBurstVerticalIncrement;
			Vector2 position = new Vector2(0, _player.Movement.Position.y + 30 + i);
			// Existing coins in the band this row will fill are hidden, so the new row does not
			// overlap them.
			gc.PickupGenerator.HideCoinsBetween(position.y - 2, position.y + 4 + (gc.TowerLayout.FullWidthInSegments / 2) * wallBurstVerticalIncrement);
			// Every other column is used. With 10 segments the columns are -4, -2, 0, 2 and 4.
			// Each coin sits a little higher than the last, by a step that grows along the row,
			// and alternate rows are mirrored.
			for (int col = -(gc.TowerLayout.FullWidthInSegments / 2) + 1; col < gc.TowerLayout.FullWidthInSegments / 2; col += 2) {
				position.x = col * gc.TowerLayout.SegmentBaseWidth;
				if (placeLeft) {
					position.x = -position.x;
				}
				gc.PickupGenerator.GenerateCoinWithValue(position, _coinRowValue);
				verticalAcceleration += WallSwitchVerticalAcceleration * 0.002f;
				position.y += verticalAcceleration;
			}

			placeLeft = !placeLeft;
		}
	}

	public override void SwitchOff() {
		EVDAFEN.Audio.FadeOutAndStop("wallrun", 0.1f);
		CancelInvoke("PlayWallrunSound");
		// Checking _player makes repeated calls harmless: once the player is cleared, only the
		// sound and base shutdown run again.
		if (_player != null) {
			_player.GameContext.DeactivateCoinPattern(PowerupSpecialCoinPattern.WallWalking);
			_player.Movement.Died -= OnPlayerDied;
			_player.GameContext.TrackingCamera.SoftOffset = 0;
			_player.Controller.enabled = true;
			_player.Movement.enabled = true;
			ParticleSystem.Stop();

			_player.PickupCollector.CollectedCoin -= OnCoinCollected;

			// Only the highest total over all runs is kept. The counter is then reset for the next
			// run.
			EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingWallwalk = Mathf.Max(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.Stats.MostCoinsUsingWallwalk, _coinsCollected);
			_coinsCollected = 0;

			_player = null;
		}

		base.SwitchOff();
	}

	private void OnCoinCollected(int pValue)
	{
		// The total adds up coin values, not the number of coins picked up.
		_coinsCollected += pValue;
	}

	protected void OnPlayerDied() {
		SwitchOff();
	}

	public bool IsSwitchedOn {
		get {
			return _player != null;
		}
	}
}
