using UnityEngine;

/// <summary>
/// Builds the menus of the "Game" scene: "MenuStateCollection" with its Background and the 18 menu
/// states (each with its Name, the references it reads and its prefabs), the stunt manager with its
/// stunt database, and the returning-player rewards. Registers Resources "Booster Database". Call it
/// from the "Game" scene builder once GameContext's Player and TrackingCamera are set.
/// </summary>
public static class MenuScene
{
	public static MenuSceneParts Build(GameContext pGameContext, Camera pInterfaceCamera)
	{
		MenuParts.Font = MenuParts.MakeFont();
		MenuBuild build = new MenuBuild();
		build.Data = MenuData.Create();
		build.GameContext = pGameContext;
		build.InterfaceCamera = pInterfaceCamera;

		GameObject root = new GameObject("MenuStateCollection");
		build.Collection = root.AddComponent<MenuStateCollection>();
		build.Collection.Background = Background(build);
		build.StuntManager = new GameObject("StuntManager").AddComponent<StuntManager>();
		build.StuntManager.Database = build.Data.Stunts;
		build.StuntManager.GameContext = pGameContext;

		MenuSceneParts parts = new MenuSceneParts();
		parts.Collection = build.Collection;
		parts.StuntManager = build.StuntManager;
		parts.StartMenu = StartMenus.Start(build);
		DailyRewardMenuState dailyReward = StartMenus.DailyReward(build);
		StartMenus.Stats(build);
		StartMenus.Settings(build);
		StartMenus.Credits(build);
		StartMenus.ActiveStunts(build);
		StartMenus.BuyoutStunt(build);
		ShopMenus.MyStuff(build);
		ShopMenus.BoosterSelect(build);
		GameMenus.Tutorial(build);
		GameMenus.Game(build);
		GameMenus.Pause(build);
		GameMenus.RewardTokenCashin(build);
		GameMenus.StuntCashin(build);
		GameMenus.PostgameLevelup(build);
		GameMenus.PostgameActiveStunts(build);
		GameMenus.Postgame(build);
		GameMenus.Popup(build);

		parts.LocalNotificationRewards = new GameObject("LocalNotificationRewards").AddComponent<LocalNotificationRewards>();
		parts.LocalNotificationRewards.StartMenu = parts.StartMenu;
		parts.LocalNotificationRewards.NotificationTiers = build.Data.NotificationTiers;
		parts.LocalNotificationRewards.MaxLifetimeRewards = 5;
		parts.LocalNotificationRewards.DailyRewardMenuState = dailyReward;
		parts.LocalNotificationRewards.BoosterDatabase = build.Data.Boosters;

		pGameContext.Player.Sprite.HatDatabase = build.Data.Hats;
		MenuParts.SetSprite(pGameContext.Player.Sprite.Hat, build.Art, "blank");
		SceneFiller.Fill(root, MenuParts.Font, pGameContext, build.Collection, build.Collection.Background, build.StuntManager, pInterfaceCamera, build.Art, pGameContext.TrackingCamera);
		SavedDefaults.Fill(root);
		return parts;
	}

	/// <summary>The dark backdrop behind the menus, faded by the collection.</summary>
	private static BackgroundFade Background(MenuBuild pBuild)
	{
		GameObject background = MenuParts.Child(pBuild.Collection.transform, "Background", new Vector3(0f, 0f, 10f));
		MenuParts.SetSprite(background.AddComponent<tk2dSprite>(), pBuild.Art, "blank");
		BackgroundFade fade = background.AddComponent<BackgroundFade>();
		fade.FadedInAlpha = 0.6f;
		fade.VisibleByDefault = false;
		return fade;
	}
}
