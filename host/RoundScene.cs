using EVDAFEN;
using UnityEngine;

/// <summary>
/// What the "Game" scene has for the round itself, besides the world: the in-round display under the
/// "Game" state (countdown, score, multiplier, coins, the hurry-up sign, the enabled boosters' tray,
/// the help text, the stunt-completed notice), the death line's shake and dust, its speed-up
/// records, the reward tokens that fly up through the tower, the coin patterns a combo earns and
/// the powers' special coin patterns, and the tutorial pages' simulated tilting (a sway; a run one
/// way, then the other). Call it from the "Game" scene builder once the menus are built.
/// </summary>
public static class RoundScene
{
	public static void Build(GameContext pGameContext)
	{
		Transform display = MenuParts.Child(pGameContext.MenuStateCollection.transform.Find("Game"), "Display").transform;

		StartGameCountdown countdown = MenuParts.Text(display, "Countdown", string.Empty).gameObject.AddComponent<StartGameCountdown>();
		countdown.GameContext = pGameContext;
		countdown.Particles = MenuParts.Add<ParticleSystem>(display, "CountdownParticles");

		ScoreCounter score = MenuParts.Text(display, "Score", "0").gameObject.AddComponent<ScoreCounter>();
		score.GameContext = pGameContext;
		ScoreMultiplierText multiplier = MenuParts.Text(display, "Multiplier", string.Empty).gameObject.AddComponent<ScoreMultiplierText>();
		multiplier.GameContext = pGameContext;
		multiplier.MultiplierSounds = new AudioClip[1];
		IngameCoinCounter coins = MenuParts.Text(display, "Coins", "0").gameObject.AddComponent<IngameCoinCounter>();
		coins.GameContext = pGameContext;
		coins.MultiplierLabel = MenuParts.Text(coins.transform, "CoinMultiplier", string.Empty);

		WarningSign sign = MenuParts.Child(display, "WarningSign", new Vector3(0f, 4f, 0f)).AddComponent<WarningSign>();
		sign.Text = MenuParts.Text(sign.transform, "Text", string.Empty);
		sign.Sprite = sign.gameObject.AddComponent<tk2dSprite>();

		DeathLineHurryUpEffects effects = new GameObject("DeathLineEffects").AddComponent<DeathLineHurryUpEffects>();
		effects.GameContext = pGameContext;
		effects.DeathLine = pGameContext.RisingDeathLine;
		effects.GameCamera = pGameContext.TrackingCamera;
		effects.WarningSign = sign;
		effects.DustParticles = Particles("Dust");
		effects.StoneParticles = Particles("Stones");

		SpeedupRecordDetector records = effects.gameObject.AddComponent<SpeedupRecordDetector>();
		records.GameContext = pGameContext;
		records.RisingDeathLine = pGameContext.RisingDeathLine;

		RewardTokenGenerator tokens = new GameObject("RewardTokens").AddComponent<RewardTokenGenerator>();
		tokens.GameContext = pGameContext;
		tokens.PickupPrefab = RewardToken();
		tokens.MinimumPlayerLevel = 0;
		tokens.MinimumFloor = 10;
		tokens.MinimumTimeInterval = 15f;
		tokens.MaximumTimeInterval = 30f;
		tokens.ChanceToDoubleSpawn = 0.2f;
		tokens.MinimumDoubleSpawnTimeInterval = 2f;
		tokens.MaximumDoubleSpawnTimeInterval = 4f;

		ComboMeterCoinRewardGenerator comboRewards = tokens.gameObject.AddComponent<ComboMeterCoinRewardGenerator>();
		comboRewards.GameContext = pGameContext;
		comboRewards.PickupGenerator = pGameContext.PickupGenerator;
		comboRewards.RewardDatabase = ComboRewards();

		CoinPatternGenerator patterns = tokens.gameObject.AddComponent<CoinPatternGenerator>();
		patterns.GameContext = pGameContext;
		patterns.PickupGenerator = pGameContext.PickupGenerator;

		BoosterDatabaseManifest boosters = (BoosterDatabaseManifest)Resources.Load(MenuData.BoosterDatabasePath);
		tk2dSpriteCollectionData art = boosters.Boosters[0].IconCollection;
		IngameBoosterTray tray = MenuParts.Child(display, "BoosterTray", new Vector3(-3f, 7f, 0f)).AddComponent<IngameBoosterTray>();
		tray.GameContext = pGameContext;
		tray.BoosterDatabase = boosters;
		tray.IconPrefab = MenuParts.Prefab(MenuParts.Sprite<tk2dSprite>(null, "BoosterIcon", art, "blank"));
		tray.Spacing = new Vector2(1.2f, 0f);
		pGameContext.IngameBoosterTray = tray;

		IngameHelpText help = MenuParts.BistateChild(display, "HelpText", true).gameObject.AddComponent<IngameHelpText>();
		help.GameContext = pGameContext;
		help.SecondsUntilShow = 5f;
		MenuParts.Text(help.transform, "Text", string.Empty);

		StuntNotification notice = MenuParts.BistateChild(display, "StuntNotification", true).gameObject.AddComponent<StuntNotification>();
		notice.GameContext = pGameContext;
		notice.StuntText = MenuParts.Text(notice.transform, "Text", string.Empty);
		notice.Icon = MenuParts.Sprite<tk2dSprite>(notice.transform, "Icon", art, "blank");

		Transform tutorial = pGameContext.MenuStateCollection.transform.Find("Tutorial");
		TiltingTutorialPage tilting = tutorial.GetComponentInChildren<TiltingTutorialPage>();
		tilting.SimulationInput = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.75f, 1f), new Keyframe(2.25f, -1f), new Keyframe(3f, 0f));
		tilting.SimulationTime = 3f;
		HighJumpTutorialPage highJump = tutorial.GetComponentInChildren<HighJumpTutorialPage>();
		highJump.SimulationInput = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.4f, 1f), new Keyframe(1.6f, -1f), new Keyframe(3f, -1f));
		highJump.SimulationTime = 3f;
	}

	private static ParticleSystem Particles(string pName)
	{
		ParticleSystem particles = new GameObject(pName).AddComponent<ParticleSystem>();
		EngineHost.MakeAsset(particles.gameObject);
		return particles;
	}

	/// <summary>
	/// A token that rises from below the screen, swaying 3 units either side, and slows to a drift
	/// once it is well above the player.
	/// </summary>
	private static RewardTokenPickup RewardToken()
	{
		GameObject token = new GameObject("RewardToken");
		token.AddComponent<MeshRenderer>();
		RewardTokenPickup pickup = token.AddComponent<RewardTokenPickup>();
		pickup.PickupSounds = new AudioClip[0];
		RewardTokenMovement movement = token.AddComponent<RewardTokenMovement>();
		movement.Amplitude = 3f;
		movement.HorizontalSpeed = 2f;
		movement.VerticalSpeed = 2f;
		movement.VerticalSpeedMaximum = 20f;
		EngineHost.MakeAsset(token);
		return pickup;
	}

	/// <summary>
	/// Coins a combo earns above the player: one row of five at a multiplier of 2, two rows at 3,
	/// three rows of double coins from 4 on.
	/// </summary>
	private static CoinPatternRewardDatabase ComboRewards()
	{
		CoinPatternRewardDatabase database = ScriptableObject.CreateInstance<CoinPatternRewardDatabase>();
		database.Levels = new CoinPatternRewardDatabase.Level[3];
		for (int level = 0; level < database.Levels.Length; level++)
		{
			CoinPattern pattern = ScriptableObject.CreateInstance<CoinPattern>();
			pattern.Entries = new CoinPattern.Entry[5 * (level + 1)];
			for (int i = 0; i < pattern.Entries.Length; i++)
			{
				pattern.Entries[i] = new CoinPattern.Entry { Level = level < 2 ? 1 : 2, Position = new Vector2(-3f + 1.5f * (i % 5), 1.5f * (i / 5)) };
			}
			database.Levels[level] = new CoinPatternRewardDatabase.Level
			{
				Rewards = new CoinPatternRewardDatabase.RewardEntry[] { new CoinPatternRewardDatabase.RewardEntry { Pattern = pattern } }
			};
		}
		return database;
	}
}
