using UnityEngine;

/// <summary>
/// What the menu builders share while the "Game" scene is built: the data, the collection, the
/// scene's GameContext and stunt manager, and the pieces several states carry (stunt list items,
/// rank bar, talking head, coin counter, sun, notification ball).
/// </summary>
public class MenuBuild
{
	public MenuData Data;
	public MenuStateCollection Collection;
	public GameContext GameContext;
	public StuntManager StuntManager;
	public Camera InterfaceCamera;

	private Transform _notchPrefab;

	public tk2dSpriteCollectionData Art
	{
		get { return Data.Art; }
	}

	/// <summary>A menu state under the collection, with its Name.</summary>
	public T State<T>(string pName) where T : MenuState
	{
		T state = MenuParts.Add<T>(Collection.transform, pName);
		state.Name = pName;
		return state;
	}

	public tk2dButton Button(Component pState, string pName, string pMessage, string pLabelKey)
	{
		return MenuParts.Button(pState.transform, pName, pState.gameObject, pMessage, pLabelKey);
	}

	/// <summary>A camera of the state's own (scrolling lists), switched on by the state.</summary>
	public Camera InternalCamera(Transform pParent)
	{
		Camera camera = MenuParts.Add<Camera>(pParent, "InternalCamera");
		camera.enabled = false;
		return camera;
	}

	/// <summary>One row of a stunt list: name, "new" mark and icon; it tweens in and out itself.</summary>
	public StuntListItem StuntListItem(Transform pParent, string pName, Vector3 pPosition, bool pManual)
	{
		GameObject item = MenuParts.Child(pParent, pName, pPosition);
		StuntListItem listItem = item.AddComponent<StuntListItem>();
		listItem.Text = MenuParts.Text(item.transform, "Text", string.Empty);
		listItem.NewText = MenuParts.Label(item.transform, "NewText", "st_new");
		listItem.Icon = MenuParts.Sprite<tk2dSprite>(item.transform, "Icon", Art, "blank");
		listItem.NewSparkle = MenuParts.Add<ParticleSystem>(item.transform, "NewSparkle");
		MenuParts.Bistate(item, pManual);
		return listItem;
	}

	/// <summary>The rank bar: level name and number over a meter 8 units wide with notches.</summary>
	public RankProgress RankProgress(Transform pParent)
	{
		GameObject root = MenuParts.Child(pParent, "RankProgress");
		RankProgress progress = root.AddComponent<RankProgress>();
		progress.LevelNameText = MenuParts.Text(root.transform, "LevelName", string.Empty);
		progress.LevelNumberText = MenuParts.Text(root.transform, "LevelNumber", string.Empty);
		progress.Bar = MenuParts.Child(root.transform, "Bar").transform;
		progress.ProgressSprite = MenuParts.QuadSprite(progress.Bar, "Progress", Art, "blank");
		progress.ProgressSprite.transform.localPosition = new Vector3(-4f, 0f, 0f);
		progress.BarOverlayMaterial = new Material(string.Empty);
		progress.ProgressCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		progress.NotchPrefab = NotchPrefab();
		progress.LevelUpParticles = MenuParts.Add<ParticleSystem>(root.transform, "LevelUpParticles");
		progress.NotchParticles = MenuParts.Add<ParticleSystem>(root.transform, "NotchParticles");
		progress.StarParticles = MenuParts.Add<ParticleSystem>(root.transform, "StarParticles");
		return progress;
	}

	private Transform NotchPrefab()
	{
		if (_notchPrefab == null)
		{
			GameObject notch = new GameObject("Notch");
			MenuParts.SetSprite(notch.AddComponent<tk2dSprite>(), Art, "blank");
			_notchPrefab = MenuParts.Prefab(notch.transform);
		}
		return _notchPrefab;
	}

	/// <summary>The tutorial's talking head: head and speech bubble tween in, then the text appears letter by letter.</summary>
	public TutorialTalkingHead TalkingHead(Transform pParent)
	{
		GameObject root = MenuParts.Child(pParent, "TalkingHead");
		TutorialTalkingHead head = root.AddComponent<TutorialTalkingHead>();
		head.Head = MenuParts.BistateChild(root.transform, "Head", true);
		MenuParts.Sprite<tk2dSprite>(head.Head.transform, "Face", Art, "blank");
		head.SpeechBubble = MenuParts.BistateChild(root.transform, "SpeechBubble", true);
		head.Text = MenuParts.Text(head.SpeechBubble.transform, "Text", string.Empty).gameObject.AddComponent<GradualText>();
		head.Text.MaximumWidth = 30f;
		head.Text.LetterTimeInterval = 0.01f;
		// The popup moves the head above or below its icon and snaps it there, so it keeps its size.
		MenuParts.Bistate(root, true, Vector3.one);
		return head;
	}

	/// <summary>A text counting the player's coins.</summary>
	public InventoryCoinCounter CoinCounter(Transform pParent, string pName)
	{
		return MenuParts.Text(pParent, pName, string.Empty).gameObject.AddComponent<InventoryCoinCounter>();
	}

	/// <summary>The ball on the shop button counting what the player can afford or has not seen.</summary>
	public MyStuffNotificationBall NotificationBall(Transform pParent)
	{
		GameObject ball = MenuParts.Child(pParent, "NotificationBall");
		ball.AddComponent<NotificationBall>().NumberTextMesh = MenuParts.Text(ball.transform, "Number", string.Empty);
		MyStuffNotificationBall shopBall = ball.AddComponent<MyStuffNotificationBall>();
		shopBall.PowerupsData = Data.Powerups;
		shopBall.ClothesData = Data.Clothes;
		shopBall.HatDatabase = Data.Hats;
		shopBall.CollectibleDatabase = Data.Collectibles;
		return shopBall;
	}

	public SimpleSun Sun(Transform pParent, string pName)
	{
		GameObject sun = MenuParts.Child(pParent, pName);
		MenuParts.Renderer(sun);
		return sun.AddComponent<SimpleSun>();
	}

	/// <summary>The customised player figure the shop and the results show.</summary>
	public PlayerBodySprite BodySprite(Transform pParent, string pName)
	{
		GameObject root = MenuParts.Child(pParent, pName);
		PlayerBodySprite body = root.AddComponent<PlayerBodySprite>();
		body.Body = MenuParts.Sprite<tk2dAnimatedSprite>(root.transform, "Body", Art, "blank");
		tk2dSpriteAnimation animation = root.AddComponent<tk2dSpriteAnimation>();
		animation.clips = new tk2dSpriteAnimationClip[]
		{
			new tk2dSpriteAnimationClip { name = "walk", frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() } },
			new tk2dSpriteAnimationClip { name = "huge", frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() } },
		};
		body.Body.anim = animation;
		body.Shirt = MenuParts.Sprite<tk2dSprite>(root.transform, "Shirt", Art, "blank");
		body.Pants = MenuParts.Sprite<tk2dSprite>(root.transform, "Pants", Art, "blank");
		body.Hat = MenuParts.Sprite<tk2dSprite>(root.transform, "Hat", Art, "blank");
		body.HatDatabase = Data.Hats;
		return body;
	}
}
