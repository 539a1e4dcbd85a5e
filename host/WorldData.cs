using EVDAFEN;
using UnityEngine;

/// <summary>
/// The tower's data and prefabs for the "Game" scene: tower skins with their floor and background
/// pieces, the special floor skins, the tower upgrades, the coin values per upgrade level, the coin
/// and the powerup pickups with their powers, the milestone coin walls and confetti. Art is a blank
/// placeholder: pieces are bare objects with a renderer. Prefabs are made while the scene's builder
/// runs and are turned into assets at once.
/// </summary>
public static class WorldData
{
	/// <summary>
	/// The skins ArcadeModeTowerLayout names, each for a hundred floors.
	/// </summary>
	private static readonly string[] SkinIds = { "Stone", "Snow", "Metal", "Awning", "Laser", "Mushroom", "Cake" };

	/// <summary>
	/// The special floors' skin ids, as their floor descriptions name them.
	/// </summary>
	private static readonly string[] SpecialFloorSkinIds = { "HorizontalMoving", "Bumper", "Breakable" };

	/// <summary>
	/// Upgrade data has one entry for each level an upgrade can have (UpgradeInventory.LevelCount).
	/// </summary>
	private static readonly int[] StartFloors = { 0, 10, 25, 50, 75, 100 };
	private static readonly float[] CollapseSeconds = { 27f, 30f, 33f, 36f, 40f, 45f };

	public static TowerUpgradeDatabase MakeTowerUpgrades()
	{
		IncreasedStartFloorTowerUpgrade startFloor = ScriptableObject.CreateInstance<IncreasedStartFloorTowerUpgrade>();
		startFloor.UpgradeData = new IncreasedStartFloorUpgradeData[StartFloors.Length];
		for (int i = 0; i < StartFloors.Length; i++)
		{
			startFloor.UpgradeData[i] = new IncreasedStartFloorUpgradeData { StartFloor = StartFloors[i] };
		}

		SlowerCollapseTowerUpgrade slowerCollapse = ScriptableObject.CreateInstance<SlowerCollapseTowerUpgrade>();
		slowerCollapse.UpgradeData = new SlowerCollapseUpgradeData[CollapseSeconds.Length];
		for (int i = 0; i < CollapseSeconds.Length; i++)
		{
			slowerCollapse.UpgradeData[i] = new SlowerCollapseUpgradeData { Seconds = CollapseSeconds[i] };
		}

		TowerUpgradeDatabase database = ScriptableObject.CreateInstance<TowerUpgradeDatabase>();
		database.TowerUpgrades = new TowerUpgrade[] { startFloor, slowerCollapse };
		return database;
	}

	/// <summary>
	/// Every skin shares the floor pieces; each has its own backgrounds.
	/// </summary>
	public static StaticTowerSkinCollection MakeTowerSkins()
	{
		StaticTowerSkinCollection collection = ScriptableObject.CreateInstance<StaticTowerSkinCollection>();
		collection.Skins = new TowerSkinManifest[SkinIds.Length];
		for (int i = 0; i < SkinIds.Length; i++)
		{
			TowerSkinManifest skin = MakeBackgrounds(SkinIds[i]);
			skin.Floors = MakeFloorSkin(SkinIds[i]);
			collection.Skins[i] = skin;
		}
		return collection;
	}

	/// <summary>
	/// The backgrounds every skin shares, the special floors' skins and the font of the floor
	/// numbers (every tenth floor is labelled, on a sign).
	/// </summary>
	public static TowerPieceStaticAssets MakeStaticAssets()
	{
		TowerPieceStaticAssets assets = new TowerPieceStaticAssets();
		GameObject font = new GameObject("Floor Number Font");
		assets.FloorNumberFont = font.AddComponent<tk2dFont>();
		assets.FloorNumberFont.data = font.AddComponent<tk2dFontData>();
		assets.FloorNumberFont.data.material = new Material(string.Empty);
		EngineHost.MakeAsset(font);
		assets.CommonBackgrounds = MakeBackgrounds("Common");
		assets.SpecialFloorSkins = new FloorSkin[SpecialFloorSkinIds.Length];
		for (int i = 0; i < SpecialFloorSkinIds.Length; i++)
		{
			assets.SpecialFloorSkins[i] = MakeFloorSkin(SpecialFloorSkinIds[i]);
		}
		return assets;
	}

	/// <summary>
	/// Coins worth two and three become likelier, and come lower in the tower, with each level.
	/// </summary>
	public static CoinValueUpgradeData[] MakeCoinValues()
	{
		CoinValueUpgradeData[] values = new CoinValueUpgradeData[StartFloors.Length];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = new CoinValueUpgradeData
			{
				DoubleProbability = 0.05f + 0.05f * i,
				DoubleMinimumFloor = 50 - 10 * i,
				TripleProbability = 0.02f * i,
				TripleMinimumFloor = 100 - 10 * i
			};
		}
		return values;
	}

	/// <summary>
	/// The milestone coin walls: 6 by 4 coins, worth one at the first milestone, two at the second
	/// and three from the third on.
	/// </summary>
	public static CoinPatternRewardDatabase MakeCoinWallRewards()
	{
		CoinPatternRewardDatabase database = ScriptableObject.CreateInstance<CoinPatternRewardDatabase>();
		database.Levels = new CoinPatternRewardDatabase.Level[3];
		for (int level = 0; level < database.Levels.Length; level++)
		{
			CoinPattern wall = ScriptableObject.CreateInstance<CoinPattern>();
			wall.Entries = new CoinPattern.Entry[24];
			for (int i = 0; i < wall.Entries.Length; i++)
			{
				wall.Entries[i] = new CoinPattern.Entry { Level = level + 1, Position = new Vector2(-3.75f + 1.5f * (i % 6), 1.5f * (i / 6)) };
			}
			database.Levels[level] = new CoinPatternRewardDatabase.Level
			{
				Rewards = new CoinPatternRewardDatabase.RewardEntry[] { new CoinPatternRewardDatabase.RewardEntry { Pattern = wall } }
			};
		}
		return database;
	}

	/// <summary>
	/// Confetti: two particle systems under one object.
	/// </summary>
	public static Transform MakeConfetti()
	{
		GameObject confetti = new GameObject("Confetti");
		foreach (string name in new string[] { "Left", "Right" })
		{
			GameObject part = new GameObject(name);
			part.transform.parent = confetti.transform;
			part.AddComponent<ParticleSystem>();
		}
		EngineHost.MakeAsset(confetti);
		return confetti.transform;
	}

	public static CoinPickup MakeCoinPrefab()
	{
		GameObject coin = new GameObject("Coin");
		coin.AddComponent<MeshRenderer>();
		tk2dAnimatedSprite sprite = coin.AddComponent<tk2dAnimatedSprite>();
		sprite.anim = MakeAnimation("Coin Animation", "Idle");
		CoinPickup pickup = coin.AddComponent<CoinPickup>();
		pickup.Definitions = new CoinDefinition[]
		{
			new CoinDefinition { Type = CoinType.x1, Value = 1, PickupSounds = new AudioClip[0] },
			new CoinDefinition { Type = CoinType.x2, Value = 2, PickupSounds = new AudioClip[0] },
			new CoinDefinition { Type = CoinType.x3, Value = 3, PickupSounds = new AudioClip[0] }
		};
		pickup.PickupSounds = new AudioClip[0];
		EngineHost.MakeAsset(coin);
		return pickup;
	}

	/// <summary>
	/// One pickup per powerup with its power, with data for upgrade levels 1 to 5 (each level
	/// stronger); locked ones show the lock.
	/// </summary>
	public static Pickup[] MakePowerupPrefabs()
	{
		Transform lockPrefab = MakePiece("Lock");
		CoinMagnet coinMagnet = MakePower<CoinMagnet>("Coin Magnet");

		BigCoinPickup bigCoin = MakePowerup<BigCoinPickup>(Upgrades.BigCoin, lockPrefab);
		bigCoin.UpgradeData = MakeLevels(pLevel => new BigCoinUpgradeData { Coins = 50 * pLevel });

		UmbrellaPickup umbrella = MakePowerup<UmbrellaPickup>(Upgrades.Umbrella, lockPrefab);
		umbrella.UpgradeData = MakeLevels(pLevel => new UmbrellaUpgradeData { Height = 25f + 10f * pLevel, Speed = 40f + 5f * pLevel, MediumMagnet = pLevel >= 3 });
		umbrella.PowerupPrefab = MakePower<UmbrellaPower>("Umbrella Power");
		umbrella.PowerupPrefab.CoinMagnetPrefab = coinMagnet;

		WallWalkingPickup wallWalking = MakePowerup<WallWalkingPickup>(Upgrades.WallWalking, lockPrefab);
		wallWalking.UpgradeData = MakeLevels(pLevel => new WallWalkingUpgradeData
		{
			Duration = 4f + pLevel, Speed = 9f + pLevel, SpawnCoins = pLevel >= 2, MediumMagnet = pLevel >= 3, SpawnRedCoins = pLevel >= 4, DoubleCoinValue = pLevel >= 5
		});
		wallWalking.PowerupPrefab = MakeWallWalkingPower();
		wallWalking.CoinMagnetEffectPrefab = coinMagnet;
		wallWalking.CoinValueEffectPrefab = MakePower<CoinMultiplierPower>("Coin Multiplier");

		CartwheelPickup cartwheel = MakePowerup<CartwheelPickup>(Upgrades.Cartwheel, lockPrefab);
		cartwheel.UpgradeData = MakeLevels(pLevel => new CartwheelUpgradeData { PowerJumpCount = 2 + (pLevel + 1) / 2, Floors = 2 + (pLevel + 2) / 2, MediumMagnet = pLevel >= 4 });
		cartwheel.PowerupPrefab = MakePower<ExtraJumpingPower>("Cartwheel Power");
		cartwheel.PowerupPrefab.CoinMagnetPrefab = coinMagnet;

		MagnetPickup magnet = MakePowerup<MagnetPickup>(Upgrades.Magnet, lockPrefab);
		magnet.UpgradeData = MakeLevels(pLevel => new MagnetUpgradeData { AttractRadius = 3f + pLevel, Duration = 8f + 2f * pLevel, DoubleCoin = pLevel >= 4, SuperStrong = pLevel >= 5 });
		magnet.PowerupEffectPrefab = MakePower<PowerupCoinMagnet>("Magnet Power");

		Pickup[] pickups = { bigCoin, umbrella, wallWalking, cartwheel, magnet };
		foreach (Pickup pickup in pickups)
		{
			EngineHost.MakeAsset(pickup.gameObject);
		}
		return pickups;
	}

	/// <summary>
	/// Walks up the wall, hops to the other wall at 10 units a second gaining 200 a second, when
	/// tilted past 0.3 (any touch of the other side), climbing 20 units a second faster each second
	/// of the hop; dust on the wall.
	/// </summary>
	private static WallWalkingPower MakeWallWalkingPower()
	{
		GameObject power = new GameObject("Wall Walking Power");
		WallWalkingPower wallWalking = power.AddComponent<WallWalkingPower>();
		wallWalking.WallSwitchAcceleration = 200f;
		wallWalking.WallSwitchSensitivity = 0.3f;
		wallWalking.WallSwitchJumpSpeed = 10f;
		wallWalking.WallSwitchVerticalAcceleration = 20f;
		wallWalking.WalljumpSounds = new AudioClip[0];
		GameObject dust = new GameObject("Dust");
		dust.transform.parent = power.transform;
		wallWalking.ParticleSystem = dust.AddComponent<ParticleSystem>();
		EngineHost.MakeAsset(power);
		return wallWalking;
	}

	private static T MakePower<T>(string pName) where T : Power
	{
		T power = new GameObject(pName).AddComponent<T>();
		EngineHost.MakeAsset(power.gameObject);
		return power;
	}

	private static T MakePowerup<T>(Upgrades pType, Transform pLockPrefab) where T : Pickup
	{
		GameObject powerup = new GameObject(pType + " Pickup");
		powerup.AddComponent<MeshRenderer>();
		T pickup = powerup.AddComponent<T>();
		pickup.Type = pType;
		pickup.LockPrefab = pLockPrefab;
		pickup.PickupSounds = new AudioClip[0];
		return pickup;
	}

	private static T[] MakeLevels<T>(System.Func<int, T> pLevel)
	{
		T[] levels = new T[5];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = pLevel(i + 1);
		}
		return levels;
	}

	/// <summary>
	/// One piece of each width, a floor is built from them, and a sign for the floor numbers.
	/// </summary>
	private static FloorSkin MakeFloorSkin(string pId)
	{
		return new FloorSkin
		{
			Id = pId,
			LeftEndSegments = new Transform[] { MakePiece(pId + " Left End") },
			RightEndSegments = new Transform[] { MakePiece(pId + " Right End") },
			OneWidthSegments = new Transform[] { MakePiece(pId + " Segment 1") },
			TwoWidthSegments = new Transform[] { MakePiece(pId + " Segment 2") },
			ThreeWidthSegments = new Transform[] { MakePiece(pId + " Segment 3") },
			Signs = new Transform[] { MakePiece(pId + " Sign") },
			JumpSounds = new AudioClip[0]
		};
	}

	/// <summary>
	/// A full-width background and two halves; four halves in all (the shared ones and a skin's)
	/// let two-piece backgrounds keep alternating.
	/// </summary>
	private static TowerSkinManifest MakeBackgrounds(string pId)
	{
		TowerSkinManifest manifest = ScriptableObject.CreateInstance<TowerSkinManifest>();
		manifest.Id = pId;
		manifest.BackgroundSegmentHeight = 8f;
		manifest.Backgrounds = new TowerSkinManifest.BackgroundEntry[] { MakeBackground(pId + " Background", 1f) };
		manifest.BackgroundsHalf = new TowerSkinManifest.BackgroundEntry[]
		{
			MakeBackground(pId + " Background Half A", 1f),
			MakeBackground(pId + " Background Half B", 1f)
		};
		manifest.BackgroundsTop = new TowerSkinManifest.BackgroundEntry[0];
		manifest.BackgroundsBottom = new TowerSkinManifest.BackgroundEntry[0];
		return manifest;
	}

	private static TowerSkinManifest.BackgroundEntry MakeBackground(string pName, float pWeight)
	{
		return new TowerSkinManifest.BackgroundEntry { Prefab = MakePiece(pName), Weight = pWeight };
	}

	private static Transform MakePiece(string pName)
	{
		GameObject piece = new GameObject(pName);
		piece.AddComponent<MeshRenderer>();
		EngineHost.MakeAsset(piece);
		return piece.transform;
	}

	/// <summary>
	/// A blank animation library (an asset of its own, as sprites share it) with clips of one frame
	/// each, under the names the code plays.
	/// </summary>
	public static tk2dSpriteAnimation MakeAnimation(string pName, params string[] pClipNames)
	{
		GameObject library = new GameObject(pName);
		tk2dSpriteAnimation animation = library.AddComponent<tk2dSpriteAnimation>();
		animation.clips = new tk2dSpriteAnimationClip[pClipNames.Length];
		for (int i = 0; i < pClipNames.Length; i++)
		{
			animation.clips[i] = new tk2dSpriteAnimationClip
			{
				name = pClipNames[i],
				frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() },
				fps = 10f
			};
		}
		EngineHost.MakeAsset(library);
		return animation;
	}
}
