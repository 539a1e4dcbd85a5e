/*
 * Drives a powerup pickup's flight: on reset it shoots downward, slows, then rises while swaying
 * across the tower. The Pickup component on the same object raises the reset, taken and vanished
 * events that turn the motion on and off, and its upgrade level sets the top rising speed. Update
 * does all of the motion each frame while active.
 */
using UnityEngine;

public class PowerupMovement : MonoBehaviour
{
    protected void Awake()
    {
        _myTransform = transform;
        _myPickup = GetComponent<Pickup>();
        if (_myPickup != null)
        {
            _myPickup.WasReset += OnPickupReset;
            _myPickup.Vanished += OnPickupTakenOrVanished;
            _myPickup.Taken += OnPickupTakenOrVanished;

            // The level is clamped into the table's range: level 9 reads index 5 (8.0), and a
            // negative level reads index 0 (7.0).
            _verticalSpeed = VerticalSpeedAtUpgradeLevel[Mathf.Clamp(_myPickup.GetLevel(), 0, VerticalSpeedAtUpgradeLevel.Length - 1)];
        }
    }

    protected void OnPickupReset()
    {
        // The trail is created only once and stays a child of the pickup across resets.
        if (_spawnTrail == null && SpawnParticleTrailPrefab != null)
        {
            _spawnTrail = Instantiate(SpawnParticleTrailPrefab, _myTransform.position, Quaternion.identity) as ParticleSystem;
            _spawnTrail.transform.parent = _myTransform;
            _spawnTrail.transform.localPosition = Vector3.zero;
        }

        if (_spawnTrail != null)
        {
            _spawnTrail.emissionRate = 2;
        }

        _isActive = true;
        _isMovingUpwards = false;
        // Starting negative makes the pickup move down first; gaining 25 per second, it reaches
        // zero after 0.8 seconds and then rises.
        _verticalVelocity = LaunchDownSpeed;
    }

    protected void BeginMovingUpwards()
    {
        _isMovingUpwards = true;
        _sineOffset = 0.0f;
        _moveStartTime = Time.time;
        _horizontalSpeed = UnityEngine.Random.Range(MinHorizontalSpeed, MaxHorizontalSpeed);
        _startPosition = _myTransform.localPosition;

        if (_spawnTrail != null)
        {
            _spawnTrail.emissionRate = 0.5f;
        }
    }

    protected void OnPickupTakenOrVanished(Pickup pPickup)
    {
        _isMovingUpwards = false;
        _isActive = false;
    }

    protected void Update()
    {
        if (_isActive)
        {
            // Velocity never exceeds _verticalSpeed, so with a top speed of 7 it is capped about
            // 0.28 seconds after turning upward.
            _verticalVelocity = Mathf.Min(_verticalSpeed, _verticalVelocity + 25.0f * Time.deltaTime);

            // Runs once per reset, on the first frame the velocity turns positive, because
            // BeginMovingUpwards sets _isMovingUpwards.
            if (_verticalVelocity > 0.0f && !_isMovingUpwards)
            {
                BeginMovingUpwards();
            }

            if (_isMovingUpwards)
            {
                float timeSinceMoveStart = Time.time - _moveStartTime;
                // The sway amplitude ramps from 0 to full over the first 2 seconds of rising, so
                // the pickup does not jump sideways.
                float sineFactor = Mathf.Min(timeSinceMoveStart * 0.5f, 1.0f);

                // Local x is set outright, centred on 0 and reaching at most HalfTowerWidth on
                // either side, while y and z are kept for the translation below.
                _myTransform.localPosition = new Vector3(sineFactor * Mathf.Sin(_sineOffset + timeSinceMoveStart * _horizontalSpeed) * HalfTowerWidth, _myTransform.localPosition.y, _myTransform.localPosition.z);
            }

            _myTransform.Translate(new Vector3(0.0f, _verticalVelocity * Time.deltaTime, 0.0f));
        }
    }



    private const float HalfTowerWidth = 8.0f;
    private const float MinHorizontalSpeed = 0.75f;
    private const float MaxHorizontalSpeed = 1.5f;

    private const float LaunchDownSpeed = -20.0f;
    private static float[] VerticalSpeedAtUpgradeLevel = new float[6]
    {
        7.0f, 7.0f,     // Level 0,1 (Level 0 = not unlocked)
        7.8f, 7.8f,     // Level 2,3
        8.0f, 8.0f      // Level 4,5
    };


    public ParticleSystem SpawnParticleTrailPrefab;


    protected Transform _myTransform;
    protected Pickup _myPickup;
    protected ParticleSystem _spawnTrail;

    protected bool _isActive;

    protected bool _isMovingUpwards;
    protected float _horizontalSpeed;
    protected Vector2 _startPosition = Vector2.zero;
    protected float _sineOffset;
    protected float _moveStartTime;
    protected float _verticalVelocity;
    protected float _verticalSpeed;
}
