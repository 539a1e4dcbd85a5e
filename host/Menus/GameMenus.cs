/*
 * Each public method makes one menu state with MenuBuild.State, which adds it under the collection
 * and sets its Name, then fills the state's fields with shared data from pBuild and with child
 * objects made by MenuParts and the MenuBuild helpers. The message strings given to buttons are
 * what those buttons send to the state's own GameObject, so a renamed handler needs its string
 * changed here too. Several methods read pBuild.StuntManager and Popup reads
 * pBuild.Collection.Background, so both must be set on pBuild before these builders run, as
 * MenuScene.Build does.
 */
using UnityEngine;

/// <summary>
/// Builds the states around a round: "Tutorial", "Game", "Pause", the after-game chain
/// ("RewardTokenCashin", "StuntCashin", "PostgameLevelup", "PostgameActiveStunts", "Postgame") and the
/// message box "Popup".
/// </summary>
public static class GameMenus
{
	public static TutorialMenuState Tutorial(MenuBuild pBuild)
	{
		TutorialMenuState state = pBuild.State<TutorialMenuState>("Tutorial");
		Transform root = state.transform;
		state.GameContext = pBuild.GameContext;
		// The talking head is built by the shared helper, so Popup gets the same hierarchy and its
		// snapped, full-size out pose.
		state.TalkingHead = pBuild.TalkingHead(root);
		GameObject device = MenuParts.Child(root, "TiltingDevice");
		MenuParts.SetSprite(device.AddComponent<tk2dSprite>(), pBuild.Art, "t_phone_center");
		// The bistate is added after the sprite is placed, so its in pose is the device's spot at
		// full size and its out pose is that spot scaled to zero.
		MenuParts.Bistate(device, true);
		state.TiltingDevice = device.AddComponent<TiltingDevice>();
		// Next and Play send the same "OnNextButton" message, so pressing either one reaches the
		// same handler.
		state.NextButton = MenuParts.BistateButton(root, "Next", state.gameObject, "OnNextButton", "mn_next", true).GetComponent<TransformBistate>();
		state.PlayButton = MenuParts.BistateButton(root, "Play", state.gameObject, "OnNextButton", "mn_play", true).GetComponent<TransformBistate>();
		state.SkipButton = MenuParts.BistateButton(root, "Skip", state.gameObject, "OnSkipButton", "mn_skip", true).GetComponent<TransformBistate>();
		state.OnScreenControls = MenuParts.BistateChild(root, "OnScreenControls", true);
		// The pages stay in this array order, and each is a child object named after its role.
		state.Pages = new TutorialPage[]
		{
			MenuParts.Add<IntroTutorialPage>(root, "IntroPage"),
			MenuParts.Add<JumpingTutorialPage>(root, "JumpingPage"),
			MenuParts.Add<TiltingTutorialPage>(root, "TiltingPage"),
			MenuParts.Add<HighJumpTutorialPage>(root, "HighJumpPage"),
			MenuParts.Add<OutroTutorialPage>(root, "OutroPage"),
		};
		// Each page gets its back-reference only after the array exists, so this loop must follow
		// the array.
		foreach (TutorialPage page in state.Pages)
		{
			page.Menu = state;
		}
		return state;
	}

	public static GamePseudoMenuState Game(MenuBuild pBuild)
	{
		GamePseudoMenuState state = pBuild.State<GamePseudoMenuState>("Game");
		state.GameContext = pBuild.GameContext;
		// GetComponent finds a TransformBistate here because BistateButton always adds one to the
		// button it makes.
		state.PauseButton = MenuParts.BistateButton(state.transform, "Pause", state.gameObject, "OnPauseButtonClicked", "mn_pause", true).GetComponent<TransformBistate>();
		state.OnScreenControls = MenuParts.BistateChild(state.transform, "OnScreenControls", true);
		return state;
	}

	public static PauseMenuState Pause(MenuBuild pBuild)
	{
		PauseMenuState state = pBuild.State<PauseMenuState>("Pause");
		state.StuntManager = pBuild.StuntManager;
		state.RankDatabase = pBuild.Data.Ranks;
		MenuParts.Label(state.transform, "Header", "mn_paused");
		pBuild.RankProgress(state.transform);
		// The three rows are placed 1.5 units apart from y = 1: i = 0 gives 1, i = 1 gives -0.5, i
		// = 2 gives -2. Unlike the after-game list, they are built with manual control off, and
		// the returned items are not stored in any field here.
		for (int i = 0; i < 3; i++)
		{
			pBuild.StuntListItem(state.transform, "Stunt" + (i + 1), new Vector3(0f, 1f - 1.5f * i, 0f), false);
		}
		pBuild.Button(state, "Resume", "OnResume", "mn_resume");
		pBuild.Button(state, "Quit", "OnQuit", "mn_quit");
		return state;
	}

	public static PopupMenuState Popup(MenuBuild pBuild)
	{
		PopupMenuState state = pBuild.State<PopupMenuState>("Popup");
		Transform root = state.transform;
		state.Background = pBuild.Collection.Background;
		state.TalkingHead = pBuild.TalkingHead(root);
		state.IconContainer = MenuParts.BistateChild(root, "IconContainer", true);
		state.Icon = MenuParts.Sprite<tk2dSprite>(state.IconContainer.transform, "Icon", pBuild.Art, "blank");
		// The arrays are sized 2 and the loop fills both slots, with handlers named
		// "Button0Clicked" and "Button1Clicked".
		state.Buttons = new tk2dButton[2];
		state.ButtonTexts = new tk2dTextMesh[2];
		for (int i = 0; i < 2; i++)
		{
			// A null label key means no localized label; the text each button shows is the empty
			// Label text made on the next line.
			state.Buttons[i] = MenuParts.BistateButton(root, "Button" + i, state.gameObject, "Button" + i + "Clicked", null, true);
			state.ButtonTexts[i] = MenuParts.Text(state.Buttons[i].transform, "Label", string.Empty);
		}
		return state;
	}

	public static StuntCashinMenuState StuntCashin(MenuBuild pBuild)
	{
		StuntCashinMenuState state = pBuild.State<StuntCashinMenuState>("StuntCashin");
		state.StuntManager = pBuild.StuntManager;
		state.RankDatabase = pBuild.Data.Ranks;
		MenuParts.Label(state.transform, "Header", "sc_header");
		state.Shine = pBuild.Sun(state.transform, "Shine");
		state.RankProgress = pBuild.RankProgress(state.transform);
		// This single row sits at the state's origin with manual control on, unlike the three rows
		// of Pause.
		state.StuntListItem = pBuild.StuntListItem(state.transform, "Stunt", Vector3.zero, true);
		pBuild.Button(state, "Continue", "OnContinue", "mn_continue");
		return state;
	}

	public static PostgameActiveStuntsMenuState PostgameActiveStunts(MenuBuild pBuild)
	{
		PostgameActiveStuntsMenuState state = pBuild.State<PostgameActiveStuntsMenuState>("PostgameActiveStunts");
		state.StuntManager = pBuild.StuntManager;
		state.RankDatabase = pBuild.Data.Ranks;
		MenuParts.Label(state.transform, "Header", "mn_stunts");
		for (int i = 0; i < 3; i++)
		{
			pBuild.StuntListItem(state.transform, "Stunt" + (i + 1), new Vector3(0f, 1f - 1.5f * i, 0f), true);
		}
		state.ContinueButton = MenuParts.BistateButton(state.transform, "Continue", state.gameObject, "OnContinueButton", "mn_continue", true).GetComponent<TransformBistate>();
		return state;
	}

	public static PostgameLevelupMenuState PostgameLevelup(MenuBuild pBuild)
	{
		PostgameLevelupMenuState state = pBuild.State<PostgameLevelupMenuState>("PostgameLevelup");
		Transform root = state.transform;
		state.RankDatabase = pBuild.Data.Ranks;
		state.Shine = pBuild.Sun(root, "Shine");
		state.Title = MenuParts.Text(root, "Title", string.Empty);
		state.Rank = MenuParts.Text(root, "Rank", string.Empty);
		state.Level = MenuParts.Text(root, "Level", string.Empty);
		// The screen centres the coin value by moving both poses, so it keeps its size.
		state.CoinValueContainer = MenuParts.Bistate(MenuParts.Child(root, "CoinValue"), false, Vector3.one).transform;
		state.CoinValue = MenuParts.Text(state.CoinValueContainer, "Coins", string.Empty);
		// The particle systems are children under root with default settings; the state only
		// receives references to them.
		state.CoinRain = MenuParts.Add<ParticleSystem>(root, "CoinRain");
		state.FinishingSparkle = MenuParts.Add<ParticleSystem>(root, "FinishingSparkle");
		state.PopupIconSpriteCollectionData = pBuild.Art;
		state.ContinueButton = MenuParts.BistateButton(root, "Continue", state.gameObject, "OnContinueButton", "mn_continue", true).GetComponent<TransformBistate>();
		return state;
	}

	public static RewardTokenCashinMenuState RewardTokenCashin(MenuBuild pBuild)
	{
		RewardTokenCashinMenuState state = pBuild.State<RewardTokenCashinMenuState>("RewardTokenCashin");
		Transform root = state.transform;
		state.StuntManager = pBuild.StuntManager;
		state.RewardTokenDatabase = pBuild.Data.RewardTokens;
		state.CollectibleDatabase = pBuild.Data.Collectibles;
		// The header is a localized label that also gets its own in/out tween.
		state.HeaderText = MenuParts.Bistate(MenuParts.Label(root, "Header", "rt_header").gameObject, true);
		GameObject token = MenuParts.Child(root, "Token");
		state.OpenableToken = token.AddComponent<IceCube>();
		state.OpenableToken.ClosedCube = MenuParts.Sprite<tk2dSprite>(token.transform, "Closed", pBuild.Art, "reward_token").gameObject;
		// Both cube faces use the same reward token sprite; the two objects are kept apart only by
		// which field holds them.
		state.OpenableToken.OpenedCube = MenuParts.Sprite<tk2dSprite>(token.transform, "Opened", pBuild.Art, "reward_token").gameObject;
		// The bistate is added after the Closed and Opened children exist, so the whole token
		// tweens as one and its out pose scales them all to zero.
		MenuParts.Bistate(token, true);
		// The tap area has no label because the key is null.
		MenuParts.Button(token.transform, "Tap", state.gameObject, "OnTapToken", null);
		state.InstructionText = MenuParts.Text(root, "Instruction", string.Empty);
		MenuParts.Bistate(state.InstructionText.gameObject, true);
		state.ItemNameText = MenuParts.Text(root, "ItemName", string.Empty);
		MenuParts.Bistate(state.ItemNameText.gameObject, true);
		state.ItemIcon = MenuParts.Sprite<tk2dSprite>(root, "ItemIcon", pBuild.Art, "blank");
		MenuParts.Bistate(state.ItemIcon.gameObject, true);
		state.RewardTokenQueue = MenuParts.Add<RewardTokenQueue>(root, "Queue");
		state.RewardTokenQueue.Spacing = 0.8f;
		state.RewardTokenQueue.TokenScale = Vector3.one;
		GameObject queued = new GameObject("QueuedToken");
		MenuParts.SetSprite(queued.AddComponent<tk2dSprite>(), pBuild.Art, "reward_token");
		// The queued token is never parented to root; Prefab fills its saved defaults and turns it
		// into an asset for the queue to copy.
		state.RewardTokenQueue.TokenPrefab = MenuParts.Prefab(queued.transform);
		state.Shine = pBuild.Sun(root, "Shine");
		return state;
	}

	public static PostgameMenuState Postgame(MenuBuild pBuild)
	{
		PostgameMenuState state = pBuild.State<PostgameMenuState>("Postgame");
		Transform root = state.transform;
		state.TextHeader = MenuParts.Text(root, "Header", string.Empty);
		MenuParts.Label(root, "FloorLabel", "pg_floor");
		state.TextFloor = MenuParts.Text(root, "Floor", string.Empty);
		MenuParts.Label(root, "CoinsLabel", "pg_coins");
		state.TextCoins = MenuParts.Text(root, "Coins", string.Empty);
		state.TextTotalCoins = MenuParts.Text(root, "TotalCoins", string.Empty);
		// These buttons get a null target and message, so messageName becomes an empty string and
		// they send nothing until other code wires them.
		state.ButtonPlayAgain = MenuParts.Button(root, "PlayAgain", null, null, "mn_playagain");
		state.ButtonMystuff = MenuParts.Button(root, "Shop", null, null, "mn_shop");
		state.MyStuffNotificationBall = pBuild.NotificationBall(state.ButtonMystuff.transform);
		state.ButtonQuit = MenuParts.Button(root, "Quit", null, null, "mn_quit");
		state.ButtonLeaderboard = MenuParts.Button(root, "Leaderboard", null, null, "mn_leaderboard");
		state.ButtonAchievements = MenuParts.Button(root, "Achievements", null, null, "mn_achievements");
		// Facebook and Twitter are built with manual control off, unlike the other bistate buttons
		// in this file.
		state.FacebookButton = MenuParts.BistateButton(root, "Facebook", state.gameObject, "OnFacebookButton", "mn_facebook", false).GetComponent<TransformBistate>();
		state.TwitterButton = MenuParts.BistateButton(root, "Twitter", state.gameObject, "OnTwitterButton", "mn_twitter", false).GetComponent<TransformBistate>();
		state.HandAnimation = MenuParts.BistateChild(root, "Hand", true);
		state.PlayerSprite = pBuild.BodySprite(root, "Player");

		GameObject coins = MenuParts.Child(root, "CoinsAnimation");
		state.CoinsAnimation = coins.AddComponent<PostgameCoinsAnimation>();
		// The flying coins travel from the animation's origin to a point 3 units right and 4 units
		// up.
		state.CoinsAnimation.MovementPath = new Transform[] { MenuParts.Child(coins.transform, "From").transform, MenuParts.Child(coins.transform, "To", new Vector3(3f, 4f, 0f)).transform };
		state.CoinsAnimation.CoinCounter = pBuild.CoinCounter(coins.transform, "TotalCounter");
		// The destination label is the counter's own text mesh, because CoinCounter adds
		// InventoryCoinCounter onto a tk2dTextMesh object.
		state.CoinsAnimation.DestinationLabel = state.CoinsAnimation.CoinCounter.GetComponent<tk2dTextMesh>();
		state.CoinsAnimation.DestinationIcon = MenuParts.Sprite<tk2dSprite>(coins.transform, "CoinIcon", pBuild.Art, "coin");
		tk2dAnimatedSprite coin = new GameObject("FlyingCoin").AddComponent<tk2dAnimatedSprite>();
		MenuParts.SetSprite(coin, pBuild.Art, "coin");
		// The flying coin is not parented to root before it is turned into a prefab asset.
		state.CoinsAnimation.AnimatedCoinPrefab = MenuParts.Prefab(coin);

		// The tiers are listed highest minimum first: a run of 150 floors meets both minimums,
		// while a run of 40 meets only the 0 tier.
		state.EffectTiers = new PostgameMenuState.CelebrationTier[]
		{
			new PostgameMenuState.CelebrationTier { MinimumFloorsReached = 100, ConfettiParticles = new ParticleSystem[] { MenuParts.Add<ParticleSystem>(root, "BigConfetti") } },
			new PostgameMenuState.CelebrationTier { MinimumFloorsReached = 0, ConfettiParticles = new ParticleSystem[] { MenuParts.Add<ParticleSystem>(root, "Confetti") } },
		};
		return state;
	}
}
