/*
 * Each public method creates its state through pBuild.State, gives it the shared GameContext,
 * StuntManager or data tables it uses, adds labels, texts and buttons through MenuParts and
 * pBuild, and returns it. Reward cards, trophies and credit lines are built as loose objects and
 * kept as prefabs through MenuParts.Prefab. Settings builds its sound and music buttons and the
 * touch and tilt pair with ToggleButton and ChoiceButton. Both add to a button made by
 * pBuild.Button, whose label key is "mn_" plus the lower-cased name.
 */
using UnityEngine;

/// <summary>
/// Builds the states reached from the start screen: "Start", "DailyReward", "Stats", "Settings",
/// "Credits", "ActiveStunts" and "BuyoutStunt". Buttons are named after what they say.
/// </summary>
public static class StartMenus
{
	public static StartMenuState Start(MenuBuild pBuild)
	{
		StartMenuState state = pBuild.State<StartMenuState>("Start");
		Transform root = state.transform;
		state.GameContext = pBuild.GameContext;
		state.StuntManager = pBuild.StuntManager;
		// With an offset of zero, the start screen leaves the game camera where it is.
		state.GameCameraOffset = 0f;

		// The logo and the Play button are made into bistates with false. The More button, the
		// foldout and the Facebook parts use true.
		state.Logo = MenuParts.Bistate(MenuParts.Label(root, "Logo", "mn_title").gameObject, false);
		state.CoinCounter = MenuParts.BistateChild(root, "CoinCounter", true);
		state.TextCoins = MenuParts.Text(state.CoinCounter.transform, "Coins", string.Empty);
		MenuParts.Button(state.CoinCounter.transform, "BuyCoins", state.gameObject, "OnCoinCounterClicked", null);
		state.TextStunts = MenuParts.Text(root, "Stunts", string.Empty);

		// pBuild.Button creates Play and sends "OnStartGameButton" to the state. Its game object
		// is then made a bistate so the state can show and hide it.
		state.ClickToPlay = MenuParts.Bistate(pBuild.Button(state, "Play", "OnStartGameButton", "mn_play").gameObject, false);
		// More is created with no target or message.
		state.ExtraOptionsButton = MenuParts.Bistate(MenuParts.Button(root, "More", null, null, "mn_more").gameObject, true);
		state.ExtraOptionsFoldout = MenuParts.BistateChild(root, "ExtraOptions", true);
		Transform foldout = state.ExtraOptionsFoldout.transform;
		// The foldout's out position is two units below its parent.
		state.ExtraOptionsFoldout.OutState.Position = new Vector3(0f, -2f, 0f);
		tk2dButton shop = MenuParts.Button(foldout, "Shop", state.gameObject, "OnMyStuffButton", "mn_shop");
		// The shop button carries the notification ball kept as MyStuffNotificationBall.
		state.MyStuffNotificationBall = pBuild.NotificationBall(shop.transform);
		MenuParts.Button(foldout, "StuntList", state.gameObject, "OnStuntsButton", "mn_stunts");
		MenuParts.Button(foldout, "Stats", state.gameObject, "OnStatsButton", "mn_stats");
		MenuParts.Button(foldout, "Settings", state.gameObject, "OnSettingsButton", "mn_settings");

		state.FacebookContainer = MenuParts.BistateChild(root, "FacebookContainer", true);
		// The game tweens only the container; it brings the login button in and out with it.
		state.FacebookContainer.RetriggerChildren = true;
		state.FacebookButton = MenuParts.Bistate(MenuParts.Button(state.FacebookContainer.transform, "Facebook", state.gameObject, "OnFacebookButton", "mn_facebook").gameObject, true);
		return state;
	}

	public static DailyRewardMenuState DailyReward(MenuBuild pBuild)
	{
		DailyRewardMenuState state = pBuild.State<DailyRewardMenuState>("DailyReward");
		state.HeaderText = MenuParts.Label(state.transform, "Header", "dr_header");
		state.DescriptionText = MenuParts.Label(state.transform, "Description", "dr_description");
		state.Sun = pBuild.Sun(state.transform, "Sun");
		state.ButtonStartPosition = new Vector3(0f, 3f, 0f);
		DailyRewardButton prefab = RewardButtonPrefab(pBuild);
		// The tiers come from the data, and every tier gets the one card prefab built above. The
		// screen starts laying cards out at (0, 3, 0).
		state.Rewards = pBuild.Data.DailyRewards;
		foreach (DailyRewardMenuState.RewardTier tier in state.Rewards)
		{
			tier.ButtonPrefab = prefab;
		}
		return state;
	}

	private static DailyRewardButton RewardButtonPrefab(MenuBuild pBuild)
	{
		GameObject root = new GameObject("DailyRewardButton");
		DailyRewardButton button = root.AddComponent<DailyRewardButton>();
		button.CoinsText = MenuParts.Text(root.transform, "Coins", string.Empty);
		button.DescriptionText = MenuParts.Text(root.transform, "Description", string.Empty);
		button.SmallIcon = MenuParts.Sprite<tk2dSprite>(root.transform, "SmallIcon", pBuild.Art, "blank");
		button.LargeIcon = MenuParts.Sprite<tk2dSprite>(root.transform, "LargeIcon", pBuild.Art, "blank");
		// Collect is created with no target or message, and its label text is kept as ButtonText.
		button.CollectButton = MenuParts.Button(root.transform, "Collect", null, null, null);
		button.ButtonText = MenuParts.Text(button.CollectButton.transform, "Label", string.Empty);
		button.CollectedMarker = MenuParts.Label(root.transform, "Collected", "dr_collected").gameObject;
		// The screen lays the cards out and staggers them by delay only, so the card stays full size.
		MenuParts.Bistate(root, false, Vector3.one);
		return MenuParts.Prefab(button);
	}

	public static StatsMenuState Stats(MenuBuild pBuild)
	{
		StatsMenuState state = pBuild.State<StatsMenuState>("Stats");
		MenuParts.Label(state.transform, "Header", "mn_stats");
		// The list and its texts are seen through the state's own camera, set as the container's
		// ViewCamera.
		state.InternalCamera = pBuild.InternalCamera(state.transform);
		state.DraggableContainer = MenuParts.Add<DraggableContainer>(state.transform, "List");
		state.DraggableContainer.ViewCamera = state.InternalCamera;
		state.LeftText = MenuParts.Text(state.DraggableContainer.transform, "Left", string.Empty);
		state.RightText = MenuParts.Text(state.DraggableContainer.transform, "Right", string.Empty);
		state.TrophySpriteCollection = pBuild.Art;
		state.TrophyCase = MenuParts.Add<TrophyCase>(state.transform, "TrophyCase");
		state.TrophyCase.CollectibleDatabase = pBuild.Data.Collectibles;
		// Trophies are placed from (0, -3) at 1.2 units apart in each direction, at scale 1, with
		// at most four to a row.
		state.TrophyCase.TrophySpacing = new Vector2(1.2f, 1.2f);
		state.TrophyCase.TrophyBasePosition = new Vector2(0f, -3f);
		state.TrophyCase.TrophyBaseScale = 1f;
		state.TrophyCase.MaxTrophiesPerRow = 4;
		// The trophy is made without a parent and gets a tk2dButton before it becomes the prefab.
		tk2dSprite trophy = MenuParts.Sprite<tk2dSprite>(null, "Trophy", pBuild.Art, "blank");
		trophy.gameObject.AddComponent<tk2dButton>();
		state.TrophyCase.TrophyPrefab = MenuParts.Prefab(trophy);
		pBuild.Button(state, "Back", "OnBackButton", "mn_back");
		return state;
	}

	public static SettingsMenuState Settings(MenuBuild pBuild)
	{
		SettingsMenuState state = pBuild.State<SettingsMenuState>("Settings");
		Transform root = state.transform;
		state.GameContext = pBuild.GameContext;
		MenuParts.Label(root, "Header", "mn_settings");
		// For "Sound", the label key is "mn_sound", the message is "OnSoundButton" and the sprite
		// is "os_mutesound_on". Music follows the same pattern.
		state.SoundToggleButton = ToggleButton(pBuild, state, "Sound", "OnSoundButton", "os_mutesound_on");
		state.MusicToggleButton = ToggleButton(pBuild, state, "Music", "OnMusicButton", "os_mutemusic_on");
		// For "Touch", the label key is "mn_touch" and the message is "OnClickTouch".
		state.TouchButton = ChoiceButton(pBuild, state, "Touch", "OnClickTouch");
		state.TiltButton = ChoiceButton(pBuild, state, "Tilt", "OnClickTilt");
		// Leaderboard, Restore and Credits are made bistates with false; MoreGames uses true.
		state.LeaderboardButton = MenuParts.Bistate(MenuParts.Button(root, "Leaderboard", state.gameObject, "OnLeaderboardButton", "mn_leaderboard").gameObject, false);
		state.RestoreButton = MenuParts.Bistate(MenuParts.Button(root, "Restore", state.gameObject, "OnRestoreButton", "mn_restore").gameObject, false);
		state.CreditsButton = MenuParts.Bistate(MenuParts.Button(root, "Credits", state.gameObject, "OnCreditsButton", "mn_credits").gameObject, false);
		state.MoreGamesButton = MenuParts.Bistate(MenuParts.Button(root, "MoreGames", state.gameObject, "OnMoreGamesButton", "mn_moregames").gameObject, true);
		pBuild.Button(state, "Tutorial", "OnTutorialButton", "mn_tutorial");
		// The language panel is a bistate child built with false. Each language button sends its
		// own message, so adding a language needs a new handler name.
		state.LanguageSelectPanel = MenuParts.BistateChild(root, "Languages", false);
		Transform languages = state.LanguageSelectPanel.transform;
		MenuParts.Button(languages, "English", state.gameObject, "OnLanguageButton_EN", "mn_english");
		MenuParts.Button(languages, "Deutsch", state.gameObject, "OnLanguageButton_DE", "mn_deutsch");
		MenuParts.Button(languages, "Espanol", state.gameObject, "OnLanguageButton_ES", "mn_espanol");
		MenuParts.Button(languages, "Italiano", state.gameObject, "OnLanguageButton_IT", "mn_italiano");
		MenuParts.Button(languages, "Francais", state.gameObject, "OnLanguageButton_FR", "mn_francais");
		pBuild.Button(state, "Back", "OnBackButton", "mn_back");
		state.LoadingOverlay = MenuParts.Add<LoadingOverlayBehaviour>(root, "LoadingOverlay");
		state.LoadingOverlay.Text = MenuParts.Text(state.LoadingOverlay.transform, "Text", string.Empty);
		// The overlay starts hidden.
		state.LoadingOverlay.gameObject.SetActive(false);
		return state;
	}

	/// <summary>An on/off button whose sprite shows the state (the code names the sprites).</summary>
	private static tk2dButton ToggleButton(MenuBuild pBuild, MenuState pState, string pName, string pMessage, string pSprite)
	{
		tk2dButton button = pBuild.Button(pState, pName, pMessage, "mn_" + pName.ToLowerInvariant());
		MenuParts.SetSprite(button.gameObject.AddComponent<tk2dSprite>(), pBuild.Art, pSprite);
		return button;
	}

	/// <summary>One of the touch/tilt pair: lit with a check mark when chosen.</summary>
	private static StateSelectButton ChoiceButton(MenuBuild pBuild, MenuState pState, string pName, string pMessage)
	{
		tk2dButton button = pBuild.Button(pState, pName, pMessage, "mn_" + pName.ToLowerInvariant());
		// A renderer is added to the button's object before the StateSelectButton, whose parts are
		// children of the button.
		MenuParts.Renderer(button.gameObject);
		StateSelectButton choice = button.gameObject.AddComponent<StateSelectButton>();
		choice.Icon = MenuParts.Sprite<tk2dSprite>(button.transform, "Icon", pBuild.Art, "blank");
		choice.BackgroundOn = MenuParts.Sprite<tk2dSlicedSprite>(button.transform, "BackgroundOn", pBuild.Art, "blank");
		choice.YellowCheckbox = MenuParts.Sprite<tk2dSlicedSprite>(button.transform, "Checked", pBuild.Art, "blank");
		// The mark is a label placed inside the checkbox sprite.
		MenuParts.Label(choice.YellowCheckbox.transform, "Mark", "mn_chosen");
		choice.Shine = MenuParts.Add<NewSun>(button.transform, "Shine");
		return choice;
	}

	public static CreditsMenuState Credits(MenuBuild pBuild)
	{
		CreditsMenuState state = pBuild.State<CreditsMenuState>("Credits");
		state.InternalCamera = pBuild.InternalCamera(state.transform);
		state.DraggableContainer = MenuParts.Add<DraggableContainer>(state.transform, "Scroll");
		state.DraggableContainer.ViewCamera = state.InternalCamera;
		// The three prefabs differ only in their names, and each is an empty text made without a
		// parent.
		state.TitlePrefab = TextPrefab("Title");
		state.TextPrefab = TextPrefab("Text");
		state.FineprintPrefab = TextPrefab("Fineprint");
		// The confetti system is not kept in any field.
		MenuParts.Add<ParticleSystem>(state.transform, "Confetti");
		pBuild.Button(state, "Studio", "OnEVDAFENButton", "mn_studio");
		pBuild.Button(state, "Back", "OnBackButton", "mn_back");
		return state;
	}

	private static tk2dTextMesh TextPrefab(string pName)
	{
		return MenuParts.Prefab(MenuParts.Text(null, pName, string.Empty));
	}

	public static ActiveStuntsMenuState ActiveStunts(MenuBuild pBuild)
	{
		ActiveStuntsMenuState state = pBuild.State<ActiveStuntsMenuState>("ActiveStunts");
		state.StuntManager = pBuild.StuntManager;
		state.RankDatabase = pBuild.Data.Ranks;
		MenuParts.Label(state.transform, "Header", "mn_stunts");
		pBuild.RankProgress(state.transform);
		// The loop places three rows, named Stunt1 to Stunt3, at y = 1, -0.5 and -2. Each row's
		// skip button is numbered from 1, but its message from 0: Skip1 sends "OnBuyoutButton0".
		for (int i = 0; i < 3; i++)
		{
			StuntListItem item = pBuild.StuntListItem(state.transform, "Stunt" + (i + 1), new Vector3(0f, 1f - 1.5f * i, 0f), false);
			MenuParts.Button(item.transform, "Skip" + (i + 1), state.gameObject, "OnBuyoutButton" + i, "mn_skip");
		}
		// Back is kept as BackButton and has no target or message, unlike the back buttons made
		// through pBuild.Button.
		state.BackButton = MenuParts.Button(state.transform, "Back", null, null, "mn_back");
		return state;
	}

	public static BuyoutStuntMenuState BuyoutStunt(MenuBuild pBuild)
	{
		BuyoutStuntMenuState state = pBuild.State<BuyoutStuntMenuState>("BuyoutStunt");
		state.StuntDatabase = pBuild.Data.Stunts;
		state.StuntManager = pBuild.StuntManager;
		MenuParts.Label(state.transform, "Header", "bs_header");
		// The single stunt row sits at the state's origin.
		state.StuntListItem = pBuild.StuntListItem(state.transform, "Stunt", Vector3.zero, false);
		MenuParts.Label(state.transform, "CostLabel", "bs_cost");
		state.CoinCostText = MenuParts.Text(state.transform, "Cost", string.Empty);
		MenuParts.Label(state.transform, "BalanceLabel", "bs_balance");
		state.CoinBalanceText = MenuParts.Text(state.transform, "Balance", string.Empty);
		state.BuyParticles = MenuParts.Add<ParticleSystem>(state.transform, "BuyParticles");
		pBuild.Button(state, "Yes", "OnYesButton", "gn_yes");
		pBuild.Button(state, "No", "OnNoButton", "gn_no");
		// The BuyCoins button is given no label key and sends "OnCoinCounterClicked".
		pBuild.Button(state, "BuyCoins", "OnCoinCounterClicked", null);
		return state;
	}
}
