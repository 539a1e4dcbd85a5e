/*
 * Moves the camera vertically in each LateUpdate toward the tracked object's height, adding an
 * offset and a lead based on velocity. The camera never drops below LowBound plus a fixed camera
 * height. The Height property hides the soft offset and the shake from this logic: the getter
 * removes them and the setter adds them back. As a result, shaking and easing the soft offset
 * shift the view without changing the tracked height. A dead zone lets the camera rest once it is
 * close to its target.
 */
using UnityEngine;

/// <summary>
/// Camera script that smoothly tracks a target and with a margin above and below such that the target
/// can be kept from being too close to the top/bottom of the screen.
/// </summary>
public class TrackingCamera : MonoBehaviour
{
	/// <summary>
	/// Object to track.
	/// </summary>
	public Transform TrackingObject;

    public float TrackingOffset;
    public float SoftOffset;
	
	/// <summary>
	/// How much should we predict how far ahead the target object is on the next frame, based on its velocity
	/// </summary>
	public float VelocityPredictionFactor;

	public float Smoothing;
    public float FollowDeadZone;

    public float LowBound;

    public float MaxFallbehind;

    public bool IsPaused;

    protected Vector3 _trackingLastPosition;
    protected Camera _myCamera;
    protected Transform _myTransform;
    protected float _cameraHeightInWorldUnits;
    protected float _smoothedSoftOffset;
    protected PlayerMovement _playerMovement;
    
    protected float _shakeThisFrame = 0;
    protected float _shakeMagnitude = 0;
    protected float _shakeDuration = 0;
    protected float _shakeTimer = 0;
    protected bool _shouldMoveTowardsTarget = true;

    private void Awake()
    {
        _myCamera = GetComponentInChildren<Camera>();
        _myTransform = transform;
    }
    
	private void Start ()
	{
        if (TrackingObject != null) {

			// Fixed, and set only when a tracking object exists; LowBound plus this value is the
			// lowest height the camera can take.
			_cameraHeightInWorldUnits = 2.8f;

            _playerMovement = TrackingObject.GetComponent<PlayerMovement>();
            
            if (_playerMovement != null) {
                _playerMovement.GameContext.GameStarting += OnGameRestarted;
            }
		}
	}

    public void SnapToTarget()
    {
        // Jumps straight to the target with no lead or smoothing, and resets the last position so
        // the next velocity estimate starts from here.
        Height = Mathf.Max(LowBound + _cameraHeightInWorldUnits, TrackingObject.localPosition.y + TrackingOffset);

        _trackingLastPosition = TrackingObject.localPosition;
    }
	
	private float TrackingHeight
	{
		get
		{
			if (TrackingObject != null) {
			    // Velocity comes from the change since the last LateUpdate, and the lead is
			    // velocity times the factor: rising at 10 units per second with a factor of 0.1
			    // aims 1 unit higher.
			    Vector3 velocity = (TrackingObject.localPosition - _trackingLastPosition) / Time.deltaTime;

                return TrackingObject.localPosition.y + TrackingOffset + velocity.y * VelocityPredictionFactor;
			}

			return 0f;
		}
	}

    public void OnGameRestarted()
    {
    }

    public void Shake(float pDuration, float pMagnitude)
    {
        _shakeDuration = _shakeTimer = pDuration;
        _shakeMagnitude = pMagnitude;
    }
     
	private void LateUpdate ()
	{
		// Apply shake
        if (_shakeTimer > 0f)
        {
            _shakeTimer -= Time.deltaTime;
            var tempHeight = Height;
            // A sine wave in real time whose size shrinks linearly to zero: with a magnitude of
            // 0.2 and half the duration left, the swing is ±0.1.
            _shakeThisFrame = Mathf.Sin(Time.realtimeSinceStartup * 90) * _shakeMagnitude * (_shakeTimer / _shakeDuration);
            // Reading Height before the shake value changes and writing it back afterwards moves
            // the transform by the new shake only, leaving the logical height unchanged.
            Height = tempHeight;
        }
        else
        {
            var tempHeight = Height;
            _shakeThisFrame = 0;
            Height = tempHeight;
        }

        
		// Update tracking
		if (TrackingObject != null && !IsPaused)
		{
	        var targetHeight = TrackingHeight;
            var translatedHeight = Height;
            var distanceToTarget = Mathf.Abs(targetHeight - Height);

            // Hysteresis: once within 0.1 of the target the camera stops, and it resumes only when
            // the gap reaches FollowDeadZone; a dead zone of zero or less keeps it always
            // following.
            if (!_shouldMoveTowardsTarget && distanceToTarget >= FollowDeadZone) {
                _shouldMoveTowardsTarget = true;
            }

            if (_shouldMoveTowardsTarget) {
                translatedHeight = Mathf.Lerp(Height, targetHeight, Smoothing * Time.deltaTime);

                if (distanceToTarget <= 0.1f && FollowDeadZone > 0) {
                    _shouldMoveTowardsTarget = false;
                }
            }

            _smoothedSoftOffset = Mathf.Lerp(_smoothedSoftOffset, SoftOffset, 2.5f * Time.deltaTime);
            // Limits how far the camera can trail the predicted target height, by the amount set
            // in MaxFallbehind.
            translatedHeight = Mathf.Max(TrackingHeight + MaxFallbehind, translatedHeight);
            Height = Mathf.Max(LowBound + _cameraHeightInWorldUnits, translatedHeight);

			_trackingLastPosition = TrackingObject.localPosition;
		}
	}

    protected float Height {
        get {
            return _myTransform.localPosition.y - _smoothedSoftOffset - _shakeThisFrame;
        }
        set {
            _myTransform.localPosition = new Vector3(_shakeThisFrame * 0.5f, value + _smoothedSoftOffset + _shakeThisFrame, _myTransform.localPosition.z);
        }
    }
}
