/*
 * A floor platform that holds its segment list, an optional label sign and text, and a per-frame
 * motion state built from a height-offset tween, falling and shaking. A builder fills the
 * segments, and Setup then places the floor and marks it in play. On each unpaused frame, Update
 * combines the tween, the fall velocity and the shake into a transform position. StartFalling runs
 * a coroutine of preshake, fall and Break; Break bursts particles and RemoveFromPlay deactivates
 * the object. _realPosition tracks the centre without shake, and Left, Right and Height are
 * derived from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class Floor : MonoBehaviour
{
	public struct SegmentMetadatum
	{
		public GameObject Segment;
		public int Width;
	}

	/// <summary>
	/// Falling speeds up by this many units per second squared, scaled by FallSpeedFactor.
	/// </summary>
	private const float FallAcceleration = 3.1f;
	/// <summary>
	/// Seconds from the start of the actual drop until Break, split as a 0.1 s jolt plus the
	/// inverted shake.
	/// </summary>
	private const float FallTime = 4.0f;

	public EVDAFEN.IFloorGenerator Generator;
	
	// Audio
	public AudioClip[] JumpSounds;
	public string SkinId;
	
	#region Falling members
	bool _isFalling;
	public float FallSpeedFactor = 1.0f;
	Vector2 _fallVelocity = Vector2.zero;
	#endregion
	
	#region Shaking members
	float _shakeDuration = 0.0f;
	float _shakeTimer = 0.0f;
	float _shakeMagnitude = 0.0f;
	#endregion
	
	#region Offset members
	EVDAFEN.ScalarTweener _heightOffsetTweener;
	#endregion

 	GameContext _gameContext;
	float _width;
	bool _isDisintegrated;
	/// <summary>
	/// Centre of the floor without shake; Setup and MoveTo take a left edge and add half the width.
	/// </summary>
	Vector2 _realPosition;
	/// <summary>
	/// Set only by Setup; it anchors the height-offset tween and OriginalLevel.
	/// </summary>
	Vector2 _originalPosition;
	Transform _myTransform;
	Transform _segmentModelParent;
	List<SegmentMetadatum> _segments = new List<SegmentMetadatum>();
	FloorSkin _skin;
	tk2dTextMesh _floorLabel;
	Transform _floorLabelSign;
	bool _isInPlay;

	public event Action<Player> PlayerLandedOn;

	public GameContext GameContext
	{
		get
		{
			return _gameContext;
		}
	}
	
	public bool IsFalling
	{
		get
		{
			return _isFalling;
		}
	}

	public bool IsInPlay
	{
		get
		{
			return _isInPlay;
		}
	}

	public Transform ModelParent
	{
		get
		{
			// Created lazily as a child named Model so segments share one parent, which
			// FloorObjectBuilder uses when placing them.
			if (_segmentModelParent == null) {
				_segmentModelParent = new GameObject("Model").transform;
				_segmentModelParent.parent = this.transform;
			}
			
			return _segmentModelParent;
		}
	}

	private void Awake()
	{
		_myTransform = this.transform;
	}

	public void Setup(GameContext pContext, Vector2 pPosition, float pWidth, FloorSkin pSkin)
	{
		_gameContext = pContext;
		_skin = pSkin;
		_width = pWidth;
		_isFalling = _isDisintegrated = false;
		_shakeDuration = _shakeTimer = 0.0f;
		_fallVelocity = Vector2.zero;
		// Example: pPosition (-3, 10) with width 6 puts the centre at (0, 10).
		_realPosition = pPosition + new Vector2(_width / 2.0f, 0.0f);
		_originalPosition = _realPosition;

		transform.localPosition = new Vector3(_realPosition.x, _realPosition.y, 0.0f);
		// A tween left running from a previous use would otherwise keep overriding the height in
		// Update.
		if (_heightOffsetTweener != null) {
			_heightOffsetTweener.Stop();
		}

		// Floors at or below height zero are hidden.
		EVDAFEN.GameObjectUtility.SetVisibleRecursively(this.transform, pPosition.y > 0.0f);
		
		if (_floorLabelSign != null) {
			// The sign and label are reset to their fixed local offsets relative to the floor.
			_floorLabelSign.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			if (_floorLabel != null) {
				_floorLabel.transform.localPosition = new Vector3(0.0f, -1.27f, -1.6f);
			}
		}
		
		// Particle effects used by the fall and by Break are preloaded here.
		if (_skin.DisintegrateParticles != null) {
			ParticleBurstManager.Instance.Preload(_skin.DisintegrateParticles, 8);
		}
		
		if (_skin.ShakeParticles != null) {
			ParticleBurstManager.Instance.Preload(_skin.ShakeParticles, 8);
		}

		_isInPlay = true;
	}
	
	public void SetupFloorLabel(Transform pSign, tk2dFontData pLabelFont)
	{
		if (_floorLabelSign != null) {
			Debug.LogWarning("Floor got a new sign without having released its old sign");
		}
		
		_floorLabelSign = pSign;
		if (_floorLabelSign != null) {
			_floorLabelSign.parent = this.transform;
			// The text mesh is built once per floor object and kept across reuses; only the sign
			// is swapped.
			if (_floorLabel == null) {
				_floorLabel = new GameObject("Label").AddComponent<tk2dTextMesh>();
				_floorLabel.font = pLabelFont;
				_floorLabel.Spacing = 0.01f;
				_floorLabel.anchor = TextAnchor.MiddleCenter;
				_floorLabel.text = string.Empty; // To make sure the renderer shows up in the editor
				_floorLabel.scale = Vector3.one * 1.4f;
				_floorLabel.Commit();
				_floorLabel.renderer.material = pLabelFont.material;
				_floorLabel.renderer.material.renderQueue = 2500;
				_floorLabel.transform.parent = this.transform;
			}
			
			// Clearing the text also hides the sign's renderer until a non-empty label is set.
			LabelText = string.Empty;
		}
	}

	public void Cleanup()
	{
		// The string form of StopCoroutine only stops coroutines started by name, which matches
		// how StartFalling starts it.
		StopCoroutine("FallingCoroutine");
	}

	public IList<SegmentMetadatum> SegmentMetadata
	{
		get
		{
			return _segments;
		}
	}

	public void ClearSegmentMetadata()
	{
		_segments.Clear();
	}

	public void AddSegment(GameObject pSegment, int pWidth)
	{
		_segments.Add(new SegmentMetadatum() { Segment = pSegment, Width = pWidth});
	}

	public Transform RecycleSign()
	{
		Transform sign = _floorLabelSign;
		
		if (sign != null) {
			_floorLabelSign = null;
			// The sign is moved off to x 1000 and detached so it no longer follows this floor.
			sign.localPosition = new Vector3(1000f, 0f);
			sign.parent = null;
		}
		
		LabelText = string.Empty;
		return sign;
	}
	
	public void Shake(float pTime, float pMagnitude)
	{
		_shakeTimer = _shakeDuration = pTime;
		// A positive magnitude makes the shake fade out; InvertedShake stores it negative so that
		// Update grows it instead.
		_shakeMagnitude = Mathf.Abs(pMagnitude);
	}

	public void InvertedShake(float pTime, float pMagnitude)
	{
		_shakeTimer = _shakeDuration = pTime;
		_shakeMagnitude = -Mathf.Abs(pMagnitude);
	}

	public void StartFalling()
	{ 
		// Invertors can make this happen rapidly, so make sure it gets a chance to switch
		if (!_isFalling && _shakeDuration <= 0.0f && !_isDisintegrated) {
			StartCoroutine("FallingCoroutine");
		}
	}
	
	private IEnumerator FallingCoroutine()
	{
		Shake(1.0f, 0.3f); // Preshake
		// Shake particles are skipped when the player is 22 or more units above the floor. Bursts
		// start half a unit in from the left edge and step by a quarter of the width, so a 4-wide
		// floor gets bursts at offsets 0.5, 1.5, 2.5 and 3.5.
		if (_gameContext.Player.Movement.Position.y - Height < 22.0f) {
			Vector3 spawnPos = new Vector3(Left + 0.5f, Height);
			if (_skin.ShakeParticles != null) {
				while (spawnPos.x < Right) {
					ParticleBurstManager.Instance.Burst(_skin.ShakeParticles, spawnPos);
					spawnPos.x += _width / 4;
				}
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		
		// After the one-second preshake the floor starts dropping at 0.3 units per second. A short
		// jolt follows, then an inverted shake that grows until Break.
		_isFalling = true;
		_fallVelocity.y = -0.3f;
		Shake(0.1f, 0.08f);
		
		yield return new WaitForSeconds(0.1f);
		
		InvertedShake(FallTime - 0.1f, 0.3f);
		
		yield return new WaitForSeconds(FallTime - 0.1f);
		
		Break ();
	}

	public void RemoveFromPlay()
	{
		StopCoroutine("FallingCoroutine");
		_isInPlay = false;
        this.gameObject.SetActive(false);
		if (_heightOffsetTweener != null) {
			_heightOffsetTweener.Stop();
		}
	}

	public void OnPlayerLandedOn(Player pPlayer)
	{
		if (PlayerLandedOn != null) {
			PlayerLandedOn(pPlayer);
		}
		
		if (JumpSounds != null && JumpSounds.Length > 0) {
			EVDAFEN.Audio.PlayRandom("floorJump" + UnityEngine.Random.value, JumpSounds, pPlayer.transform.position);
		}
	}

	public void Break()
	{
		_isFalling = false;
		_isDisintegrated = true;
		_shakeTimer = _shakeDuration = 0;

		if (_skin != null && _skin.DisintegrateParticles != null) {
			// One burst is fired per whole width unit, centred half a unit in: a 3-wide floor
			// bursts at Left + 0.5, 1.5 and 2.5.
			for(float currentX = 0; currentX < _width; currentX++) {
				ParticleBurstManager.Instance.Burst(_skin.DisintegrateParticles, new Vector3(Left, Height) + new Vector3(currentX + 0.5f, 0.0f, 0.0f));
			}
		}

		// Break ends in RemoveFromPlay, which deactivates the object; nothing here returns it to a
		// pool.
		RemoveFromPlay();
	}
	
	private void Update()
	{
		if (!_isInPlay) {
            return; // Removed from play; we should just stay stationary in the pool
        }

		if (_gameContext != null && _gameContext.IsPaused) {
            return;
        }

		// Figure out where we should be this frame
		bool needsMovement = false;
		// pos starts at the left edge because MoveTo takes a left edge and adds half the width
		// back.
		Vector2 pos = new Vector2(Left, _realPosition.y);
		Vector2 shakeOffset = Vector2.zero;

		if (_heightOffsetTweener != null && _heightOffsetTweener.IsRunning) {
			_heightOffsetTweener.Update();
			// The tween replaces the height rather than adding to it; when a fall is also running,
			// the fall step is added on top of the tweened height.
			pos.y = OriginalHeight + _heightOffsetTweener.Value;
			needsMovement = true;
		}

		if (_isFalling) {
			_fallVelocity.y -= FallAcceleration * FallSpeedFactor * Time.deltaTime;
			pos.y += _fallVelocity.y * Time.deltaTime;
			needsMovement = true;
		}

		if (_shakeTimer > 0) {
			_shakeTimer -= Time.deltaTime;
			// Example: magnitude 0.3 over 1 s with 0.25 s left gives 0.075 for a normal shake and
			// 0.225 for an inverted one. The offset is a random vector inside a square of that
			// side.
			float shakeMagnitude = Mathf.Abs(_shakeMagnitude) * (_shakeMagnitude < 0 ? (1.0f - (_shakeTimer / _shakeDuration)) : (_shakeTimer / _shakeDuration));
			shakeOffset = new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f) * shakeMagnitude;
			needsMovement = true;
		} else {
			// Cleared a frame after a shake has run out, so it no longer holds off StartFalling; by
			// then the fall's own preshake has switched to falling.
			_shakeDuration = 0.0f;
		}

		if (needsMovement) {
			// Without a tween, a fall or a shake, the transform stays where MoveTo or MoveBy last
			// put it.
			MoveTo(pos, shakeOffset);
		}
	}

	public void MoveBy(Vector2 pMoveDelta)
	{
		_realPosition += pMoveDelta;
		// Unlike MoveTo, this shifts the transform relatively, so any current shake offset is
		// kept.
		_myTransform.localPosition += (Vector3)pMoveDelta;
	}
	
	// The position here is for the left edge
	public void MoveTo(Vector2 pNewPosition)
	{
		MoveTo(pNewPosition, Vector2.zero);
	}
	
	void MoveTo(Vector2 pNewPosition, Vector2 pShakeOffset)
	{
		_realPosition = pNewPosition;
		_realPosition.x += _width / 2.0f;
		_myTransform.localPosition = _realPosition + pShakeOffset;
	}

	public float Height
	{
		get
		{
			return _realPosition.y;
		}
	}

	public float OriginalHeight
	{
		get
		{
			return _originalPosition.y;
		}
	}

	public int OriginalLevel
	{
		get
		{
			// Reads the tower layout through the game context, so Setup must have run first.
			return _gameContext.TowerLayout.GetFloorLevelAtHeight(OriginalHeight);
		}
	}

	public float Left
	{
		get
		{
			return _realPosition.x - _width / 2.0f;
		}
	}

	public float Right
	{
		get
		{
			return Left + _width;
		}
	}

	public float Width
	{
		get
		{
			return _width;
		}
	}
	
	public bool IsDisintegrated
	{
		get
		{
			return _isDisintegrated;
		}
	}

	public string LabelText
	{
		get
		{
			if (_floorLabel != null) {
				return _floorLabel.text;
			}
			
			return string.Empty;
		}
		
		set
		{
			if (_floorLabelSign != null) {
				_floorLabelSign.renderer.enabled = !string.IsNullOrEmpty(value);
			}

			if (_floorLabel != null) {
				_floorLabel.text = value;
				_floorLabel.Commit();
			}
		}
	}

	public void TweenHeightOffset(float pTargetOffset, float pDelay, float pTime)
	{
		// The tween starts from the current offset, so retargeting it mid-tween does not make the
		// floor jump.
		var currentOffset = this.Height - this.OriginalHeight;
	
		if (_heightOffsetTweener == null) {
			_heightOffsetTweener = new EVDAFEN.ScalarTweener();
		}

		_heightOffsetTweener.Start(currentOffset, pTargetOffset, pDelay, pTime, EaseType.BackOut);
	}
}
