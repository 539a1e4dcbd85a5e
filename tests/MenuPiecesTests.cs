using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVDAFEN;
using UnityEngine;
using Xunit;

/// <summary>
/// The pieces the menus and the shop are built from ([menu-pieces]), their shines among them:
/// each job built in code the way a scene holds it and driven through the engine's frames, then
/// the rules behind them, then the faults found in them: a real-time invoke made again while one
/// waits, reward tokens added while others grow in.
/// </summary>
public class MenuPiecesTests
{
	/// <summary>
	/// Makes a named object and, when a parent is given, hangs it under the parent's transform; a
	/// null parent leaves it at the root.
	/// </summary>
	private static GameObject Child(GameObject pParent, string pName)
	{
		GameObject lObject = new GameObject(pName);
		if (pParent != null)
		{
			lObject.transform.parent = pParent.transform;
		}
		return lObject;
	}

	/// <summary>
	/// Each component gets its own new child object, so a piece's parts can be shown or hidden one
	/// by one.
	/// </summary>
	private static T Add<T>(GameObject pParent, string pName) where T : Component
	{
		return Child(pParent, pName).AddComponent<T>();
	}

	/// <summary>
	/// 128 entries cover character codes 0 to 127, each 0.3 wide, so the stub text mesh measures
	/// "Hat" as 0.9 at scale one. A code of 128 or above has no entry there and counts 1.
	/// </summary>
	private static tk2dFontData MakeFont()
	{
		tk2dFontData lFont = new GameObject("Font").AddComponent<tk2dFontData>();
		lFont.chars = new tk2dFontChar[128];
		for (int i = 0; i < lFont.chars.Length; i++)
		{
			lFont.chars[i] = new tk2dFontChar() { advance = 0.3f };
		}
		return lFont;
	}

	private static tk2dTextMesh Text(GameObject pParent, string pName, tk2dFontData pFont)
	{
		tk2dTextMesh lText = Add<tk2dTextMesh>(pParent, pName);
		lText.font = pFont;
		return lText;
	}

	/// <summary>
	/// A sprite's id is its position in the arguments, so MakeCollection("icon_hat", "icon_shirt")
	/// gives icon_shirt the id 1. A name that is not there looks up as 0.
	/// </summary>
	private static tk2dSpriteCollectionData MakeCollection(params string[] pNames)
	{
		tk2dSpriteCollectionData lCollection = new GameObject("Collection").AddComponent<tk2dSpriteCollectionData>();
		lCollection.spriteDefinitions = pNames.Select(n => new tk2dSpriteDefinition() { name = n }).ToArray();
		return lCollection;
	}

	/// <summary>
	/// A shop row prefab as the shop scene holds it: caption row with its header button, details
	/// (description, action button) shown only while open.
	/// </summary>
	private static ShopItemPanel MakeShopPanelPrefab(tk2dFontData pFont, tk2dSpriteCollectionData pIcons)
	{
		GameObject lRoot = new GameObject("ShopItemPanel");
		lRoot.SetActive(false);
		ShopItemPanel lPanel = lRoot.AddComponent<ShopItemPanel>();
		// Closed 1 and open 3 are the row heights that the layout numbers in the tests below come
		// from.
		lPanel.ClosedHeight = 1f;
		lPanel.OpenHeight = 3f;
		lPanel.HeaderButton = Add<tk2dButton>(lRoot, "Header");
		lPanel.CaptionObject = Text(lRoot, "Caption", pFont);
		lPanel.SubCaptionObject = Text(lRoot, "SubCaption", pFont);
		lPanel.DescriptionObject = Text(lRoot, "Description", pFont);
		lPanel.LockDescriptionObject = Text(lRoot, "LockDescription", pFont);
		lPanel.CoinCostObject = Text(lRoot, "CoinCost", pFont);
		lPanel.CurrencyCostObject = Text(lRoot, "CurrencyCost", pFont);
		lPanel.IconOverlayObject = Text(lRoot, "IconOverlay", pFont);
		lPanel.ActionButton = Add<tk2dButton>(lRoot, "ActionButton");
		Text(lPanel.ActionButton.gameObject, "Label", pFont);
		lPanel.LevelGauge = Add<LevelGauge>(lRoot, "LevelGauge");
		lPanel.IconObject = Add<tk2dSprite>(lRoot, "Icon");
		lPanel.IconObject.collection = pIcons;
		lPanel.EquippedIcon = Add<tk2dSprite>(lRoot, "EquippedIcon");
		lPanel.EquippedIcon.gameObject.AddComponent<MeshRenderer>();
		lPanel.LockTextBox = Add<tk2dSprite>(lRoot, "LockTextBox");
		// These are the objects the tests expect hidden while the panel is closed and shown while
		// it is open (the description and the action button).
		lPanel.OpenContent = new GameObject[] { lPanel.DescriptionObject.gameObject, lPanel.ActionButton.gameObject };
		EngineHost.MakeAsset(lRoot);
		lRoot.SetActive(true);
		return lPanel;
	}

	/// <summary>
	/// The list sits under the container that scrolls it. With 0.5 between rows and 4 units
	/// showing, the list scrolls only once its rows reach more than 4 units.
	/// </summary>
	private static MyStuffFoldoutList MakeShopList(out DraggableContainer pDraggable)
	{
		tk2dFontData lFont = MakeFont();
		pDraggable = new GameObject("Draggable").AddComponent<DraggableContainer>();
		GameObject lListObject = Child(pDraggable.gameObject, "List");
		lListObject.SetActive(false);
		MyStuffFoldoutList lList = lListObject.AddComponent<MyStuffFoldoutList>();
		lList.PanelPrefab = MakeShopPanelPrefab(lFont, MakeCollection("icon_hat", "icon_shirt"));
		lList.Spacing = 0.5f;
		lList.VisibleHeight = 4f;
		lListObject.SetActive(true);
		return lList;
	}

	[Fact]
	public void OpeningAShopPanelClosesTheOpenOneAndLaysTheListOutAgain()
	{
		EngineHost.Reset();
		DraggableContainer lDraggable;
		MyStuffFoldoutList lList = MakeShopList(out lDraggable);
		// AddSubCaptionedItem hands back the new panel, and the list keeps the panels in the order
		// they were added.
		ShopItemPanel lFirst = lList.AddSubCaptionedItem("icon_hat", "Hat", "", "A hat");
		ShopItemPanel lSecond = lList.AddSubCaptionedItem("icon_shirt", "Shirt", "", "A shirt");
		ShopItemPanel lThird = lList.AddSubCaptionedItem("icon_hat", "Cap", "", "A cap");
		List<FoldoutListPanel> lOpened = new List<FoldoutListPanel>();
		// Records only openings, so the closing of the first panel never shows up in lOpened.
		lList.PanelOpened += lOpened.Add;
		EngineHost.Step();

		// Opening the third panel while the first is open must close the first, with no step in
		// between.
		lFirst.HeaderButton.Press();
		lThird.HeaderButton.Press();
		EngineHost.Step();

		Assert.Equal(new FoldoutListPanel[] { lFirst, lSecond, lThird }, lList.Panels);
		Assert.Equal(new FoldoutListPanel[] { lFirst, lThird }, lOpened);
		Assert.False(lFirst.IsOpen);
		Assert.True(lThird.IsOpen);
		Assert.False(lFirst.DescriptionObject.gameObject.activeSelf);
		Assert.True(lThird.DescriptionObject.gameObject.activeSelf);
		Assert.Equal("A cap", lThird.Description);
		// Trace of the layout: the first row is at 0, the second at −(1 + 0.5) = −1.5, and the
		// third at −(1.5 + 1 + 0.5) = −3. The first row is closed again, so it counts 1 and not 3.
		Assert.Equal(0f, lFirst.transform.localPosition.y);
		Assert.Equal(-1.5f, lSecond.transform.localPosition.y);
		Assert.Equal(-3f, lThird.transform.localPosition.y);
		// Rows reach 1 + 0.5 + 1 + 0.5 + 3 = 6 down, the list shows 4.
		lDraggable.Offset = 10f;
		// Asked for 10, the offset is cut to 6 − 4 = 2.
		Assert.Equal(2f, lDraggable.Offset);
	}

	[Fact]
	public void ScrollStopsAtItsMaximumAndRaisesHitMaximumOffsetOnArrival()
	{
		EngineHost.Reset();
		Camera lCamera = new GameObject("Camera").AddComponent<Camera>();
		// The camera is 10 units back on z, so it looks at the container at the origin.
		lCamera.transform.position = new Vector3(0f, 0f, -10f);
		DraggableContainer lDraggable = new GameObject("Credits").AddComponent<DraggableContainer>();
		lDraggable.ViewCamera = lCamera;
		lDraggable.MaximumOffset = 5f;
		int lHits = 0;
		lDraggable.HitMaximumOffset += () => lHits++;
		EngineHost.Step();

		// 800 pixels show 10 units: a drag of 240 pixels up is 3 units.
		EngineHost.SetTouches(new Touch(1, new Vector2(240f, 100f), TouchPhase.Began));
		EngineHost.Step();
		EngineHost.SetTouches(new Touch(1, new Vector2(240f, 340f), TouchPhase.Moved));
		EngineHost.Step();
		// Compares to 3 decimal places, since pixels are turned into units in float.
		Assert.Equal(3f, lDraggable.transform.localPosition.y, 3);
		Assert.Equal(0, lHits);

		// The finger ends 600 pixels above its start, which is 7.5 units. That is cut to the
		// maximum of 5, and arriving there raises the event once.
		EngineHost.SetTouches(new Touch(1, new Vector2(240f, 700f), TouchPhase.Ended));
		EngineHost.Step();
		// No touches at all, so later frames see no finger that could drag.
		EngineHost.SetTouches();
		Assert.Equal(5f, lDraggable.transform.localPosition.y, 3);
		Assert.Equal(1, lHits);

		// The container is already at 5, so sliding further up stays at 5 and raises nothing: only
		// arriving counts.
		lDraggable.SlideBy(4f);
		EngineHost.Run(0.5f);
		Assert.Equal(1, lHits);
		// Going down to 3 and back up to 5 is a new arrival, so it raises the second hit.
		lDraggable.SlideBy(-2f);
		EngineHost.Run(0.5f);
		lDraggable.SlideBy(2f);
		EngineHost.Run(0.5f);
		Assert.Equal(5f, lDraggable.transform.localPosition.y, 3);
		Assert.Equal(2, lHits);
	}

	[Fact]
	public void PressingTheCurrentDailyRewardCardRaisesOnCollect()
	{
		EngineHost.Reset();
		tk2dFontData lFont = MakeFont();
		tk2dSpriteCollectionData lIcons = MakeCollection("coins_small", "coins_large");
		List<DailyRewardButton> lCards = new List<DailyRewardButton>();
		List<DailyRewardButton> lCollected = new List<DailyRewardButton>();
		// One card for each state, all given the same amount and icons; only the Next card gets a
		// description.
		foreach (DailyRewardButton.State lState in new[] { DailyRewardButton.State.Previous, DailyRewardButton.State.Current, DailyRewardButton.State.Next })
		{
			GameObject lRoot = new GameObject("Card");
			lRoot.SetActive(false);
			DailyRewardButton lCard = lRoot.AddComponent<DailyRewardButton>();
			lCard.CoinsText = Text(lRoot, "Coins", lFont);
			lCard.DescriptionText = Text(lRoot, "Description", lFont);
			lCard.SmallIcon = Add<tk2dSprite>(lRoot, "SmallIcon");
			lCard.SmallIcon.collection = lIcons;
			lCard.LargeIcon = Add<tk2dSprite>(lRoot, "LargeIcon");
			lCard.LargeIcon.collection = lIcons;
			lCard.CollectButton = Add<tk2dButton>(lRoot, "Collect");
			lCard.ButtonText = Text(lCard.CollectButton.gameObject, "Label", lFont);
			lRoot.SetActive(true);
			lCard.Set(lState, "250", lState == DailyRewardButton.State.Next ? "TOMORROW" : "", "COLLECT", "coins_small", "coins_large");
			lCard.onCollect += lCollected.Add;
			lCards.Add(lCard);
		}
		EngineHost.Step();

		// The cards are pressed out of order on purpose. Only the Current card's press reaches
		// onCollect, so the cards for Previous and Next ignore their presses.
		lCards[0].CollectButton.Press();
		lCards[2].CollectButton.Press();
		lCards[1].CollectButton.Press();

		Assert.Equal(new[] { lCards[1] }, lCollected);
		// coins_large is entry 1 of the collection, and the Current card shows that large icon and
		// hides the small one.
		Assert.Equal(1, lCards[1].LargeIcon.spriteId);
		Assert.True(lCards[1].LargeIcon.gameObject.activeSelf);
		Assert.False(lCards[1].SmallIcon.gameObject.activeSelf);
		Assert.Equal("TOMORROW", lCards[2].DescriptionText.text);
		Assert.False(lCards[0].CollectButton.gameObject.activeSelf);
		// The Current card is expected to be taller than the Previous one.
		Assert.True(lCards[1].Height > lCards[0].Height);
		lCards[1].Hide();
		Assert.False(lCards[1].gameObject.activeInHierarchy);
	}

	[Fact]
	public void BoosterButtonTogglesTheBoosterInTheGameParametersAndALockedOneStaysOn()
	{
		EngineHost.Reset();
		GameParameters lParameters = new GameParameters(null);
		BoosterSelectButton lButton = MakeBoosterButton("DoubleCoins");
		BoosterSelectButton lLocked = MakeBoosterButton("Kickback");
		List<string> lChanges = new List<string>();
		lButton.StateChanged += (on, meta) => lChanges.Add(meta.Id + (on ? " on" : " off"));
		lLocked.StateChanged += (on, meta) => lChanges.Add(meta.Id + (on ? " on" : " off"));
		lButton.GameParameters = lParameters;
		lLocked.GameParameters = lParameters;
		// Parameters are set before the selection, so selecting from code puts Kickback into them.
		// As lChanges shows, a selection set from code raises no StateChanged.
		lLocked.IsSelected = true;
		lLocked.IsLocked = true;
		EngineHost.Step();

		// Trace: the first press turns DoubleCoins on and the second turns it off, each raising
		// StateChanged. The press on the locked, selected Kickback button changes nothing, so only
		// Kickback stays enabled.
		lButton.GetComponent<tk2dButton>().Press();
		Assert.True(lParameters.HasEnabledBooster("DoubleCoins"));
		lButton.GetComponent<tk2dButton>().Press();
		lLocked.GetComponent<tk2dButton>().Press();

		Assert.False(lButton.IsSelected);
		Assert.False(lParameters.HasEnabledBooster("DoubleCoins"));
		Assert.True(lLocked.IsSelected);
		Assert.Equal(new[] { "Kickback" }, lParameters.EnabledBoosters);
		Assert.Equal(new[] { "DoubleCoins on", "DoubleCoins off" }, lChanges);
	}

	/// <summary>
	/// The button sits on the booster's own object; the tests reach it with GetComponent to press
	/// it. The Selected child is the marker that IsSelected shows and hides.
	/// </summary>
	private static BoosterSelectButton MakeBoosterButton(string pId)
	{
		GameObject lRoot = new GameObject("Booster " + pId);
		lRoot.AddComponent<tk2dButton>();
		BoosterSelectButton lButton = lRoot.AddComponent<BoosterSelectButton>();
		lButton.SelectedMarker = Child(lRoot, "Selected");
		lButton.BoosterMetadata = new BoosterMetadata() { Id = pId };
		return lButton;
	}

	[Fact]
	public void IceCubeOpensAfterItsTimeScaledBySpeedMod()
	{
		EngineHost.Reset();
		IceCube lCube = new GameObject("IceCube").AddComponent<IceCube>();
		lCube.ClosedCube = Child(lCube.gameObject, "Closed");
		lCube.OpenedCube = Child(lCube.gameObject, "Opened");
		// Reset first puts the cube in its closed state before the speed changes.
		lCube.Reset();
		lCube.SpeedMod = 0.5f;

		lCube.Open(false);
		// After 0.3 s the cube is still closed but after 0.4 s it is open, so at SpeedMod 0.5 the
		// wait ends between the two.
		EngineHost.Run(0.3f);
		Assert.True(lCube.ClosedCube.activeSelf);
		EngineHost.Run(0.1f);

		Assert.False(lCube.ClosedCube.activeSelf);
		Assert.True(lCube.OpenedCube.activeSelf);
		lCube.Reset();
		Assert.True(lCube.ClosedCube.activeSelf);
		Assert.False(lCube.OpenedCube.activeSelf);
	}

	[Fact]
	public void BodySpriteIsRebuiltWithTheEquippedHatAndColours()
	{
		EngineHost.Reset();
		// A new empty folder, so the active profile starts from nothing saved and the values set
		// below are the only ones.
		EngineHost.DataFolder = Directory.CreateTempSubdirectory("menupiecestests").FullName;
		PlayerProfile lProfile = PlayerProfileRegistry.Instance.ActiveProfile;
		lProfile.EquippedHat = "tophat";
		lProfile.EquippedSkinColorIndex = 1;
		lProfile.EquippedShirtColorIndex = 2;
		lProfile.EquippedPantsColorIndex = 3;
		// tophat's preview sprite hat_top is entry 2 of the body collection that MakeBodySprite
		// builds, hence Hat.spriteId 2 below.
		HatDatabase lHats = ScriptableObject.CreateInstance<HatDatabase>();
		lHats.Hats = new[]
		{
			new HatDatabase.HatData() { Id = "haroldcap", MannequinPreviewId = "hat_cap" },
			new HatDatabase.HatData() { Id = "tophat", MannequinPreviewId = "hat_top" }
		};
		PlayerBodySprite lSprite = MakeBodySprite(lHats);
		EngineHost.Step();

		// A grey Color is set before the rebuild and white after it. The asserts expect the part
		// colours of BodySkinColorizer(1, 2, 3), the profile's indices, with Color back at white.
		lSprite.Color = new Color(0.5f, 0.5f, 0.5f, 1f);
		lSprite.Rebuild(false);
		lSprite.ForcePlay(PlayerBodySprite.BodySpriteClipId.Huge);
		lSprite.Color = Color.white;

		BodySkinColorizer lColours = new BodySkinColorizer(1, 2, 3);
		Assert.Equal(2, lSprite.Hat.spriteId);
		Assert.True(lSprite.Hat.gameObject.activeSelf);
		Assert.Equal(lColours.SkinColor, lSprite.Body.color);
		Assert.Equal(lColours.ShirtColor, lSprite.Shirt.color);
		Assert.Equal(lColours.PantsColor, lSprite.Pants.color);
		// Per this assertion, the rebuild records the equipped hat in the skin manager's settings
		// under the key huge_00 for the huge clip.
		Assert.Equal("tophat", PlayerSkinManager.Instance.GetFrameSettings("huge_00").HatId);
		Assert.True(lSprite.Body.isPlaying);
		Assert.Equal(lSprite.Body.GetClipIdByName("huge"), lSprite.Body.playingClipId);
	}

	/// <summary>
	/// A menu's shine (SimpleSun) and the settings' shine (NewSun), faded out and then in at once,
	/// are shown again.
	/// </summary>
	[Fact]
	public void SunsFadedOutThenInAtOnceAreShown()
	{
		EngineHost.Reset();
		GameObject lObject = new GameObject("Shine");
		// The shine's renderer gets a material of its own before SimpleSun is added to the same
		// object.
		lObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(string.Empty);
		SimpleSun lSimpleSun = lObject.AddComponent<SimpleSun>();
		NewSun lNewSun = new GameObject("Shine").AddComponent<NewSun>();
		EngineHost.Step();

		// Both fades have zero length and come in the same frame, so after one step the fade in
		// must be the one that holds.
		lSimpleSun.FadeOut(0f);
		lSimpleSun.FadeIn(0f);
		lNewSun.FadeOut(0f);
		lNewSun.FadeIn(0f);
		EngineHost.Step();
		Assert.True(lObject.renderer.enabled);
		Assert.True(lNewSun.renderer.enabled);
	}

	/// <summary>
	/// A sun turned to fullscreen clips its rays to the screen its camera sees, no longer to its
	/// Size.
	/// </summary>
	[Fact]
	public void ANewSunInFullscreenClipsItsRaysToTheScreen()
	{
		EngineHost.Reset();
		Camera lCamera = new GameObject("Camera").AddComponent<Camera>();
		lCamera.orthographicSize = 5f;
		lCamera.transform.position = new Vector3(0f, 0f, -10f);
		NewSun lSun = new GameObject("Shine").AddComponent<NewSun>();
		lSun.Size = new Vector2(20f, 20f);
		EngineHost.Step();
		// With Size 20 the rays reach about 10 units out, past 4.9, while the camera sees only
		// about ±5 across its height.
		Assert.Contains(lSun.GetComponent<MeshFilter>().sharedMesh.vertices, pVertex => pVertex.x > 4.9f);

		lSun.Fullscreen = true;
		EngineHost.Step();
		// Orthographic size 5 is half the visible height, so the half width is 5 times the
		// screen's width over its height. The camera sits at x 0, so the screen spans ±lHalfWidth;
		// 0.001 allows for float rounding.
		float lHalfWidth = 5f * Screen.width / Screen.height;
		Assert.All(lSun.GetComponent<MeshFilter>().sharedMesh.vertices, pVertex => Assert.InRange(pVertex.x, -lHalfWidth - 0.001f, lHalfWidth + 0.001f));
	}

	private static PlayerBodySprite MakeBodySprite(HatDatabase pHats)
	{
		// body, hat_cap and hat_top are ids 0, 1 and 2.
		tk2dSpriteCollectionData lSprites = MakeCollection("body", "hat_cap", "hat_top");
		GameObject lRoot = new GameObject("PlayerSprite");
		lRoot.SetActive(false);
		PlayerBodySprite lSprite = lRoot.AddComponent<PlayerBodySprite>();
		lSprite.Body = Add<tk2dAnimatedSprite>(lRoot, "Body");
		lSprite.Body.collection = lSprites;
		// walk is clip 0 and huge is clip 1. Each has a single frame showing sprite 0, so a clip
		// keeps playing without ever changing the sprite.
		lSprite.Body.anim = lRoot.AddComponent<tk2dSpriteAnimation>();
		lSprite.Body.anim.clips = new[]
		{
			new tk2dSpriteAnimationClip() { name = "walk", frames = new[] { new tk2dSpriteAnimationFrame() } },
			new tk2dSpriteAnimationClip() { name = "huge", frames = new[] { new tk2dSpriteAnimationFrame() } }
		};
		lSprite.Shirt = Add<tk2dSprite>(lRoot, "Shirt");
		lSprite.Pants = Add<tk2dSprite>(lRoot, "Pants");
		lSprite.Hat = Add<tk2dSprite>(lRoot, "Hat");
		lSprite.Hat.collection = lSprites;
		lSprite.HatDatabase = pHats;
		lRoot.SetActive(true);
		return lSprite;
	}

	// ----- Rules -----

	[Fact]
	public void FoldoutListRules()
	{
		EngineHost.Reset();
		DraggableContainer lDraggable;
		MyStuffFoldoutList lList = MakeShopList(out lDraggable);
		ShopItemPanel lPanel = lList.AddSubCaptionedItem("icon_hat", "Hat", "", "A hat");
		lList.AddSubCaptionedItem("icon_hat", "Cap", "", "A cap");
		lList.AddSubCaptionedItem("icon_hat", "Fez", "", "A fez");
		EngineHost.Step();

		// A second press on the header folds the open panel up again; the rows close up.
		lPanel.HeaderButton.Press();
		Assert.Equal(2f, lDraggable.MaximumOffset);
		lPanel.HeaderButton.Press();
		Assert.False(lPanel.IsOpen);
		Assert.False(lPanel.ActionButton.gameObject.activeSelf);
		Assert.Equal(0f, lDraggable.MaximumOffset);

		// A hidden panel's header cannot be pressed; shown again it can.
		lPanel.OnHide();
		lPanel.HeaderButton.Press();
		Assert.False(lPanel.IsOpen);
		lPanel.OnShow();
		lPanel.HeaderButton.Press();
		Assert.True(lPanel.IsOpen);

		// Clearing removes every panel: they go at the end of the frame and the list no longer scrolls.
		lDraggable.Offset = 1f;
		lList.Clear();
		EngineHost.Step();
		Assert.Empty(lList.Panels);
		// Unity's == treats a destroyed object as null, which is how this sees that the panel went
		// with the frame.
		Assert.True(lPanel == null);
		Assert.Equal(0f, lDraggable.Offset);

		// An information row is as high as its header and lines; an empty header is hidden.
		tk2dFontData lFont = MakeFont();
		GameObject lInfoObject = new GameObject("Info");
		InformationPanel lInfo = lInfoObject.AddComponent<InformationPanel>();
		lInfo.HeaderObject = Text(lInfoObject, "Header", lFont);
		lInfo.TextObject = Text(lInfoObject, "Text", lFont);
		lInfo.Header = "";
		lInfo.Text = "one\ntwo\nthree";
		lList.AddPanel(lInfo);
		Assert.False(lInfo.HeaderObject.gameObject.activeSelf);
		Assert.Equal(1.5f, lInfo.Height);
		// AddPanel is expected to move the panel under the list's own transform.
		Assert.Equal(lList.transform, lInfo.transform.parent);
	}

	[Fact]
	public void ScrollRules()
	{
		EngineHost.Reset();
		DraggableContainer lDraggable = new GameObject("Stats").AddComponent<DraggableContainer>();
		// The offset is added to this starting height, so the positions below are 2 plus the
		// offset.
		lDraggable.transform.localPosition = new Vector3(1f, 2f, 0f);
		int lHits = 0;
		lDraggable.HitMaximumOffset += () => lHits++;

		// The stats screen gives its limit as a negative number: the range is the same.
		lDraggable.MaximumOffset = -4f;
		// The limit counts as 4, so 9 is cut to 4, y becomes 2 + 4 = 6, and hitting the limit
		// counts once.
		lDraggable.Offset = 9f;
		Assert.Equal(4f, lDraggable.Offset);
		Assert.Equal(new Vector3(1f, 6f, 0f), lDraggable.transform.localPosition);
		Assert.Equal(1, lHits);

		// A shorter content pulls the offset back in; going back to the top raises nothing.
		lDraggable.MaximumOffset = 3f;
		Assert.Equal(3f, lDraggable.Offset);
		lDraggable.ResetOffset();
		Assert.Equal(new Vector3(1f, 2f, 0f), lDraggable.transform.localPosition);
		// Neither the pull back from 4 to 3 nor the reset raised a hit, so the count is still 1.
		Assert.Equal(1, lHits);

		// A slide moves over time, and only while the container is enabled.
		lDraggable.SlideBy(2f);
		EngineHost.Run(0.15f);
		// After 0.15 s the slide to 2 is part way. While the container is disabled it stays there,
		// and it finishes within 0.5 s once it is enabled again.
		Assert.InRange(lDraggable.Offset, 0.5f, 1.5f);
		lDraggable.enabled = false;
		EngineHost.Run(0.5f);
		Assert.InRange(lDraggable.Offset, 0.5f, 1.5f);
		lDraggable.enabled = true;
		EngineHost.Run(0.5f);
		Assert.Equal(2f, lDraggable.Offset);
	}

	[Fact]
	public void BoosterButtonAndIceCubeRules()
	{
		EngineHost.Reset();
		BoosterSelectButton lButton = MakeBoosterButton("Rocket");
		lButton.BoosterMetadata.Combination = (BoosterCombination)1;
		List<string> lEvents = new List<string>();
		// Both events go into one list, so the assert below checks their order as well as their
		// count.
		lButton.CombinationEnabled += meta => lEvents.Add("combination " + meta.Id);
		lButton.StateChanged += (on, meta) => lEvents.Add("state " + on);
		GameParameters lFirst = new GameParameters(null);
		lButton.GameParameters = lFirst;

		// The combination goes first, so the screen's cost is counted after the others are off;
		// a booster that combines with any other (None) raises no combination.
		lButton.GetComponent<tk2dButton>().Press();
		lButton.GetComponent<tk2dButton>().Press();
		Assert.Equal(new[] { "combination Rocket", "state True", "state False" }, lEvents);
		// This button has no GameParameters and raises no combination event, so the count stays at
		// the 3 from before.
		BoosterSelectButton lFree = MakeBoosterButton("Kickback");
		lFree.CombinationEnabled += meta => lEvents.Add("combination " + meta.Id);
		lFree.GetComponent<tk2dButton>().Press();
		Assert.Equal(3, lEvents.Count);

		// Selected by the screen, no event; the next game's new parameters get the selection too.
		lButton.IsSelected = true;
		GameParameters lNext = new GameParameters(null);
		// Handing new parameters to a button that is already selected copies its selection into
		// them.
		lButton.GameParameters = lNext;
		Assert.True(lNext.HasEnabledBooster("Rocket"));
		Assert.Equal(3, lEvents.Count);
		Assert.True(lButton.SelectedMarker.activeSelf);

		// A locked button that is off can still be turned on.
		lButton.IsSelected = false;
		lButton.IsLocked = true;
		lButton.GetComponent<tk2dButton>().Press();
		Assert.True(lButton.IsSelected);

		// Resetting the ice cube drops an opening still under way.
		IceCube lCube = new GameObject("IceCube").AddComponent<IceCube>();
		lCube.ClosedCube = Child(lCube.gameObject, "Closed");
		lCube.OpenedCube = Child(lCube.gameObject, "Opened");
		// Unlike the earlier test, there is no Reset before Open and SpeedMod is left unchanged;
		// the Reset after 0.3 s must still cancel the opening.
		lCube.Open(false);
		EngineHost.Run(0.3f);
		lCube.Reset();
		EngineHost.Run(1f);
		Assert.True(lCube.ClosedCube.activeSelf);
		Assert.False(lCube.OpenedCube.activeSelf);
	}

	[Fact]
	public void BodyAndMannequinRules()
	{
		EngineHost.Reset();
		EngineHost.DataFolder = Directory.CreateTempSubdirectory("menupiecestests").FullName;
		PlayerProfile lProfile = PlayerProfileRegistry.Instance.ActiveProfile;
		// nohat is not in the hat database. The colour indices are past the end of the palette
		// (7), below it (−1) and in it (0).
		lProfile.EquippedHat = "nohat";
		lProfile.EquippedSkinColorIndex = 7;
		lProfile.EquippedShirtColorIndex = -1;
		lProfile.EquippedPantsColorIndex = 0;
		HatDatabase lHats = ScriptableObject.CreateInstance<HatDatabase>();
		lHats.Hats = new[] { new HatDatabase.HatData() { Id = "haroldcap", MannequinPreviewId = "hat_cap" } };
		PlayerBodySprite lSprite = MakeBodySprite(lHats);
		// Two frames at 2 fps: frame 0 covers 0 to 0.5 s, frame 1 covers 0.5 to 1 s, and then the
		// clip loops.
		lSprite.Body.anim.clips[0].frames = new[] { new tk2dSpriteAnimationFrame() { spriteId = 0 }, new tk2dSpriteAnimationFrame() { spriteId = 1 } };
		lSprite.Body.anim.clips[0].fps = 2f;

		// Rebuilding on the coroutine waits a frame; an unknown hat shows no hat.
		lSprite.Rebuild(true);
		// Before the step the deferred rebuild has not run yet, so no nohat setting exists.
		PlayerCustomizationSettings lBefore = PlayerSkinManager.Instance.GetFrameSettings("walk_00");
		Assert.True(lBefore == null || lBefore.HatId != "nohat");
		EngineHost.Step();
		lSprite.ForcePlay(PlayerBodySprite.BodySpriteClipId.Walk);
		Assert.Equal("nohat", PlayerSkinManager.Instance.GetFrameSettings("walk_00").HatId);
		Assert.False(lSprite.Hat.gameObject.activeSelf);

		// Indices past a palette wrap around and negative ones take the first colour.
		Assert.Equal(new BodySkinColorizer(2, 0, 0).SkinColor, lSprite.Body.color);
		Assert.Equal(new BodySkinColorizer(0, 0, 0).ShirtColor, lSprite.Shirt.color);

		// Playing the clip that already plays does not restart it; ForcePlay does.
		EngineHost.Run(0.6f);
		// Trace: 0.6 s at 2 fps is frame floor(1.2) = 1, which shows sprite 1.
		Assert.Equal(1, lSprite.Body.spriteId);
		lSprite.Play(PlayerBodySprite.BodySpriteClipId.Walk);
		Assert.Equal(1, lSprite.Body.spriteId);
		lSprite.ForcePlay(PlayerBodySprite.BodySpriteClipId.Walk);
		Assert.Equal(0, lSprite.Body.spriteId);

		lSprite.transform.localScale = new Vector3(2f, 2f, 1f);
		// Mirroring flips only the sign of x and keeps its size, 2.
		lSprite.IsMirrored = true;
		Assert.Equal(-2f, lSprite.transform.localScale.x);
		lSprite.IsMirrored = false;
		Assert.Equal(2f, lSprite.transform.localScale.x);
		Assert.Equal(0.6f, lSprite.HalfHeight);

		// The older shop mannequin gets copies of its textures made in the profile's colours.
		GameObject lMannequinObject = new GameObject("Mannequin");
		lMannequinObject.SetActive(false);
		PlayerMannequin lMannequin = lMannequinObject.AddComponent<PlayerMannequin>();
		lMannequin.Body = MakeTexturedSprite(lMannequinObject, "Body", "body");
		lMannequin.Overlay = MakeTexturedSprite(lMannequinObject, "Overlay", "clothes");
		lMannequin.Hat = Add<tk2dSprite>(lMannequinObject, "Hat");
		lMannequin.Hat.collection = MakeCollection("hat_cap");
		lMannequin.HatDatabase = lHats;
		lMannequinObject.SetActive(true);
		EngineHost.Step();
		// The texture names carry the profile's indices as set, 7, −1 and 0, even where the
		// colours wrap around or fall back.
		Assert.Equal("body_skin7", lMannequin.Body.renderer.material.mainTexture.name);
		Assert.Equal("clothes_shirt-1_pants0", lMannequin.Overlay.renderer.material.mainTexture.name);
		Assert.Null(new BodySkinColorizer(0, 0, 0).ColorizeBase(null));
	}

	/// <summary>
	/// Gives the sprite's renderer a shared material holding a named texture. The mannequin's
	/// copies are then checked by name through renderer.material.
	/// </summary>
	private static tk2dSprite MakeTexturedSprite(GameObject pParent, string pName, string pTextureName)
	{
		tk2dSprite lSprite = Add<tk2dSprite>(pParent, pName);
		MeshRenderer lRenderer = lSprite.GetComponent<MeshRenderer>();
		lRenderer.sharedMaterial = new Material("");
		lRenderer.sharedMaterial.mainTexture = new Texture2D() { name = pTextureName };
		return lSprite;
	}

	// ----- Faults -----

	/// <summary>
	/// A message invoked in real time again while the first call still waits is sent once, when
	/// the second call's time is up.
	/// </summary>
	[Fact]
	public void InvokingInRealTimeAgainReplacesTheWaitingCall()
	{
		EngineHost.Reset();
		SleepModeController lController = new GameObject("SleepMode").AddComponent<SleepModeController>();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Trace: the first call would be due at 1.0 s, and the second, made at 0.5 s, is due at
		// 1.5 s. At 1.2 s the screen still never sleeps; at 1.7 s the single call has run.
		lController.InvokeRealtime("AllowSleeping", 1f);
		EngineHost.Run(0.5f);
		lController.InvokeRealtime("AllowSleeping", 1f);
		EngineHost.Run(0.7f);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		EngineHost.Run(0.5f);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	/// <summary>
	/// Tokens added to the reward token queue while the last one is still growing in all reach
	/// full size.
	/// </summary>
	[Fact]
	public void RewardTokensAddedWhileOneGrowsInAllReachFullSize()
	{
		EngineHost.Reset();
		RewardTokenQueue lQueue = new GameObject("Queue").AddComponent<RewardTokenQueue>();
		GameObject lToken = new GameObject("QueuedToken");
		EngineHost.MakeAsset(lToken);
		lQueue.TokenPrefab = lToken.transform;
		lQueue.TokenScale = Vector3.one;
		lQueue.Spacing = 0.8f;
		EngineHost.Step();

		lQueue.ShowTokens(1);
		EngineHost.Run(0.3f);
		// The second call comes 0.3 s after the first, while the first token is still growing in;
		// afterwards there are 3 tokens, not 1 + 3.
		lQueue.ShowTokens(3);
		EngineHost.Run(1f);

		Assert.Equal(3, lQueue.transform.childCount);
		foreach (Transform lChild in lQueue.transform)
		{
			// Vector3.Equals in the stub compares exactly, so each token must end at exactly
			// TokenScale, not merely close to it.
			Assert.Equal(Vector3.one, lChild.localScale);
		}
	}
}
