/*
 * xUnit tests that drive the game through HostRun, which starts the program, runs text commands
 * such as "wait", "show", "background" and "quit", and restarts it on the kept HostRun.DataFolder
 * to check what survives between starts. Every test starts the host first, and the Profile and
 * Context helpers read the live objects of whichever run is current.
 */
using EVDAFEN;
using UnityEngine;
using Xunit;

/// <summary>
/// The start through the host's scenes (jobs 1 and 2), then the rules they rest on: preparing the
/// level, the install reward and the loading screen hidden right after it is shown.
/// </summary>
public class StartTests
{
	/// <summary>
	/// The tests make variants with string Replace: "first" to "second" changes the more-games URL,
	/// "300" to "999" changes the reward coins, and callhome_freq 1 or 0 decides whether a later
	/// start reads kept settings or fetches new ones.
	/// </summary>
	private const string Settings = "{\"callhome_freq\":1,\"moregames\":true,\"moregames_url\":\"http://first.example/more\","
		+ "\"install_reward\":{\"coins\":300,\"items\":[\"shirt:2\",\"pants:1\"]}}";

	private static PlayerProfile Profile
	{
		get { return PlayerProfileRegistry.Instance.ActiveProfile; }
	}

	private static GameContext Context
	{
		// Takes the first GameContext found, so a run must have loaded one; an empty result throws
		// on index 0.
		get { return (GameContext)Object.FindObjectsOfType(typeof(GameContext))[0]; }
	}

	[Fact]
	public void TheProgramShowsTheLoadingScreenThenStartAndOnANewDayTheDailyReward()
	{
		HostRun.Start();
		string loading = HostRun.Do("wait 0.3", "show");
		// Cutting the output at "state:" checks just the state line; without that text IndexOf
		// gives -1 and Substring throws.
		Assert.StartsWith("state: (none)", loading.Substring(loading.IndexOf("state:")));
		Assert.True(LoadingScreen.Instance.IsVisible);

		string start = HostRun.Do("wait 3", "show");
		Assert.Contains("state: Start", start);
		// The install message may appear in either output, so both are searched.
		Assert.Contains("Settings server: install tracked: ", loading + start);
		Assert.False(LoadingScreen.Instance.IsVisible);
		Assert.Null(GameObject.Find("LoadingScreenContent"));

		// Advancing 24 hours before restarting on the same data folder makes the next start a new
		// day.
		HostRun.PassTime(24);
		HostRun.Start(HostRun.DataFolder);
		Assert.Contains("state: DailyReward", HostRun.Do("wait 3", "show"));
	}

	[Fact]
	public void LiveSettingsAreFetchedKeptAndReadBackAndTheInstallRewardIsGivenOnce()
	{
		HostRun.Start(null, Settings);
		HostRun.Do("wait 3", "background", "quit");
		Assert.Equal(300, Profile.CoinBalance);
		Assert.True(Profile.ClothingInventory.HasShirtColor(2));

		// A day has not passed, so the kept settings are read back instead of the server's new ones.
		HostRun.Start(HostRun.DataFolder, Settings.Replace("first", "second").Replace("300", "999"));
		HostRun.Do("wait 3");
		Assert.Equal(300, Profile.CoinBalance);
		Assert.Equal("http://first.example/more", LiveSettingsManager.Instance.MoreGamesURL);
	}

	[Fact]
	public void APreparedLevelHasThePlayerOnTheStartFloorAndIsReusedUntilTheStartFloorChangesOrARoundStarts()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		GameContext context = Context;
		Floor lowest = context.GetLowestLivingFloor();
		Assert.Equal(0f, lowest.Height);
		Assert.Equal(20f, lowest.Width);
		// The player stands at the horizontal midpoint of the lowest floor, at height 0.
		Assert.Equal(new Vector2((lowest.Left + lowest.Right) / 2f, 0f), context.Player.Movement.Position);
		Assert.False(context.GetWouldCauseGameRestart(new GameParameters(new ArcadeModeTowerLayout())));

		// Raising the start-floor upgrade makes the prepared level stale until PrepareGame runs
		// again.
		Profile.UpgradeInventory.SetLevel(Upgrades.IncreasedStartFloor, 1);
		Assert.True(context.GetWouldCauseGameRestart(new GameParameters(new ArcadeModeTowerLayout())));
		context.PrepareGame(new GameParameters(new ArcadeModeTowerLayout()));
		HostRun.Do("wait 0.1");
		Assert.Equal(10, context.GetLowestLivingFloor().OriginalLevel);
		Assert.False(context.GetWouldCauseGameRestart(new GameParameters(new ArcadeModeTowerLayout())));

		// Starting a round uses up the prepared level, so the same parameters call for a restart
		// again.
		context.StartGame(context.NextGameParameters);
		Assert.True(context.GetWouldCauseGameRestart(new GameParameters(new ArcadeModeTowerLayout())));
	}

	[Fact]
	public void AnInstallRewardThatDidNotComeIsGivenOnALaterStartAndFrequentSettingsAreFetchedEachStart()
	{
		// Unparseable settings bring no reward, which leaves 0 coins.
		HostRun.Start(null, "not settings");
		HostRun.Do("wait 3", "background");
		Assert.Equal(0, Profile.CoinBalance);

		HostRun.Start(HostRun.DataFolder, Settings.Replace("\"callhome_freq\":1", "\"callhome_freq\":0"));
		HostRun.Do("wait 3", "background");
		Assert.Equal(300, Profile.CoinBalance);

		// With callhome_freq 0 kept, this start fetches again and takes the new URL, while the
		// coins stay at 300.
		HostRun.Start(HostRun.DataFolder, Settings.Replace("first", "second"));
		HostRun.Do("wait 3");
		Assert.Equal("http://second.example/more", LiveSettingsManager.Instance.MoreGamesURL);
		Assert.Equal(300, Profile.CoinBalance);
	}

	/// <summary>
	/// The loading screen hidden before it has found its content (within 0.05 s of Show) fades
	/// out and is gone instead of fading in and staying.
	/// </summary>
	[Fact]
	public void TheLoadingScreenHiddenRightAfterItIsShownGoesAway()
	{
		HostRun.Start();
		HostRun.Do("wait 3");
		LoadingScreen.Instance.Show();
		LoadingScreen.Instance.Hide();
		HostRun.Do("wait 2");
		Assert.False(LoadingScreen.Instance.IsVisible);
		Assert.Null(GameObject.Find("LoadingScreenContent"));
	}
}
