using UnityEngine;

/// <summary>
/// The "Game" scene: the GameContext with its world (player, tracking camera, level and pickup
/// generators, rising death line, milestone coin walls and confetti), the "_Interface Camera", the
/// menus (MenuScene), what the round shows (RoundScene) and Startup, which runs the services,
/// prepares the game and goes to the first menu. Startup is made last, so it starts after the world
/// it prepares.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		GameContext gameContext = new GameObject("GameContext").AddComponent<GameContext>();
		gameContext.Player = BuildPlayer(gameContext);
		gameContext.TrackingCamera = BuildTrackingCamera(gameContext.Player);
		gameContext.LevelGenerator = BuildLevelGenerator(gameContext);
		gameContext.PickupGenerator = BuildPickupGenerator(gameContext);
		gameContext.RisingDeathLine = BuildRisingDeathLine(gameContext);
		BuildMilestones(gameContext);

		Camera interfaceCamera = new GameObject("_Interface Camera").AddComponent<Camera>();
		interfaceCamera.orthographic = true;

		MenuSceneParts menus = MenuScene.Build(gameContext, interfaceCamera);
		gameContext.StuntManager = menus.StuntManager;
		gameContext.MenuStateCollection = menus.Collection;
		RoundScene.Build(gameContext);

		Startup startup = new GameObject("Startup").AddComponent<Startup>();
		startup.GameContext = gameContext;
		startup.StartMenu = menus.StartMenu;
		startup.MenuStateCollection = menus.Collection;
		startup.LocalNotificationRewards = menus.LocalNotificationRewards;
	}

	/// <summary>
	/// The player, its feet at its position, with the figure wearing the profile's outfit.
	/// </summary>
	private static Player BuildPlayer(GameContext pGameContext)
	{
		GameObject playerObject = new GameObject("Player");
		Player player = playerObject.AddComponent<Player>();
		player.GameContext = pGameContext;
		playerObject.AddComponent<PlayerMovement>();
		playerObject.AddComponent<PlayerController>();
		playerObject.AddComponent<PickupCollector>();

		GameObject figureObject = AddChild(playerObject, "Figure");
		PlayerBodySprite figure = figureObject.AddComponent<PlayerBodySprite>();
		figure.Body = AddChild(figureObject, "Body").AddComponent<tk2dAnimatedSprite>();
		figure.Body.anim = WorldData.MakeAnimation("Player Animation", "walk", "huge");
		figure.Shirt = AddChild(figureObject, "Shirt").AddComponent<tk2dSprite>();
		figure.Pants = AddChild(figureObject, "Pants").AddComponent<tk2dSprite>();
		figure.Hat = AddChild(figureObject, "Hat").AddComponent<tk2dSprite>();
		return player;
	}

	/// <summary>
	/// Follows the player a little above it, never more than 6 below it.
	/// </summary>
	private static TrackingCamera BuildTrackingCamera(Player pPlayer)
	{
		GameObject cameraObject = new GameObject("TrackingCamera");
		TrackingCamera trackingCamera = cameraObject.AddComponent<TrackingCamera>();
		trackingCamera.TrackingObject = pPlayer.transform;
		trackingCamera.TrackingOffset = 2f;
		trackingCamera.VelocityPredictionFactor = 0.1f;
		trackingCamera.Smoothing = 5f;
		trackingCamera.MaxFallbehind = -6f;

		Camera camera = AddChild(cameraObject, "Camera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 16f;
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		return trackingCamera;
	}

	private static LevelGenerator BuildLevelGenerator(GameContext pGameContext)
	{
		LevelGenerator levelGenerator = new GameObject("Level").AddComponent<LevelGenerator>();
		levelGenerator.GameContext = pGameContext;
		levelGenerator.TowerUpgradeDatabase = WorldData.MakeTowerUpgrades();
		levelGenerator.StaticAssets = WorldData.MakeStaticAssets();
		levelGenerator.StaticSkinsCollection = WorldData.MakeTowerSkins();
		levelGenerator.PreloadTowerSkins = new string[] { "Stone" };
		return levelGenerator;
	}

	/// <summary>
	/// On the level's object, whose new floors it puts coins on.
	/// </summary>
	private static PickupGenerator BuildPickupGenerator(GameContext pGameContext)
	{
		PickupGenerator pickupGenerator = pGameContext.LevelGenerator.gameObject.AddComponent<PickupGenerator>();
		pickupGenerator.GameContext = pGameContext;
		pickupGenerator.CoinPrefab = WorldData.MakeCoinPrefab();
		pickupGenerator.PowerupPickups = WorldData.MakePowerupPrefabs();
		pickupGenerator.CoinValueUpgrades = WorldData.MakeCoinValues();
		pickupGenerator.GuaranteePickupsBelowFloorLevel = 50;
		return pickupGenerator;
	}

	/// <summary>
	/// Waits below the start floor until the player is 5 floors (4.71 each) up, then rises,
	/// speeding up 10 times at most.
	/// </summary>
	private static RisingDeathLine BuildRisingDeathLine(GameContext pGameContext)
	{
		GameObject lineObject = new GameObject("RisingDeathLine");
		RisingDeathLine deathLine = lineObject.AddComponent<RisingDeathLine>();
		deathLine.GameContext = pGameContext;
		deathLine.StartingHeight = -10f;
		deathLine.StartScrollThresholdHeight = 5 * 4.71f;
		deathLine.MaximumHeightDifference = 30f;
		deathLine.MaximumHeightRubberbandFactor = 0.5f;
		deathLine.CameraMargin = 2f;
		deathLine.FloorCollapseOffset = 5f;
		deathLine.RecyclingOffset = 20f;
		deathLine.SpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		deathLine.MaxDifficultyIncreases = 10f;

		GameObject gradient = AddChild(lineObject, "DeathGradient");
		gradient.AddComponent<MeshRenderer>();
		deathLine.DeathGradient = gradient.transform;
		return deathLine;
	}

	/// <summary>
	/// Every 50 floors climbed in a round: a wall of coins 12 above the player and confetti at the
	/// bottom of the view.
	/// </summary>
	private static void BuildMilestones(GameContext pGameContext)
	{
		GameObject milestones = new GameObject("Milestones");
		MilestoneDetector detector = milestones.AddComponent<MilestoneDetector>();
		detector.GameContext = pGameContext;

		CoinWallGenerator coinWalls = milestones.AddComponent<CoinWallGenerator>();
		coinWalls.MilestoneDetector = detector;
		coinWalls.PickupGenerator = pGameContext.PickupGenerator;
		coinWalls.RewardDatabase = WorldData.MakeCoinWallRewards();
		coinWalls.Offset = 12f;
		coinWalls.ShortcutPowerOffset = 20f;

		ConfettiGenerator confetti = milestones.AddComponent<ConfettiGenerator>();
		confetti.GameCamera = pGameContext.TrackingCamera.GetComponentInChildren<Camera>();
		confetti.MilestoneDetector = detector;
		confetti.FullFloorParticle = WorldData.MakeConfetti();
	}

	private static GameObject AddChild(GameObject pParent, string pName)
	{
		GameObject child = new GameObject(pName);
		child.transform.parent = pParent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}
}
