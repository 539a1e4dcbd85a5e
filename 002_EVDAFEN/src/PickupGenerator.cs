using EVDAFEN;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class handles the generation of powerups and coins in the tower.
/// Coins are generated in patterns based on the game map.
/// </summary>
[RequireComponent(typeof(LevelGenerator))]
public class PickupGenerator : MonoBehaviour, IPickupProvider
{
    public GameContext GameContext;

    /// <summary>
    /// The possible powerup pickups this generator may generate.
    /// </summary>
    public Pickup[] PowerupPickups;
    /// <summary>
    /// The coin generator template that this generator uses to instantiate coins when necessary.
    /// </summary>
    public CoinPickup CoinPrefab;
    /// <summary>
    /// Effect highlighting the spawn of a pattern, such as twinkling stars.
    /// </summary>
    public ParticleSystem CoinPatternSpawnEffectPrefab;
    
	/// <summary>
	/// The floor below which pickups will always choose from a filtered list of only unlocked pickups.
	/// </summary>
	public int GuaranteePickupsBelowFloorLevel;

    /// <summary>
    /// Database defining global data about Collectibles.
    /// </summary>
    public CollectibleDatabase CollectibleDatabase;

    /// <summary>
    /// Data about coin value upgrades.
    /// </summary>
    public CoinValueUpgradeData[] CoinValueUpgrades;

    /// <summary>
    /// Reference to Transform subobject
    /// </summary>
    protected Transform _myTransform;

    /// <summary>
    /// The arrangement of the various parts of the game (floors, coins, etc.)
    /// </summary>
    protected ITowerLayout _towerLayout;

    /// <summary>
    /// Link to the level generator. It tells us when new floors get instantiated that aren't being recycled.
    /// Generating coins and (powerups) spawner pickups together saves us from doing things in two different update loops.
    /// </summary>
    protected LevelGenerator _levelGenerator;

    [HideInInspector]
    public float CoinFormationSpawnFrequency = 1;

    [HideInInspector]
    public float PowerupSpawnFrequency = 1;

    /// <summary>
    /// Registered objects.
    /// </summary>
    protected LinkedList<Pickup> _allActivePickups = new LinkedList<Pickup>();

    /// <summary>
    /// Registered objects that do not need to be recycled.
    /// </summary>
    protected LinkedList<Pickup> _activeNonrecyclables = new LinkedList<Pickup>();
    
    /// <summary>
    /// Registered coins.
    /// </summary>
    protected LinkedList<CoinPickup> _activeCoins = new LinkedList<CoinPickup>();

    /// <summary>
    /// Pool for recycling coins that aren't being used.
    /// </summary>
    protected IPool<Component> _coinPool;

    /// <summary>
    /// Position that hidden pickups are moved to.
    /// </summary>
    protected static readonly Vector2 OffscreenPosition = new Vector2(2500, 0);

    /// <summary>
    /// Sets the floor on which to generate new coins.
    /// </summary>
    private int _generateCoinsOnNextFloor;

    /// <summary>
    /// Indicates whether the player has attempted to begin the game yet.
    /// </summary>
    private bool _hasBegunPickupTimer;

    /// <summary>
    /// The powerup pickup that we just upgraded, and therefore which may be selected as the first spawned powerup after 
    /// all other post-game-over behavior.
    /// </summary>
    private Pickup _justUpgradedThisPickup;

    /// <summary>
    /// Component that spawns coin patterns.
    /// </summary>
    private CoinPatternSpawner _coinPatternSpawner;

    

    #region IPickupProvider

    /// <summary>
    /// Event triggered when a coin wasn't taken and has been recycled.
    /// </summary>
    public event System.Action<float> RecycleUntakenCoin;

    /// <summary>
    /// List of active coins.
    /// </summary>
    public LinkedList<CoinPickup> CoinPickups
    {
        get { return _activeCoins; }
    }

    /// <summary>
    /// List of active pickups.
    /// </summary>
    public LinkedList<Pickup> Pickups
    {
        get { return _allActivePickups; }
    }

    #endregion

    /// <summary>
    /// Minimum power up spawn delay.
    /// </summary>
    private float MinPowerUpSpawnDelay = 20.400002f;

    /// <summary>
    /// Maximum power up spawn delay. Kept close to the minimum because we want a pretty steady
    /// stream of coins between powerups. 
    /// </summary>
    private float MaxPowerUpSpawnDelay = 26.400002f;

    /// <summary>
    /// Minimum power up spawn delay for early spawn upgrade. Note this delay comes after the player has passed the tenth floor.
    /// </summary>
    private float MinPowerUpSpawnDelayEarly = 8.5f;

    /// <summary>
    /// Maximum power up spawn delay for early spawn upgrade. Note this delay comes after the player has passed the tenth floor.
    /// </summary>
    private float MaxPowerUpSpawnDelayEarly = 11.0f;

    #region Unity3D

    /// <summary>
    /// Awake subscribes to floor creation before any floor is generated, so the first floors can
    /// receive coins.
    /// </summary>
    protected void Awake()
	{
	    _myTransform = transform;
        _levelGenerator = GetComponent<LevelGenerator>();
	    _levelGenerator.FloorCreated += this.OnFloorCreated;

        // The pool holds 100 coins. When all are in use, the oldest coin is taken back for reuse.
        _coinPool = new PrefabPool(CoinPrefab, 100, PrefabPool.RecyclingStrategy.RecycleOldest);

        GameContext.GameStarted += this.OnGameStarted;
	}

    protected void Start()
    {
        // The spawner is a child object, so it is destroyed together with this generator.
        var spawnerObject = new GameObject("Coin Pattern Spawner");
        spawnerObject.transform.parent = transform;
        _coinPatternSpawner = spawnerObject.AddComponent<CoinPatternSpawner>();
        _coinPatternSpawner.PickupGenerator = this;
        _coinPatternSpawner.SpawnEffectPrefab = CoinPatternSpawnEffectPrefab;
    }

    private void OnGameStarted()
    {
        // Both frequencies go back to 1 at the start of every game, so values changed during a run
        // don't carry over.
        CoinFormationSpawnFrequency = 1f;
        PowerupSpawnFrequency = 1f;

        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

        // Only an upgrade made since the second-last game started counts as just upgraded. The
        // first powerup of that type wins.
        if (profile.UpgradeInventory.LatestUpgradeTime >= profile.SecondLastPlayedGameStarted)
        {
            foreach (Pickup pickup in PowerupPickups)
            {
                if (profile.UpgradeInventory.LatestUpgradeType == pickup.Type)
                {
                    _justUpgradedThisPickup = pickup;
                    break;
                }
            }
        }
    }

    #endregion

	/// <summary>
	/// Reset the generator for a new game.
	/// </summary>
	/// <param name="pLayout">New layout describing the pickups.</param>
	public void Restart(ITowerLayout pLayout)
	{
	    _towerLayout = pLayout;

	    // 1e20 is above any reachable height, so every registered pickup is unregistered, recycled
	    // or destroyed. The warnings then flag anything left over.
	    RecycleBelow(1e20f);
		
		if (_allActivePickups.Count > 0)
		{
			Debug.LogWarning("Active pickups was non-empty after restart");
		}
		if (_activeCoins.Count > 0)
		{
			Debug.LogWarning("Active coins was non-empty after restart");
		}
		if (_activeNonrecyclables.Count > 0)
		{
			Debug.LogWarning("Active nonrecyclables was non-empty after restart");
		}
		// Stops a powerup timer still pending from the previous game.
		CancelInvoke("OnSpawnPickupTimer");

        // Coins begin 10 floors above the start floor.
        _generateCoinsOnNextFloor = _towerLayout.StartFloor + 10;

        // An empty layout never starts the powerup timer.
        if (pLayout is EmptyTowerLayout == false)
        {
            // A game that ended below floor 10 left the handler subscribed.
            GameContext.Player.Movement.Jumped -= OnPlayerJumped;
            GameContext.Player.Movement.Jumped += OnPlayerJumped;

            _hasBegunPickupTimer = false;
        }
	}

    public void OnPlayerJumped()
    {
        if (_hasBegunPickupTimer)
        {
            return;
        }

        // The timer starts only once the player reaches floor 10, measured from zero regardless of
        // the start floor (10 * 4.71 = 47.1 in arcade mode). The handler then unsubscribes so it
        // runs once per game.
        if (GameContext.Player.transform.position.y >= GameContext.TowerLayout.GetHeightAtFloorLevel(10, true))
        {
            GameContext.Player.Movement.Jumped -= OnPlayerJumped;

                _hasBegunPickupTimer = true;

                if (_justUpgradedThisPickup != null)
                {
                    // The delay is divided by the frequency, so a frequency of 2 halves it. Zero
                    // or less never schedules a spawn.
                    if (PowerupSpawnFrequency > 0)
                    {
                        Invoke("OnSpawnPickupTimer", UnityEngine.Random.Range(MinPowerUpSpawnDelayEarly, MaxPowerUpSpawnDelayEarly) / PowerupSpawnFrequency);
                    }

                }
                else
                {
                    if (PowerupSpawnFrequency > 0)
                    {
                        Invoke("OnSpawnPickupTimer", UnityEngine.Random.Range(MinPowerUpSpawnDelay, MaxPowerUpSpawnDelay) / PowerupSpawnFrequency);
                    } 
                }
        }
    }

    public void OnSpawnPickupTimer()
    {
        // Both the initial timer and ActivePickupVanished schedule this call, so any duplicate
        // pending call is cleared first.
        CancelInvoke("OnSpawnPickupTimer");

        if (GameContext.IsGameOver)
        {
            return;
        }

        SpawnRandomPickup();
    }

    /// <summary>
    /// The next powerup is scheduled only after the current one is taken or gone, so powerups come
    /// one after another. Unsubscribing both events keeps a pickup from scheduling twice.
    /// </summary>
    protected void ActivePickupVanished(Pickup pPickup)
    {
        pPickup.Vanished -= ActivePickupVanished;
        pPickup.Taken -= ActivePickupVanished;

        if (PowerupSpawnFrequency > 0)
        {
            Invoke("OnSpawnPickupTimer", UnityEngine.Random.Range(MinPowerUpSpawnDelay, MaxPowerUpSpawnDelay) / PowerupSpawnFrequency);
        }
    }

    private void Update()
    {
        RecycleBelow(_levelGenerator.LowBound);
    }

    /// <summary>
    /// Recycles or destroys all pickups at or below this height.
    /// </summary>
    private void RecycleBelow(float pHeight)
    {
        // Only the head of this list is checked, which relies on pickups being appended in rising
        // height. A destroyed (null) head is dropped as well.
        while (_allActivePickups.Count > 0 && (_allActivePickups.First.Value == null || _allActivePickups.First.Value.Position.y <= pHeight))
        {
            _allActivePickups.RemoveFirst();
        }

        // Every coin is checked, not just the head, and coins below the height go back to the
        // pool.
        var cursor = _activeCoins.First;

        while (cursor != null)
        {
            if (cursor.Value.Position.y <= pHeight)
            {
                // Only coins that were never taken are reported, passing their height.
                if (RecycleUntakenCoin != null && !cursor.Value.HasBeenTaken)
                {
                    RecycleUntakenCoin(cursor.Value.Position.y);
                }

                // The cursor moves on before its node is removed, so the walk can continue.
                var node = cursor;
                cursor = cursor.Next;

                _coinPool.Recycle(node.Value);
                _activeCoins.Remove(node);
            }
            else
            {
                cursor = cursor.Next;
            }
        }

        // Non-recycled pickups are destroyed. A destroyed powerup still counts as vanished, so the
        // next spawn is scheduled.
        while (_activeNonrecyclables.Count > 0 && _activeNonrecyclables.First.Value.Position.y <= pHeight)
        {
            var pickup = _activeNonrecyclables.First.Value;

            _activeNonrecyclables.RemoveFirst();

            if (pickup.IsPowerup)
            {
                ActivePickupVanished(pickup);
            }

            Destroy(pickup.gameObject);
        }
    }

    public void HidePowerupsBelow(float pHeight)
    {
        foreach (var pickup in _allActivePickups)
        {
            if (!pickup.IsPowerup)
            {
                continue;
            }
            if (pickup.Position.y < pHeight)
            {
                // The powerup is moved offscreen, not removed, so it stays registered until
                // RecycleBelow handles it.
                pickup.Position = OffscreenPosition;
            }
        }
    }

    /// <summary>
    /// The range is half-open: pBottom is included and pTop is excluded.
    /// </summary>
    public void HideCoinsBetween(float pBottom, float pTop)
    {
        foreach (var coin in _activeCoins)
        {
            if (coin.Position.y < pBottom)
            {
                continue;
            }
            if (coin.Position.y >= pTop)
            {
                continue;
            }

            coin.Position = OffscreenPosition;
        }
    }

    public bool HasUntakenCoinsBetween(float pBottom, float pTop)
    {
        foreach (var coin in _activeCoins)
        {
            if (coin.HasBeenTaken)
            {
                continue;
            }
            if (coin.Position.y < pBottom)
            {
                continue;
            }
            if (coin.Position.y >= pTop)
            {
                continue;
            }

            return true;
        }

        return false;
    }
    public CoinPickup GenerateCoin(UnityEngine.Vector2 pPosition)
    {
        var profile = PlayerProfileRegistry.Instance.ActiveProfile;
        // The coin upgrade level indexes CoinValueUpgrades, so the array needs an entry for every
        // reachable level.
        var coinLevel = profile.UpgradeInventory.GetLevel(Upgrades.CoinValue);
        var data = this.CoinValueUpgrades[coinLevel];

        int floor = this._towerLayout.GetFloorLevelAtHeight(pPosition.y);

        double tripleProbability = 0;
        double doubleProbability = 0;

        if (floor >= data.DoubleMinimumFloor)
        {
            doubleProbability = data.DoubleProbability;
        }
        if (floor >= data.TripleMinimumFloor)
        {
            tripleProbability = data.TripleProbability;
        }

        int value = 0;
        var random = UnityEngine.Random.value;

        // A single roll decides the value. With triple 0.1 and double 0.2, rolls below 0.1 give 3,
        // below 0.3 give 2, and the rest give 1.
        if (random < tripleProbability)
        {
            value = 3;
        }
        else if (random < tripleProbability + doubleProbability)
        {
            value = 2;
        }
        else
        {
            value = 1;
        }

        // value is always 1..3 here, so this always returns a coin.
        if (value > 0)
        {
            return this.GenerateCoinWithValue(pPosition, value);
        }

        return null;
    }

    public CoinPickup GenerateCoinWithValue(UnityEngine.Vector2 pPosition, int pValue)
    {
        if (pValue == 1)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x1);
        }
        else if (pValue == 2)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x2);
        }
        else if (pValue == 3)
        {
            return this.GenerateCoinWithType(pPosition, CoinType.x3);
        }
        else
        {
            // Only values 1, 2 and 3 have a coin type.
            throw new System.ArgumentOutOfRangeException("pValue");
        }
    }

    /// <summary>
    /// Instantiate a coin at this position and with this type of coin.
    /// </summary>    
    public CoinPickup GenerateCoinWithType(UnityEngine.Vector2 pPosition, CoinType pType)
    {
        var coin = _coinPool.Take() as CoinPickup;

        coin.ResetAndPlace(this.GameContext, pPosition, _myTransform, pType);
        _activeCoins.AddLast(coin);
        // Coins go in both lists. RecycleBelow later removes them from each list separately.
        _allActivePickups.AddLast(coin);

        return coin;
    }

    public void GenerateCoinPattern(UnityEngine.Vector2 pPosition, CoinPattern pPattern)
    {
        _coinPatternSpawner.SpawnPattern(pPattern, pPosition, 0);
    }

    /// <summary>
    /// Fired when a new floor is instantiated.
    /// </summary>
    protected void OnFloorCreated(Floor pFloor)
    {
        if (_towerLayout == null)
        {
            return;
        }

		// Generate coins.
        if (_coinPool != null && _coinPool.CanTake && pFloor.OriginalLevel >= _generateCoinsOnNextFloor)
        {
            // The formation is centered horizontally on the floor, 1.4 above it.
            Vector2 formationCenter = new Vector2((pFloor.Left + pFloor.Right) / 2f, pFloor.Height + 1.4f);
            CoinFormation coinFormation;
            if (_towerLayout.GetCoinFormationForFloor(pFloor, out coinFormation))
            {
                foreach (Vector2 offset in coinFormation.Positions)
                {
                    GenerateCoin(formationCenter + offset);
                }
            }

            // At zero frequency the target floor stops advancing, so every later floor gets a
            // formation. Otherwise the step is 4..11 floors divided by the frequency, at least 1;
            // at frequency 2 that is 2..5.
            if (CoinFormationSpawnFrequency > 0)
            {
                // Spawn next coins within 4-11 floors, scaled by the spawn frequency.
                _generateCoinsOnNextFloor += Mathf.Max(1, (int)(UnityEngine.Random.Range(4, 12) / CoinFormationSpawnFrequency));
            }
        }
    }

    protected bool PlayerHasUnlockedAnyPowerups
    {
        get
        {
            foreach (var pickup in PowerupPickups)
            {
                if (pickup.IsUnlocked)
                {
                    return true;
                }
            }

            return false;
        }
    }

    protected Pickup GetNextPickup()
    {
        // A just-upgraded powerup is served once, ahead of any random choice.
        if (_justUpgradedThisPickup != null)
        {
            var result = _justUpgradedThisPickup;

            _justUpgradedThisPickup = null;

            return result;
        }
        else
        {
            List<Pickup> pickups = new List<Pickup>();
            foreach (Pickup p in this.PowerupPickups)
            {
                if (p.IsUnlocked)
                {
                    pickups.Add(p);
                }
            }

            // Returns null when nothing is unlocked, and then no powerup spawns.
            if (pickups.Count > 0)
            {
                return pickups.Choose();
            }
            else
            {
                return null;
            }
        }
    }



    protected void SpawnRandomPickup()
    {
        if (PowerupPickups.Length > 0)
        {
            var choice = GetNextPickup();

            if (choice != null)
            {
                // The powerup spawns 25 above the camera, at x = 0.
                Pickup newPickup = CreatePickup(this.GameContext.TrackingCamera.transform.position.y + 25f, choice);

                if (newPickup != null)
                {
                    newPickup.Vanished += ActivePickupVanished;
                    newPickup.Taken += ActivePickupVanished;
                }
            }
        }
    }

    protected Pickup CreatePickup(float pHeight, Pickup choice)
    {
        var pickupPosition = new Vector2(0, pHeight);

        // The clone is registered as non-recycled, so it is destroyed once it falls below the
        // recycle height.
        Pickup newPickup = (Pickup)Instantiate(choice);
        if (newPickup != null)
        {
            newPickup.ResetAndPlace(this.GameContext, pickupPosition, _myTransform);
            RegisterPickup(newPickup);
        }

        return newPickup;
    }

    /// <summary>
    /// Registers a unique pickup that does not participate in prefab recycling.
    /// </summary>
    public void RegisterPickup(Pickup pPickup)
    {
        _activeNonrecyclables.AddLast(pPickup);
        _allActivePickups.AddLast(pPickup);
    }
}
/// <summary>
/// The chances of a coin being worth 2 or 3, each active from its minimum floor. Triple is checked
/// first, and double's range follows it.
/// </summary>
[System.Serializable]
public class CoinValueUpgradeData
{
    public float DoubleProbability;
    public int DoubleMinimumFloor;
    public float TripleProbability;
    public int TripleMinimumFloor;
}
