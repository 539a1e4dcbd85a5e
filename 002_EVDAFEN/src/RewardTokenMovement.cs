/*
 * Moves a reward token upward from where it was reset, swaying around its starting x, and slows it
 * once it is well above the player. Pickup events on the same object start and stop the motion,
 * and Update reads the player's position through the pickup's game context.
 */
using UnityEngine;

public class RewardTokenMovement : MonoBehaviour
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
        }
    }

    protected void OnPickupReset()
    {
        if (_spawnTrail == null && SpawnParticleTrailPrefab != null)
        {
            _spawnTrail = Instantiate(SpawnParticleTrailPrefab, _myTransform.position, Quaternion.identity) as ParticleSystem;
            _spawnTrail.transform.parent = _myTransform;
            _spawnTrail.transform.localPosition = Vector3.zero;
        }

        _isActive = true;
        _startTime = Time.time;
        _startPosition = _myTransform.localPosition;
        // Each reset starts at the fast speed, which Update lowers later.
        _actualVerticalSpeed = VerticalSpeedMaximum;
    }

    protected void OnPickupTakenOrVanished(Pickup pPickup)
    {
        _isActive = false;
    }

    protected void Update()
    {
        if (_isActive)
        {
            float timeSinceStart = Time.time - _startTime;
            // The sway amplitude grows from 0 to Amplitude over the first 2 seconds.
            float sineFactor = Mathf.Min(timeSinceStart * 0.5f, 1.0f);

            Vector2 playerPosition = _myPickup.GameContext.Player.Movement.Position;

            _myTransform.localPosition = new Vector3
            (
                _startPosition.x + sineFactor * Mathf.Sin(timeSinceStart * HorizontalSpeed) * Amplitude, 
                _myTransform.localPosition.y + _actualVerticalSpeed * Time.deltaTime, 
                _myTransform.localPosition.z
            );

            // While the token is more than 9 units above the player, its speed falls by 60 per
            // second down to VerticalSpeed; for example, going from 30 to 10 takes about 0.33
            // seconds.
            if (_myTransform.localPosition.y > playerPosition.y + 9.0f)
            {
                _actualVerticalSpeed = Mathf.Max(VerticalSpeed, _actualVerticalSpeed - 60.0f * Time.deltaTime);
            }
        }
    }



    public float Amplitude;

    public float VerticalSpeed;
    public float VerticalSpeedMaximum;
    public float HorizontalSpeed;
    public ParticleSystem SpawnParticleTrailPrefab;


    protected Transform _myTransform;
    protected Pickup _myPickup;
    protected ParticleSystem _spawnTrail;

    protected float _actualVerticalSpeed;
    protected bool _isActive;
    protected Vector2 _startPosition = Vector2.zero;
    protected float _startTime;
}
