/*
 * Checks the game's data code inside a single static engine world, in three ways. Some tests call
 * RestartGame, which resets the engine and clears the profile registry and saved store so they are
 * built again from a data folder; a call with true must come before one with false, since false
 * reuses the folder that EngineHost already holds. Others start the whole program through
 * HostRun.Start and move time on with "wait" commands. The rest build objects directly, seeding
 * UnityEngine.Random so that the same choices come out on every run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's data jobs: the profile saved and loaded, and the tower of a climb (its layout, the
/// floor and background pieces it is built from, the level generated and recycled, a floor that
/// falls after a shake); then the rules they rest on (upgrade levels, pools, audio, punches, the
/// stats columns).
/// </summary>
public class GameDataTests
{
	/// <summary>
	/// A fresh engine; with a new data folder it is a new device, else the same device restarted.
	/// The profile registry and the saved store are built again, as on a start of the game.
	/// </summary>
	private static void RestartGame(bool pNewDevice)
	{
		// The folder is read before Reset, so a restart on the same device keeps the folder of the
		// previous run whatever Reset does to EngineHost.
		string dataFolder = pNewDevice ? Directory.CreateTempSubdirectory("gamedatatests").FullName : EngineHost.DataFolder;
		EngineHost.Reset();
		EngineHost.DataFolder = dataFolder;
		// A new store starts from what the data folder holds, not from values kept in memory
		// before the restart.
		uFuga.Storage.persistent = new PersistentStorage("uFugaPersistent", true);
		// Clearing the private static instance makes the next PlayerProfileRegistry.Instance build
		// a new registry that loads from storage; the NotSame check on the loaded profile depends
		// on this.
		typeof(PlayerProfileRegistry).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// Sets values in every inventory, the stats and the stunts, saves, restarts on the same device
	/// and compares; times are compared as Unix seconds, so parts of a second are not compared.
	/// </summary>
	[Fact]
	public void ProfileComesBackAfterARestartWithEveryInventoryTheStatsAndTheStunts()
	{
		RestartGame(true);
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		profile.GiveCoins(1250);
		profile.BoosterInventory.GiveBoosters("Rocket", 3);
		profile.BoosterInventory.GiveForcedUseBoosters("Kickback", 1);
		profile.ClothingInventory.GiveShirtColor(2);
		profile.ClothingInventory.GivePantsColor(4);
		profile.ClothingInventory.GiveSkinColor(1);
		profile.ClothingInventory.GiveHat("tophat");
		profile.EquippedHat = "tophat";
		profile.CollectibleInventory.GiveCollectible("goldenboot");
		profile.UpgradeInventory.SetLevel(Upgrades.IncreasedStartFloor, 1);
		profile.UpgradeInventory.SetLevel(Upgrades.Magnet, 3);
		profile.Stats.TimesJumped = 420;
		profile.Stats.SessionsStarted = 7;
		profile.Stats.RegisterHighestFloorOnSpeedupRecord(2, 130);
		profile.StuntsProgress.BeginStunt("reach100");
		profile.StuntsProgress.SetStuntProgress("reach100", 64);
		profile.StuntsProgress.IncreaseGamesPlayed();
		profile.StuntsProgress.BeginStunt("jump50");
		profile.StuntsProgress.CompleteStunt("jump50");
		// These are taken from the live profile before saving, so each can be compared with what
		// the loaded profile reports.
		long stuntStarted = profile.StuntsProgress.GetStarted("reach100").Value.ToUnixTime();
		long upgradeTime = profile.UpgradeInventory.LatestUpgradeTime.ToUnixTime();
		string stats = profile.Stats.Serialize().Encode();
		// The restart below reads from the same data folder, so this save is what carries the
		// values across.
		PlayerProfileRegistry.Instance.SaveProfiles();

		RestartGame(false);
		PlayerProfile loaded = PlayerProfileRegistry.Instance.ActiveProfile;

		Assert.NotSame(profile, loaded);
		Assert.Equal(1250, loaded.CoinBalance);
		Assert.Equal(3, loaded.BoosterInventory.GetCount("Rocket"));
		Assert.Equal(1, loaded.BoosterInventory.GetForcedUseCount("Kickback"));
		Assert.True(loaded.ClothingInventory.HasShirtColor(2));
		Assert.True(loaded.ClothingInventory.HasPantsColor(4));
		// Only shirt colour 2 was given, so pants colour 2 must stay absent: each colour slot is
		// kept apart.
		Assert.False(loaded.ClothingInventory.HasPantsColor(2));
		Assert.True(loaded.ClothingInventory.HasHat("tophat"));
		Assert.Equal("tophat", loaded.EquippedHat);
		Assert.Equal(new List<string> { "goldenboot" }, loaded.CollectibleInventory.GetList());
		Assert.Equal(3, loaded.UpgradeInventory.GetLevel<MagnetUpgradeData>());
		Assert.Equal(1, loaded.UpgradeInventory.GetLevel(Upgrades.IncreasedStartFloor));
		// Magnet was the last level set, so it is the latest upgrade.
		Assert.Equal(Upgrades.Magnet, loaded.UpgradeInventory.LatestUpgradeType);
		Assert.Equal(upgradeTime, loaded.UpgradeInventory.LatestUpgradeTime.ToUnixTime());
		Assert.Equal(stats, loaded.Stats.Serialize().Encode());
		Assert.Equal(64, loaded.StuntsProgress.GetStuntProgress("reach100"));
		// IncreaseGamesPlayed ran once while reach100 had begun and jump50 had not, which gives
		// reach100 a count of 1.
		Assert.Equal(1, loaded.StuntsProgress.GetGamesPlayed("reach100"));
		Assert.Equal(stuntStarted, loaded.StuntsProgress.GetStarted("reach100").Value.ToUnixTime());
		Assert.Equal(1, loaded.StuntsProgress.GetCompleteCount("jump50"));
		// A completed stunt no longer counts as active, though its completion is counted.
		Assert.False(loaded.StuntsProgress.HasActiveStunt("jump50"));
	}

	/// <summary>
	/// On a device east of UTC the profile saves the session's Unix time, and a restart there finds
	/// no time passed.
	/// </summary>
	[Fact]
	public void ProfileSavesTheUnixTimeOnADeviceOutsideUtc()
	{
		// The old TZ is kept so the finally block can restore it; ClearCachedData makes .NET read
		// the local zone again instead of keeping a cached one.
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		TimeZoneInfo.ClearCachedData();
		try
		{
			RestartGame(true);
			PlayerProfileRegistry.Instance.SaveProfiles();
			// Reads the raw stored "player" JSON, whose lastPlayed is an integer count of seconds.
			long saved = (int)JValue.Decode(uFuga.Storage.persistent.GetString("player"))["lastPlayed"];
			RestartGame(false);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

			// The saved time is rounded to the nearest second.
			Assert.InRange(saved, now - 60, now + 1);
			// If local Tokyo time had been stored as Unix time, the gap would be nine hours, far
			// outside this range of one minute.
			Assert.InRange(PlayerProfileRegistry.Instance.ActiveProfile.TimeSinceLastSession, TimeSpan.FromSeconds(-1), TimeSpan.FromMinutes(1));
		}
		finally
		{
			// Restored even when an assertion fails, so later tests run in the machine's own zone.
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void ArcadeLayoutGivesHeightsLevelsWidthsAndFloorKindsForAClimb()
	{
		// A fixed seed makes the layout's random widths and floor kinds the same on every run.
		UnityEngine.Random.seed = 2012;
		ArcadeModeTowerLayout layout = new ArcadeModeTowerLayout();
		Dictionary<Type, int> firstLevelOfKind = new Dictionary<Type, int>();
		float height = 0f;

		// Walks 1100 floors by GetNextFloorHeight; each level's height must map back to the same
		// level within 0.05.
		for (int level = 0; level < 1100; ++level)
		{
			Assert.Equal(level, layout.GetFloorLevelAtHeight(height));
			Assert.InRange(layout.GetHeightAtFloorLevel(level, false), height - 0.05f, height + 0.05f);
			IFloorDescription floor = layout.GetFloorDescription(height, false);

			if (level == 1 || level == 2)
			{
				// Levels 1 and 2 have no floor (width 0).
				Assert.Equal(0, floor.WidthInSegments);
			}
			else if (level % 50 == 0)
			{
				// Every fiftieth level is a full floor of 20 segments.
				Assert.Equal(20, floor.WidthInSegments);
			}
			else if (level < 50)
			{
				Assert.InRange(floor.WidthInSegments, 7, 15);
				Assert.Equal(string.Empty, floor.Skin);
			}
			if (!firstLevelOfKind.ContainsKey(floor.GetType()))
			{
				firstLevelOfKind[floor.GetType()] = level;
			}
			if (floor is HorizontalMovingFloorDescription)
			{
				Assert.Equal("HorizontalMoving", floor.Skin);
				Assert.True(floor.WidthInSegments >= 4);
			}
			height = layout.GetNextFloorHeight(height);
		}

		// Each floor kind must first appear inside its own band of levels.
		Assert.InRange(firstLevelOfKind[typeof(HorizontalMovingFloorDescription)], 100, 199);
		Assert.InRange(firstLevelOfKind[typeof(BumperFloorDescription)], 200, 600);
		Assert.InRange(firstLevelOfKind[typeof(BreakableFloorDescription)], 300, 1099);
		Assert.InRange(firstLevelOfKind[typeof(MovingBumperFloorDescription)], 400, 1000);
		Assert.Equal("Snow", layout.GetSkinAtHeight(layout.GetHeightAtFloorLevel(150, false)));

		// A higher start floor moves every level up by as much; height 0 is the start floor.
		layout.StartFloor = 25;
		Assert.Equal(25, layout.GetFloorLevelAtHeight(0f));
		// With start floor 25, height 0 is level 25, so level 30 is five floors up: 5 × 4.71 =
		// 23.55, checked to three decimals.
		Assert.Equal(5 * 4.71f, layout.GetHeightAtFloorLevel(30, false), 3);
		// The start floor is full width even though 25 is not a multiple of 50.
		Assert.Equal(20, layout.GetFloorDescription(0f, false).WidthInSegments);
		// Level 27 is two floors above the start and is empty, as levels 1 and 2 are above level
		// 0.
		Assert.Equal(0, layout.GetFloorDescription(layout.GetHeightAtFloorLevel(27, false), false).WidthInSegments);
	}

	/// <summary>
	/// High up, where each gimmick's section length has long reached its cap, a run of gimmick
	/// floors is still no longer than the gimmicks' longest section (30, the maximum excluded).
	/// </summary>
	[Fact]
	public void GimmickSectionsHighInTheTowerStayWithinTheirLongestLength()
	{
		UnityEngine.Random.seed = 2012;
		ArcadeModeTowerLayout layout = new ArcadeModeTowerLayout();
		layout.StartFloor = 1000;
		int runStart = -1;
		int runEnd = -1;
		for (int level = 1000; level < 2000; ++level)
		{
			IFloorDescription floor = layout.GetFloorDescription(layout.GetHeightAtFloorLevel(level), false);
			// A floor with a skin belongs to a gimmick run and extends it; a plain floor narrower
			// than 20 ends the run, while empty and full floors neither extend nor end it.
			if (!string.IsNullOrEmpty(floor.Skin))
			{
				runStart = runStart < 0 ? level : runStart;
				runEnd = level;
			}
			else if (floor.WidthInSegments > 0 && floor.WidthInSegments < 20)
			{
				// runEnd - runStart < 29 allows at most 29 floors: a run from 1010 to 1038 passes,
				// one from 1010 to 1039 fails. With no run, both are -1 and the check holds.
				Assert.True(runEnd - runStart < 29, "gimmick floors from " + runStart + " to " + runEnd);
				runStart = runEnd = -1;
			}
		}
	}

	/// <summary>
	/// The engine's random value may be exactly 1; a floor piece is then still one of the choices.
	/// </summary>
	[Fact]
	public void AFloorPieceIsChosenWhenTheRandomValueIsExactlyOne()
	{
		RestartGame(true);
		Transform[] choices = { new GameObject("End A").transform, new GameObject("End B").transform };
		FloorObjectBuilder builder = new FloorObjectBuilder();
		builder.Begin(new GameObject("Floor").AddComponent<Floor>());
		// The first value from this seed is exactly 1.
		UnityEngine.Random.seed = 119176804;
		builder.AddRandom(choices, 1);

		// The last choice, End B, is expected, cloned as the floor's only segment.
		Assert.Equal("End B(Clone)", Assert.Single(builder.End().SegmentMetadata).Segment.name);
	}

	/// <summary>
	/// A skin whose halves make three with the shared ones: after a two-piece background only one
	/// half is left to pick from, and the backgrounds still come, each pair of two halves.
	/// </summary>
	[Fact]
	public void ASkinWithThreeBackgroundHalvesKeepsGivingBackgrounds()
	{
		RestartGame(true);
		TowerSkinManifest skin = WorldData.MakeTowerSkins().Skins[0];
		// Keeps only the first of the skin's own halves.
		skin.BackgroundsHalf = new TowerSkinManifest.BackgroundEntry[] { skin.BackgroundsHalf[0] };
		TowerPieceGenerator generator = new TowerPieceGenerator(WorldData.MakeStaticAssets(), skin);
		UnityEngine.Random.seed = 1;
		for (int i = 0; i < 20; i++)
		{
			BackgroundPiece piece = generator.GenerateBackground();
			// GetComponentsInChildren includes the piece's own component, so a two-piece
			// background counts 2 and any other counts 1.
			Assert.Equal(piece.Type == BackgroundPiece.BackgroundType.TwoPiece ? 2 : 1, piece.GetComponentsInChildren<BackgroundPiece>().Length);
			// Each piece is recycled before the next is generated, so the generator keeps choosing
			// from pieces it got back.
			generator.RecycleBackground(piece);
		}
	}

	/// <summary>
	/// The tower the start menu stands before: its background reaches below the view.
	/// </summary>
	[Fact]
	public void TheTowersBackgroundReachesBelowTheViewAtTheStart()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		GameContext context = (GameContext)UnityEngine.Object.FindObjectsOfType(typeof(GameContext))[0];
		float lowest = float.MaxValue;
		foreach (BackgroundPiece piece in context.LevelGenerator.GetComponentsInChildren<BackgroundPiece>())
		{
			lowest = Mathf.Min(lowest, piece.transform.position.y);
		}
		// In Unity, orthographicSize is half the view height, so this is the y of the view's
		// bottom edge.
		float viewBottom = context.TrackingCamera.transform.position.y - context.TrackingCamera.GetComponentInChildren<Camera>().orthographicSize;

		Assert.True(lowest <= viewBottom, "lowest background " + lowest + ", view from " + viewBottom);
	}

	/// <summary>
	/// Floors left below the level's low bound are recycled, and each is reported as deleted.
	/// </summary>
	[Fact]
	public void EachFloorRecycledBelowTheLowBoundIsReportedDeleted()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		LevelGenerator level = ((GameContext)UnityEngine.Object.FindObjectsOfType(typeof(GameContext))[0]).LevelGenerator;
		// Raising the high bound first lets the generator build floors up to 150 before the
		// snapshot is taken.
		level.HighBound = 150f;
		HostRun.Do("wait 0.1");
		List<Floor> before = new List<Floor>(level.Floors);
		List<Floor> deleted = new List<Floor>();
		level.FloorDeleted += deleted.Add;
		level.LowBound = 100f;
		HostRun.Do("wait 0.1");

		// The deleted floors must be exactly the floors that left Floors, in the same order;
		// NotEmpty makes sure the low bound did remove some.
		Assert.Equal(before.FindAll(pFloor => !level.Floors.Contains(pFloor)), deleted);
		Assert.NotEmpty(deleted);
	}

	/// <summary>
	/// A floor shaken once falls when the collapse reaches it after the shake.
	/// </summary>
	[Fact]
	public void AFloorShakenOnceStillFallsLater()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		GameContext context = (GameContext)UnityEngine.Object.FindObjectsOfType(typeof(GameContext))[0];
		// The first floor above level 5 with a width, so the floor is a real one.
		Floor floor = System.Linq.Enumerable.First(context.LevelGenerator.Floors, pFloor => pFloor.OriginalLevel > 5 && pFloor.Width > 0f);
		floor.Shake(0.5f, 0.2f);
		HostRun.Do("wait 1");
		// Falling is started after the shake has had a second of frames.
		floor.StartFalling();
		HostRun.Do("wait 1.5");

		Assert.True(floor.IsFalling);
	}

	[Fact]
	public void UpgradeLevelsAreFoundByDataTypeAndOnlyPowerupsCountAsUpgradedPowerups()
	{
		// A bare inventory with no storage behind it.
		UpgradeInventory upgrades = new UpgradeInventory();
		upgrades.SetLevel(Upgrades.SlowerCollapse, 2);
		upgrades.SetLevel(Upgrades.CoinValue, 1);

		Assert.Equal(2, upgrades.GetLevel<SlowerCollapseUpgradeData>());
		Assert.Equal(1, upgrades.GetLevel<CoinValueUpgradeData>());
		Assert.Equal(0, upgrades.GetLevel<UmbrellaUpgradeData>());
		// Slower collapse and coin value are upgrades but not powerups.
		Assert.False(upgrades.HasUpgradedAnyPowerup());
		// A type that is not upgrade data is rejected with ArgumentException.
		Assert.Throws<ArgumentException>(() => upgrades.GetLevel<string>());

		upgrades.SetLevel(Upgrades.WallWalking, 1);
		Assert.True(upgrades.HasUpgradedAnyPowerup());
		Assert.Equal(Upgrades.WallWalking, upgrades.LatestUpgradeType);

		upgrades.ResetAll();
		Assert.Equal(0, upgrades.GetLevel(Upgrades.WallWalking));
		// After ResetAll, the latest upgrade time goes back to the Unix epoch.
		Assert.Equal(DateTimeExtensions.UnixEpoch, upgrades.LatestUpgradeTime);
	}

	[Fact]
	public void PoolsReuseWhatWasRecycledAndPrefabPoolsFollowTheirStrategy()
	{
		RestartGame(true);
		int made = 0;
		// Starts with one item and may grow: item0 is made at once, taking it leaves the pool
		// empty, the next Take makes item1, and a recycled item0 is handed out again.
		Pool<string> growing = new Pool<string>(() => "item" + made++, 1, true);
		Assert.Equal("item0", growing.Take());
		Assert.True(growing.IsEmpty);
		Assert.Equal("item1", growing.Take());
		growing.Recycle("item0");
		Assert.Equal("item0", growing.Take());
		// Empty and not growing, so Take gives null.
		Pool<string> fixedPool = new Pool<string>(() => "never", 0, false);
		Assert.False(fixedPool.CanTake);
		Assert.Null(fixedPool.Take());

		GameObject prefab = new GameObject("Coin");
		Transform prefabTransform = prefab.transform;
		// Marks the object as an asset, so the pool makes its copies from it as a prefab.
		EngineHost.MakeAsset(prefab);
		PrefabPool oldest = new PrefabPool(prefabTransform, 2, PrefabPool.RecyclingStrategy.RecycleOldest);
		Component first = oldest.Take();
		Component second = oldest.Take();
		Assert.True(first.gameObject.activeSelf);
		Assert.NotSame(first, second);
		Assert.True(oldest.CanTake);
		// Both copies are out, so RecycleOldest hands back the oldest one taken, first.
		Assert.Same(first, oldest.Take());
		oldest.Recycle(second);
		// Recycling the same copy twice must not list it twice: the next takes give second, then
		// first again, not second twice.
		oldest.Recycle(second);
		Assert.False(second.gameObject.activeSelf);
		Assert.Same(second, oldest.Take());
		Assert.Same(first, oldest.Take());

		// A stack of one: once its only copy is out, Take gives null until the copy is recycled.
		PrefabPool stack = new PrefabPool(prefabTransform, 1, PrefabPool.RecyclingStrategy.Stack);
		Component only = stack.Take();
		Assert.False(stack.CanTake);
		Assert.Null(stack.Take());
		stack.Recycle(only);
		Assert.Same(only, stack.Take());
	}

	[Fact]
	public void SoundsUnderOneIdDoNotOverlapAndTheMuteFlagsAreKept()
	{
		RestartGame(true);
		AudioClip tick = new AudioClip { name = "tick", length = 0.5f };
		AudioClip song = new AudioClip { name = "song", length = 2f };

		AudioUnit unit = Audio.Play("tickup", tick);
		// Playing again under an id that is still playing returns the same unit instead of
		// overlapping.
		Assert.Same(unit, Audio.Play("tickup", tick));
		EngineHost.Run(0.6f);
		// After 0.6 s the 0.5 s tick has ended and its id is free.
		Assert.Null(Audio.GetAudioUnit("tickup"));
		Assert.NotSame(unit, Audio.Play("tickup", tick));

		Audio.PlayMusic(song);
		EngineHost.Run(3f);
		// After 3 s the 2 s song is still under the music id.
		Assert.NotNull(Audio.GetAudioUnit("_music_"));
		Audio.IsMusicMuted = true;
		Assert.Null(Audio.GetAudioUnit("_music_"));
		Audio.PlayMusic(song);
		// While music is muted, PlayMusic does not start a unit.
		Assert.Null(Audio.GetAudioUnit("_music_"));
		Audio.IsSoundEffectsMuted = true;

		RestartGame(false);
		// Both mute flags come back after a restart, so they are saved.
		Assert.True(Audio.IsMusicMuted);
		Assert.True(Audio.IsSoundEffectsMuted);
	}

	[Fact]
	public void PunchesWobbleBackToWhereTheyStartedEvenWhenRepeated()
	{
		RestartGame(true);
		Transform text = new GameObject("Text").transform;
		text.localScale = Vector3.one;

		TweenCompat.PunchScale(text, Vector3.one * 0.5f, 1f);
		EngineHost.Run(0.1f);
		// Partway through the punch the scale is above its starting 1.
		Assert.True(text.localScale.x > 1.1f);
		// A second punch starts mid-wobble; the scale must still settle at 1, not at the
		// mid-wobble scale.
		text.PunchScale(Vector3.one * 0.5f, 1f);
		EngineHost.Run(1.1f);

		Assert.Equal(Vector3.one, text.localScale);
	}

	[Fact]
	public void StatsColumnsKeepEachValueOnTheLineOfItsLabel()
	{
		TwoColumnLayout stats = new TwoColumnLayout();
		// A break and a bare label each add a line with an empty right column, and AddIfNonZero
		// with 0 adds nothing, which leaves four lines.
		stats.AddBreak();
		stats.Add("stats_profile");
		stats.Add("stats_alltimefloor", 1250);
		stats.AddIfNonZero("stats_mostcoins_magnet", 0);
		stats.Add("stats_avgfloors", 12.5f);

		string[] left = stats.Left.Split('\n');
		string[] right = stats.Right.Split('\n');

		Assert.Equal(4, left.Length);
		Assert.Equal(4, right.Length);
		// Integers are grouped as 1,250 and the float shows as 12.5.
		Assert.Equal(new[] { "", "", "1,250", "12.5" }, right);
		Assert.Equal(LanguageManager.Instance.GetText("stats_alltimefloor"), left[2]);
	}
}
