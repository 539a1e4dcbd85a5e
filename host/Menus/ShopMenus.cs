/*
 * Builds each screen by creating its state through pBuild.State, giving it the shared references
 * from pBuild and adding its labels, texts and buttons through MenuParts. Rows, section headers,
 * gauge segments and booster toggles are built as loose objects and passed through
 * MenuParts.Prefab, and the state or list keeps the prefab. In MyStuff, one row prefab and one
 * info prefab serve all four pages, and the tab buttons and pages pair by index.
 */
using UnityEngine;

/// <summary>
/// Builds the shop ("MyStuff", its tab strip and the boosters, clothes, powerups and coins pages with
/// their foldout lists and panel prefabs) and the booster select screen ("BoosterSelect").
/// </summary>
public static class ShopMenus
{
	/// <summary>
	/// The order here is the order of TabPages at the end of MyStuff. The index also places each
	/// tab and its name gives its label key.
	/// </summary>
	private static readonly string[] TabNames = { "BoostersTab", "ClothesTab", "PowerupsTab", "CoinsTab" };

	public static MyStuffMenuState MyStuff(MenuBuild pBuild)
	{
		MyStuffMenuState state = pBuild.State<MyStuffMenuState>("MyStuff");
		Transform root = state.transform;
		state.StuntManager = pBuild.StuntManager;
		MenuParts.Label(root, "Header", "mn_shop");
		InventoryCoinCounter coins = pBuild.CoinCounter(root, "Coins");
		// The coin counter's BuyCoins button is given the state's object and
		// "OnCoinCounterClicked", the same message the start screen's counter uses.
		MenuParts.Button(coins.transform, "BuyCoins", state.gameObject, "OnCoinCounterClicked", null);
		pBuild.Button(state, "Back", "OnBackButton", "mn_back");

		// Built once and handed to every page's list, so a change to the row prefab changes all
		// four pages.
		ShopItemPanel panelPrefab = PanelPrefab(pBuild);
		InformationPanel infoPrefab = InfoPanelPrefab();
		state.TabbedContainer = MenuParts.Add<TabbedContainer>(root, "Tabs");
		Transform tabs = state.TabbedContainer.transform;
		state.TabbedContainer.TabStrip = MenuParts.Add<TabStrip>(tabs, "TabStrip");
		// The tab array is sized from TabNames, while TabPages is written out by hand with four
		// pages; both arrays must keep the same length and order.
		state.TabbedContainer.TabStrip.Tabs = new TabButton[TabNames.Length];
		for (int i = 0; i < TabNames.Length; i++)
		{
			state.TabbedContainer.TabStrip.Tabs[i] = TabButton(pBuild, state.TabbedContainer.TabStrip.transform, TabNames[i], i);
		}

		// Each page gets its own Scroll and List objects from List; only the prefabs are shared.
		BoostersTabPage boosters = Page<BoostersTabPage>(pBuild, state, "BoostersPage");
		boosters.InventoryList = List(boosters, panelPrefab, infoPrefab);

		ClothesTabPage clothes = Page<ClothesTabPage>(pBuild, state, "ClothesPage");
		clothes.InventoryList = List(clothes, panelPrefab, infoPrefab);
		clothes.GameContext = pBuild.GameContext;
		clothes.PlayerMannequin = pBuild.BodySprite(clothes.transform, "Mannequin");
		clothes.ColorizedSpriteCollection = pBuild.Art;
		clothes.ClothesCostData = pBuild.Data.Clothes;
		clothes.HatDatabase = pBuild.Data.Hats;
		clothes.CollectibleDatabase = pBuild.Data.Collectibles;
		clothes.LoadingIndicator = MenuParts.Sprite<tk2dSprite>(clothes.transform, "LoadingIndicator", pBuild.Art, "blank");

		PowerupsTabPage powerups = Page<PowerupsTabPage>(pBuild, state, "PowerupsPage");
		powerups.InventoryList = List(powerups, panelPrefab, infoPrefab);
		powerups.UpgradeCostData = pBuild.Data.Powerups;

		CoinsTabPage coinPage = Page<CoinsTabPage>(pBuild, state, "CoinsPage");
		coinPage.InventoryList = List(coinPage, panelPrefab, infoPrefab);
		coinPage.CollectibleDatabase = pBuild.Data.Collectibles;
		// Only the BestValue label's transform is kept, as the ribbon.
		coinPage.BestValueRibbon = MenuParts.Label(coinPage.transform, "BestValue", "ms_bestvalue").transform;
		coinPage.CoinPacks = pBuild.Data.CoinPacks;
		coinPage.PermanentDoubleCoins = pBuild.Data.PermanentDoubleCoins;
		coinPage.OfferWall = pBuild.Data.OfferWall;
		coinPage.HatAnd100k = pBuild.Data.HatAnd100k;
		coinPage.LikeOnFacebook = pBuild.Data.LikeOnFacebook;
		coinPage.FollowOnTwitter = pBuild.Data.FollowOnTwitter;
		coinPage.LoadingOverlay = MenuParts.Add<LoadingOverlayBehaviour>(coinPage.transform, "LoadingOverlay");
		coinPage.LoadingOverlay.Text = MenuParts.Text(coinPage.LoadingOverlay.transform, "Text", string.Empty);
		// The overlay starts hidden.
		coinPage.LoadingOverlay.gameObject.SetActive(false);

		// Same order as TabNames: index 0 is the boosters tab and boosters page, index 3 the coins
		// tab and coins page.
		state.TabbedContainer.TabPages = new TabPage[] { boosters, clothes, powerups, coinPage };
		return state;
	}

	private static TabButton TabButton(MenuBuild pBuild, Transform pParent, string pName, int pIndex)
	{
		// Tabs are two units apart from x = -3. Index 0 sits at -3, 1 at -1, 2 at 1 and 3 at 3,
		// all at y 4 and z -0.1.
		GameObject tab = MenuParts.Child(pParent, pName, new Vector3(-3f + 2f * pIndex, 4f, -0.1f));
		TabButton button = tab.AddComponent<TabButton>();
		button.Camera = pBuild.InterfaceCamera;
		// The key comes from the name: "ClothesTab" becomes "mn_clothestab".
		string label = "mn_" + pName.ToLowerInvariant();
		// The small and large forms are two labels with the same key.
		button.SmallButton = MenuParts.Label(tab.transform, "Small", label).gameObject;
		button.LargeButton = MenuParts.Label(tab.transform, "Large", label).gameObject;
		return button;
	}

	private static T Page<T>(MenuBuild pBuild, MyStuffMenuState pState, string pName) where T : TabPage
	{
		// Pages sit under the tabbed container, beside the tab strip, and each gets its container
		// and the menu collection.
		T page = MenuParts.Add<T>(pState.TabbedContainer.transform, pName);
		page.Menu = pBuild.Collection;
		page.TabbedContainer = pState.TabbedContainer;
		page.BuyParticles = MenuParts.Add<ParticleSystem>(page.transform, "BuyParticles");
		return page;
	}

	/// <summary>The page's scrolling list of panels.</summary>
	private static MyStuffFoldoutList List(TabPage pPage, ShopItemPanel pPanelPrefab, InformationPanel pInfoPrefab)
	{
		DraggableContainer scroll = MenuParts.Add<DraggableContainer>(pPage.transform, "Scroll");
		MyStuffFoldoutList list = MenuParts.Add<MyStuffFoldoutList>(scroll.transform, "List");
		list.PanelPrefab = pPanelPrefab;
		list.InfoPanelPrefab = pInfoPrefab;
		// Each list scrolls to the row that is opened.
		list.AutoScrollOpenedItem = true;
		return list;
	}

	/// <summary>
	/// One shop row. Its header (a button that opens the row) shows the icon, caption, subcaption or
	/// level gauge and the price; opened, the details show the description or lock text and the
	/// action button.
	/// </summary>
	private static ShopItemPanel PanelPrefab(MenuBuild pBuild)
	{
		GameObject root = new GameObject("ShopItemPanel");
		ShopItemPanel panel = root.AddComponent<ShopItemPanel>();
		// Rows close to a height of 1 and open to 2.5. The details sit one unit down, level with
		// the closed height.
		panel.WordWrapWidth = 20f;
		panel.LockedWordWrapWidth = 20f;
		panel.ClosedHeight = 1f;
		panel.OpenHeight = 2.5f;

		// The header button is given no target, message or label here.
		panel.HeaderButton = MenuParts.Button(root.transform, "Header", null, null, null);
		Transform header = panel.HeaderButton.transform;
		panel.IconObject = MenuParts.Sprite<tk2dSprite>(header, "Icon", pBuild.Art, "blank");
		panel.IconOverlayObject = MenuParts.Text(panel.IconObject.transform, "IconOverlay", string.Empty);
		panel.CaptionObject = MenuParts.Text(header, "Caption", string.Empty);
		panel.SubCaptionObject = MenuParts.Text(header, "SubCaption", string.Empty);
		panel.LevelGauge = MenuParts.Add<LevelGauge>(header, "LevelGauge");
		panel.LevelGauge.SegmentSpacing = 0.3f;
		panel.LevelGauge.SegmentPrefab = SegmentPrefab(pBuild);
		panel.EquippedIcon = MenuParts.Sprite<tk2dSprite>(header, "EquippedIcon", pBuild.Art, "blank");
		panel.CoinCostObject = MenuParts.Text(header, "CoinCost", string.Empty);
		panel.CurrencyCostObject = MenuParts.Text(header, "Price", string.Empty);

		GameObject details = MenuParts.Child(root.transform, "Details", new Vector3(0f, -1f, 0f));
		panel.DescriptionObject = MenuParts.Text(details.transform, "Description", string.Empty);
		panel.LockTextBox = MenuParts.Sprite<tk2dSprite>(details.transform, "LockBox", pBuild.Art, "blank");
		panel.LockDescriptionObject = MenuParts.Text(panel.LockTextBox.transform, "LockDescription", string.Empty);
		// Clicks on the action button go to the row's root, where ShopItemPanel is, as
		// "OnActionButtonClicked". It also gets a BoxCollider, and its label text is created but
		// not kept in any field.
		panel.ActionButton = MenuParts.Button(details.transform, "Action", root, "OnActionButtonClicked", null);
		panel.ActionButton.gameObject.AddComponent<BoxCollider>();
		MenuParts.Text(panel.ActionButton.transform, "Label", string.Empty);
		// Opening shows the details and the action button; the row then hides what it must.
		panel.OpenContent = new GameObject[] { details, panel.ActionButton.gameObject };
		// The result of MenuParts.Prefab is returned, not the object built above.
		return MenuParts.Prefab(panel);
	}

	private static LevelGaugeSegment SegmentPrefab(MenuBuild pBuild)
	{
		GameObject root = new GameObject("Segment");
		// The segment starts on the same sprite it uses when disabled or inactive.
		MenuParts.SetSprite(root.AddComponent<tk2dSprite>(), pBuild.Art, "levelgauge_off");
		LevelGaugeSegment segment = root.AddComponent<LevelGaugeSegment>();
		segment.DisabledSprite = "levelgauge_off";
		segment.InactiveSprite = "levelgauge_off";
		segment.ActiveSprite = "levelgauge_on";
		return MenuParts.Prefab(segment);
	}

	/// <summary>A section header with its line of text.</summary>
	private static InformationPanel InfoPanelPrefab()
	{
		GameObject root = new GameObject("InformationPanel");
		InformationPanel panel = root.AddComponent<InformationPanel>();
		panel.HeaderObject = MenuParts.Text(root.transform, "Header", string.Empty);
		panel.TextObject = MenuParts.Text(root.transform, "Text", string.Empty);
		panel.WordWrapWidth = 20f;
		return MenuParts.Prefab(panel);
	}

	public static BoosterSelectMenuState BoosterSelect(MenuBuild pBuild)
	{
		BoosterSelectMenuState state = pBuild.State<BoosterSelectMenuState>("BoosterSelect");
		Transform root = state.transform;
		state.GameContext = pBuild.GameContext;
		// The state lays out booster buttons two units apart in both directions.
		state.BoosterButtonSpacing = new Vector2(2f, 2f);
		MenuParts.Label(root, "Header", "bo_header");
		state.CoinCounter = pBuild.CoinCounter(root, "Coins");
		state.BoosterButtonContainer = MenuParts.Child(root, "Boosters");
		state.BoosterButtonPrefab = BoosterButtonPrefab(pBuild);
		state.EmptyInfoText = MenuParts.Label(root, "EmptyInfo", "bo_pick");
		state.BoosterInfoText = MenuParts.Text(root, "BoosterInfo", string.Empty);
		state.BoosterInfoIcon = MenuParts.Sprite<tk2dSprite>(root, "BoosterInfoIcon", pBuild.Art, "blank");
		// The total-cost box and the bubble are bistate children, so the state can bring them in
		// and out. The bubble's text is a label under the bubble.
		state.TotalCostBox = MenuParts.BistateChild(root, "TotalCostBox", true);
		MenuParts.Label(root, "TotalCostLabel", "bo_cost");
		state.TotalCostText = MenuParts.Text(root, "TotalCost", "0");
		state.HaroldBubble = MenuParts.BistateChild(root, "Bubble", true);
		state.HaroldBubbleText = MenuParts.Label(state.HaroldBubble.transform, "Text", "bo_needcoins");
		// Each button calls the state's own handler: Play starts the game, while Shop and BuyCoins
		// use different messages.
		pBuild.Button(state, "Play", "OnStartGameButton", "mn_play");
		pBuild.Button(state, "Shop", "OnShopButton", "mn_shop");
		pBuild.Button(state, "BuyCoins", "OnInventoryButton", "mn_buycoins");
		pBuild.Button(state, "Back", "OnBackButton", "mn_back");
		return state;
	}

	/// <summary>A booster toggle: the booster's icon, marked when selected and when locked on.</summary>
	private static BoosterSelectButton BoosterButtonPrefab(MenuBuild pBuild)
	{
		GameObject root = new GameObject("BoosterSelectButton");
		// The root carries both the tk2dButton and the BoosterSelectButton component, with the
		// icon and both markers under it.
		root.AddComponent<tk2dButton>();
		BoosterSelectButton button = root.AddComponent<BoosterSelectButton>();
		button.Icon = MenuParts.Sprite<tk2dSprite>(root.transform, "Icon", pBuild.Art, "blank");
		button.SelectedMarker = MenuParts.Label(root.transform, "Selected", "bo_selected").gameObject;
		button.LockedMarker = MenuParts.Label(root.transform, "Locked", "bo_locked").gameObject;
		return MenuParts.Prefab(button);
	}
}
