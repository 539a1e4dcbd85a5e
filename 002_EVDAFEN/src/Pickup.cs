/*
 * Base behaviour for collectibles placed in the level; subclasses supply what taking does, their
 * unlock rule and their level. ResetAndPlace readies an object for reuse. Take, or the timeout in
 * Update, removes it by moving it aside instead of destroying it. Take acts only while CanBeTaken
 * holds, meaning the pickup is unlocked and not yet taken. It then plays a sound, runs OnPickup,
 * removes the object, bursts particles and raises Taken. Locked pickups show a lock overlay and
 * use a fixed 10 s lifetime.
 */
using System;
using EVDAFEN;
using UnityEngine;

public abstract class Pickup : MonoBehaviour
{
    private const int MaxPickupSounds = 3;
    private const float TimeoutTimeLocked = 10.0f;

    /// <summary>
    /// Shared by all pickups; it cycles the sound channel name used by PlayPickupSoundFrom.
    /// </summary>
    private static int _audioIndex = 0;
    public float TimeoutTime = 10.0f;
    public Upgrades Type;

    public AudioClip[] PickupSounds;
    public ParticleSystem PickupParticlesPrefab;
    public ParticleSystem VanishParticlesPrefab;
    public Transform LockPrefab;

    protected float _collisionRadius;
    protected Transform _myTransform;
    protected bool _hasBeenTaken;
    protected Transform _ghostLock;
    private float _creationTime;

    private Vector2 _lastKnownPosition;
    protected GameContext _gameContext;

    /// <summary>
    /// Raised after a successful Take; Vanished is raised when a powerup times out.
    /// </summary>
    public Action<Pickup> Taken;
    public Action<Pickup> Vanished;
    public Action WasReset;

    protected abstract void OnRestart();
    protected abstract void OnPickup(Player pTakingPlayer);
    public abstract int GetLevel();

    public GameContext GameContext
    {
        get { return _gameContext; }
    }

    public bool HasBeenTaken
    {
        get { return _hasBeenTaken; }
    }

    public float Lifetime
    {
        get { return Time.time - _creationTime; }
    }

    protected void Awake()
    {
        _myTransform = transform;
    }

    /// <summary>
    /// Setting true adds a lock overlay, disables idle squashing and pauses the animation; false
    /// reverses that and resets the scale to one. Setting the value it already has does nothing.
    /// </summary>
    public bool HasLockedStyle
    {
        get { return _ghostLock != null; }
        set
        {
            if (value == true)
            {
                if (_ghostLock == null)
                {
                    IdleSquashing idleSquash = GetComponent<IdleSquashing>();
                    if (idleSquash != null)
                    {
                        idleSquash.enabled = false;
                    }
                    
                    tk2dAnimatedSprite animSprite = GetComponent<tk2dAnimatedSprite>();
                    if (animSprite != null)
                    {
                        animSprite.Pause();
                    }

                    _ghostLock = (Transform)Instantiate(LockPrefab);
                    _ghostLock.parent = transform;
                    _ghostLock.localPosition = Vector3.zero;
                }
            }
            else if (_ghostLock != null)
            {
                IdleSquashing idleSquash = GetComponent<IdleSquashing>();
                if (idleSquash != null)
                {
                    idleSquash.enabled = true;
                }

                tk2dAnimatedSprite animSprite = GetComponent<tk2dAnimatedSprite>();
                if (animSprite != null)
                {
                    animSprite.Play();
                }
                
                Destroy(_ghostLock.gameObject);
                _ghostLock = null;
                transform.localScale = Vector3.one;
            }
        }
    }

    public Vector2 Position
    {
        get { return _lastKnownPosition; }
        set
        {
            // Before Awake has cached the transform, the value is dropped and the stored position
            // stays unchanged.
            if (_myTransform != null)
            {
                _myTransform.localPosition = value;
                _lastKnownPosition = value;
            }
        }
    }

    public bool CanBeTaken
    {
        get
        {
            if (IsUnlocked == false)
            {
                return false;
            }

            return _hasBeenTaken == false;
        }
    }

    public virtual bool IsUnlocked
    {
        get
        {
            return true;
        }
    }

    public void Take(Player pTakingPlayer)
    {
        if (CanBeTaken == true)
        {
            // Captured before RemoveFromGame moves the object, so the particle burst appears where
            // the pickup was taken.
            Vector3 ownPosition = _myTransform.position;
            if (PickupSounds.Length > 0)
            {
                PlayPickupSoundFrom(PickupSounds);
            }

            OnPickup(pTakingPlayer);

            RemoveFromGame();
            if (PickupParticlesPrefab != null)
            {
                ParticleBurstManager.Instance.Burst(PickupParticlesPrefab, ownPosition);
            }

            if (Taken != null)
            {
                Taken(this);
            }
        }
    }

    protected void PlayPickupSoundFrom(AudioClip[] pChoices)
    {
        // Successive pickups use pickup_1, pickup_2, pickup_0, pickup_1 and so on, so only three
        // channel names are used in turn, each stopped before it is played again.
        _audioIndex = (_audioIndex + 1) % MaxPickupSounds;
        Audio.Stop("pickup_" + _audioIndex);
        Audio.PlayRandom("pickup_" + _audioIndex, pChoices, _myTransform.localPosition);
    }

	public void RemoveFromGame()
	{
        _hasBeenTaken = true;
		// Pushes the object to local x = 250, keeping y and z, rather than destroying it;
		// ResetAndPlace brings it back later.
		_myTransform.localPosition = new Vector3(250.0f, _myTransform.localPosition.y, _myTransform.localPosition.z);
	}

	public void ResetAndPlace(GameContext pContext, Vector2 pPosition, Transform pParent = null)
	{
        _gameContext = pContext;
        _hasBeenTaken = false;
		_myTransform.parent = pParent;
		_myTransform.localPosition = pPosition;
        _lastKnownPosition = pPosition;
        _creationTime = Time.time;
        // A blink may have hidden it before it was taken or vanished.
        this.transform.SetVisibleRecursively(true);

        if (WasReset != null)
        {
            WasReset();
        }

        // WasReset fires before the subclass's OnRestart, and the lock style is applied last from
        // the current IsUnlocked value.
        OnRestart();

        HasLockedStyle = IsUnlocked == false;
    }

    protected void Start()
    {
        HasLockedStyle = IsUnlocked == false;
    }

    protected void Update()
    {
        if (_hasBeenTaken == false)
        {
            // Keeps Position current while the object moves on its own, for example while a coin
            // is being attracted.
            _lastKnownPosition = _myTransform.localPosition;

            if (IsPowerup == true)
            {
                // Example: with a 10 s timeout, the pickup blinks from 7 s, toggling every 1/15 s
                // of game time, and vanishes at 10 s. Coins override IsPowerup and skip all of
                // this.
                float timeout = IsUnlocked ? TimeoutTime : TimeoutTimeLocked;
                if (Lifetime >= timeout)
                {
                    if (VanishParticlesPrefab != null)
                    {
                        ParticleBurstManager.Instance.Burst(VanishParticlesPrefab, _myTransform.position);
                    }

                    RemoveFromGame();

                    if (Vanished != null)
                    {
                        Vanished(this);
                    }
                }
                else if (Lifetime >= timeout - 3.0f)
                {
                    bool isVisible = (int)(Lifetime * 15.0f) % 2 == 0;
                    this.transform.SetVisibleRecursively(isVisible);
                }
            }
        }
    }

    public float CollisionRadius
    {
        get { return _collisionRadius; }
    }

    public virtual bool IsPowerup
    {
        get { return true; }
    }

    /// <summary>
    /// Level 0 means not owned and returns null; level n selects entry n − 1, clamped to the last
    /// entry. For example, level 5 with three entries returns index 2. An empty array throws.
    /// </summary>
    protected T GetUpgradeData<T>(T[] pArray) where T : class
    {
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
        int currentLevel = profile.UpgradeInventory.GetLevel<T>();

        if (currentLevel == 0)
        {
            return null;
        }

        int maxLevel = pArray.Length - 1;
        if (maxLevel < 0)
        {
            throw new Exception("UpgradeData not defined for " + this);
        }
        
        currentLevel = Mathf.Clamp(currentLevel - 1, 0, maxLevel);
        
        return pArray[currentLevel];
    }

    protected int GetUpgradeLevel<T>() where T : class
    {
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
        return profile.UpgradeInventory.GetLevel<T>();
    }
}
