/*
 * Spawns reward token pickups at random intervals during a run, once the active profile reaches
 * MinimumPlayerLevel and the player is above MinimumFloor. OnGameStarted sets a countdown, and
 * Update ticks it down. Each spawn places a pickup, registers it with the pickup generator and
 * draws the next interval, sometimes from the shorter double-spawn range.
 */
using UnityEngine;
using EVDAFEN;

public class RewardTokenGenerator : MonoBehaviour {

	public RewardTokenPickup PickupPrefab;
	public GameContext GameContext;
	public CollectibleDatabase CollectibleDatabase;

    public int MinimumPlayerLevel;
	public int MinimumFloor;
	public float MinimumTimeInterval;
	public float MaximumTimeInterval;
    public float ChanceToDoubleSpawn;
    public float MinimumDoubleSpawnTimeInterval;
    public float MaximumDoubleSpawnTimeInterval;

	private float _spawnTimer;
	/// <summary>
	/// Set to 1 at game start and never changed here, so the intervals are divided by 1.
	/// </summary>
	private float _frequencyModifier;
    private PlayerProfile _profile;

	
	// Use this for initialization
	void Awake () {
		GameContext.GameStarted += OnGameStarted;
        // The profile is read once here, and its level is checked against MinimumPlayerLevel every
        // frame.
        _profile = PlayerProfileRegistry.Instance.ActiveProfile;
	}

	void OnGameStarted () {
		_frequencyModifier = 1f;
		
		// In about 15% of runs the timer starts at zero, so a token spawns as soon as the floor
		// condition is met.
		if (UnityEngine.Random.value < 0.15f)
			ResetSpawnTimer(0f, 0f);
		else
			ResetSpawnTimer(MinimumTimeInterval / _frequencyModifier, MaximumTimeInterval / _frequencyModifier);
	}
	
	void ResetSpawnTimer (float pMinimumInterval, float pMaximumInterval) {
		_spawnTimer = UnityEngine.Random.Range(pMinimumInterval, pMaximumInterval);
	}
	
	// Update is called once per frame
	void Update () {

        if (_profile.PlayerLevel < MinimumPlayerLevel)
            return;

	    if (GameContext.IsGameRunning)
		{
			if (GameContext.Player.Movement.Position.y >= GameContext.TowerLayout.GetHeightAtFloorLevel(MinimumFloor, true))
			{
				_spawnTimer -= UnityEngine.Time.deltaTime;
			
				if (_spawnTimer <= 0f)
				{
					RewardTokenPickup pickup = (RewardTokenPickup) Instantiate(PickupPrefab);

					// Keeps the token's movement within ±8 units: with an amplitude of 2, the
					// centre is picked in -6..6, 20 units below the camera.
					float movementBoundary = 8f - pickup.GetComponent<RewardTokenMovement>().Amplitude;

					pickup.ResetAndPlace(GameContext, new Vector2((UnityEngine.Random.value * 2 - 1) * movementBoundary, GameContext.TrackingCamera.transform.position.y - 20f), null);
					GameContext.PickupGenerator.RegisterPickup(pickup);

                    if (UnityEngine.Random.value < ChanceToDoubleSpawn)
                        ResetSpawnTimer(MinimumDoubleSpawnTimeInterval, MaximumDoubleSpawnTimeInterval);
                    else
					    ResetSpawnTimer(MinimumTimeInterval / _frequencyModifier, MaximumTimeInterval / _frequencyModifier);
				}
			}
		}
	}
}
