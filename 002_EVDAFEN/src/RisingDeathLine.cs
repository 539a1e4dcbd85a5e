/*
 * Moves the death line and the floor collapse line up the tower during a run and sets the camera's
 * lowest allowed height from the death line. The line waits until the player passes
 * StartScrollThresholdHeight and then rises at a speed that grows with each difficulty step. It
 * pauses briefly when the player lands in a new 50-floor section, and it is pulled up if the
 * player gets too far ahead. The collapse line sits above it by an offset that two tweens drive: a
 * quick rise on each step, then a slow settle back to FloorCollapseOffset. Restart resets
 * everything and StopRising freezes it.
 */
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Raise the death line over time, stopping at given heights.
/// </summary>
public class RisingDeathLine : MonoBehaviour
{
    public GameContext GameContext;
    public CollectibleDatabase CollectibleDatabase;

    public Transform DeathGradient;
    
    /// <summary>
    /// Height of the death line at the starting position in the player's preferences.
    /// </summary>
    public float StartingHeight;

    /// <summary>
    /// Height at which the death line is at zero and game starts scrolling.
    /// </summary>
    public float ThresholdHeight;
    
    public float StartScrollThresholdHeight;

	/// <summary>
	/// Largest gap allowed between the player and the death line before the line is pulled up; it
	/// also caps the collapse burst.
	/// </summary>
	public float MaximumHeightDifference;
    public float MaximumHeightRubberbandFactor;
	
	/// <summary>
	/// Camera margin below death line, ie how close death line can get to the bottom of the screen.
	/// </summary>
	public float CameraMargin;
    public float MinimumCameraHeight;
    public float FloorCollapseOffset;

    /// <summary>
    /// Point below camera to recycle off-screen objects, eg platforms, pickups.
    /// </summary>
    public float RecyclingOffset;

    public AnimationCurve SpeedCurve;
    public float MaxDifficultyIncreases;
    public float DifficultyIncreaseInterval;
    public float PauseTimeOnNewSection = 1.5f;

    public float MinimumSpeed = 5f;
    public float MaximumSpeed = 21.5f;
    public float DifficultyIncreaseIntervalFactor = 1.1f;

    public float SpeedFactor = 1f;

    public event System.Action StartedRising;
    public event System.Action<float> SpeedIncreaseImminent;
    public event System.Action SpeedIncreased;

    public float CurrentSpeed {
        get {
            if (!_hasStartedRising)
                return 0f;

            // Speed follows the curve over the share of steps taken: with speeds from 5 to 21.5, a
            // linear curve and 3 of 10 steps, the speed is 5 + 0.3 × 16.5 = 9.95.
            return MinimumSpeed + SpeedCurve.Evaluate(Mathf.Clamp01(_difficultyIncreases / MaxDifficultyIncreases)) * (MaximumSpeed - MinimumSpeed);
        }
    }

    public float DeathLineHeight {
        get { return _deathLineHeight; }
    }

    public float FloorCollapseHeight {
        get { return _deathLineHeight + _smoothedFloorCollapseOffset; }
    }

    public bool IsRising {
        get { return _hasStartedRising; }
    }

    protected float _deathLineHeight;

    protected float _difficultyTimer;
    protected int _difficultyIncreases;
    protected bool _hasStartedRising;
    protected bool _hasStopped;

    protected int _lastSection;
    protected float _pausedUntilTime;
    protected float _smoothedFloorCollapseOffset;

    /// <summary>
    /// Tweens for the collapse offset: the first raises it on a burst and the second lowers it
    /// afterwards, and Update lets the second one only pull the value down.
    /// </summary>
    private EVDAFEN.ScalarTweener _floorCollapseLineTweener = new EVDAFEN.ScalarTweener();
    private EVDAFEN.ScalarTweener _floorCollapseLineDownOnlyTweener = new EVDAFEN.ScalarTweener();
    
    protected void Awake()
    {
        GameContext.GameStarted += OnGameStarted;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Vector3 lineCenter = new Vector3(0, _deathLineHeight, 0);
        Gizmos.DrawLine(lineCenter - new Vector3(16, 0, 0), lineCenter + new Vector3(16, 0, 0));
    }

	// Use this for initialization
	void Start () {
		GameContext.Player.Movement.LandedOnFloor += OnPlayerLandedOnFloor;
        Restart();
	}

    void OnPlayerLandedOnFloor(Floor pFloor)
    {
        // Sections are 50 floors wide (floor 120 is section 2); landing in any section other than
        // the last one, whether up or down, pauses the line for PauseTimeOnNewSection seconds.
        var floorLevel = GameContext.TowerLayout.GetFloorLevelAtHeight(pFloor.OriginalHeight);
        floorLevel /= 50;
        
        if (_lastSection != floorLevel) {
            _lastSection = floorLevel;
            PauseDeathLine();
        }
    }

    void PauseDeathLine() {
        _pausedUntilTime = Time.time + PauseTimeOnNewSection;
    }

    void OnGameStarted() {
        // Each game takes its step interval from the active profile's collapse time setting,
        // replacing the inspector value.
        DifficultyIncreaseInterval = PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.CollapseTime;
    }
	
    public void Restart()
    {
        _floorCollapseLineTweener.Stop();
        _floorCollapseLineDownOnlyTweener.Stop();

        _deathLineHeight = StartingHeight;
        _smoothedFloorCollapseOffset = 0;
        
        _hasStartedRising = false;
        _hasStopped = false;

        _difficultyTimer = 0f;
        _difficultyIncreases = 0;

        _lastSection = 0;

        _pausedUntilTime = 0f;
        
        SpeedFactor = 1f;
        
        if (GameContext == null)
            enabled = false;
        else {
            // Sets the camera's lower limit at once so the first frame respects the reset line.
            GameContext.TrackingCamera.LowBound = Mathf.Max(MinimumCameraHeight, _deathLineHeight + CameraMargin);
            enabled = true;
        }
    }

    public void IncreaseDifficulty()
    {
        if (_difficultyIncreases < MaxDifficultyIncreases)
        {
            // SpeedIncreased fires before the burst, so listeners already see the new step count.
            _difficultyIncreases++;

            if (SpeedIncreased != null)
                SpeedIncreased();
            BurstFloorFallLine();
        }
    }

    public void BurstFloorFallLine()
    {
        // cancel the tween and set to new target value
		float toOffset = Mathf.Min(MaximumHeightDifference, GameContext.Player.Movement.Position.y - _deathLineHeight) + 5;

		_floorCollapseLineTweener.Start(_smoothedFloorCollapseOffset, toOffset, 0, 1f / SpeedFactor, EaseType.QuadOut);
		_floorCollapseLineDownOnlyTweener .Start (toOffset, FloorCollapseOffset, 1.5f / SpeedFactor, 8f / SpeedFactor, EaseType.Linear);
    }

    public void StopRising() {
        _floorCollapseLineTweener.Stop();
        _floorCollapseLineDownOnlyTweener.Stop();

        _smoothedFloorCollapseOffset = FloorCollapseOffset;

        _difficultyIncreases = 0;
        // Stops all of Update's movement until Restart; _hasStartedRising stays set, so the
        // gradient stays visible.
        _hasStopped = true;
    }

    void Update () {
        // While the game is paused, stopped or in a section pause, nothing moves, but the gradient
        // and debug lines below still update.
        bool isUpdatePaused = GameContext.IsPaused || _hasStopped || _pausedUntilTime > Time.time;

        if (!isUpdatePaused)
        {
            if (_floorCollapseLineTweener.IsRunning)
            {
                _floorCollapseLineTweener.Update();
                _smoothedFloorCollapseOffset = _floorCollapseLineTweener.Value;
            }

            if (_floorCollapseLineDownOnlyTweener.IsRunning)
            {
				_floorCollapseLineDownOnlyTweener.Update();
				if(_floorCollapseLineDownOnlyTweener.Value < _smoothedFloorCollapseOffset)
					_smoothedFloorCollapseOffset = _floorCollapseLineDownOnlyTweener.Value;
            }
            
            if (!_hasStartedRising)
            {
                if (GameContext.Player.Movement.Position.y >= StartScrollThresholdHeight)
                {
                    _hasStartedRising = true;
                    BurstFloorFallLine();
                    if (StartedRising != null)
                        StartedRising();
                }
            }
            else
            {
                if (_difficultyIncreases < MaxDifficultyIncreases)
                {
                    _difficultyTimer += Time.deltaTime;

                    // Fires every frame during the last 3 seconds before the next step and passes
                    // the seconds left.
                    if (DifficultyIncreaseInterval > 0
                        && _difficultyTimer >= DifficultyIncreaseInterval * DifficultyIncreaseIntervalFactor - 3 && SpeedIncreaseImminent != null)
                    {
                        SpeedIncreaseImminent(DifficultyIncreaseInterval * DifficultyIncreaseIntervalFactor - _difficultyTimer);
                    }

                    // A loop rather than an if, so a long frame covering more than one interval
                    // applies each step and keeps the leftover time.
                    while (DifficultyIncreaseInterval > 0
                        && _difficultyTimer >= DifficultyIncreaseInterval * DifficultyIncreaseIntervalFactor)
                    {
                        _difficultyTimer -= DifficultyIncreaseInterval * DifficultyIncreaseIntervalFactor;
                        IncreaseDifficulty();
                    }
                }

                _deathLineHeight += CurrentSpeed * SpeedFactor * Time.deltaTime;
            }
            
			float maxHeight = GameContext.Player.Movement.Position.y - MaximumHeightDifference;
            
            if (_hasStartedRising && _deathLineHeight < maxHeight)
            {
                float previousHeight = _deathLineHeight;

                // A factor of zero or less snaps the line up; otherwise it closes dt over the
                // factor of the gap each frame, so dt 0.02 with a factor of 0.1 closes 20%.
                if (MaximumHeightRubberbandFactor <= 0)
                    _deathLineHeight = maxHeight;
                else
                    _deathLineHeight = Mathf.Lerp(_deathLineHeight, maxHeight, Mathf.Min(1, Time.deltaTime / MaximumHeightRubberbandFactor));

                // If we rubberband down, move the floor collapse line down a bit as well
                if (_smoothedFloorCollapseOffset > FloorCollapseOffset)
                    _smoothedFloorCollapseOffset = Mathf.Max(FloorCollapseOffset, _smoothedFloorCollapseOffset - (_deathLineHeight - previousHeight));
            }

            GameContext.TrackingCamera.LowBound = Mathf.Max(MinimumCameraHeight, _deathLineHeight + CameraMargin);
        }

        if (DeathGradient != null)
        {
            if (_hasStartedRising)
            {
                // Shown only once rising has begun, and it follows the line at a fixed offset.
                DeathGradient.position = new Vector3(0, _deathLineHeight + 86, 0);
                DeathGradient.renderer.enabled = true;
            }
            else
            {
                DeathGradient.renderer.enabled = false;
            }
        }

        Debug.DrawLine(new Vector3(-12, _deathLineHeight, 0), new Vector3(12, _deathLineHeight, 0), Color.red);
        Debug.DrawLine(new Vector3(-12, FloorCollapseHeight, 0), new Vector3(12, FloorCollapseHeight, 0), Color.magenta);
    }
}
