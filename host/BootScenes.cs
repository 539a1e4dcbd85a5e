using UnityEngine;

/// <summary>
/// The two small scenes of the start: "StartScreen", whose StartScreen shows the loading screen and
/// then loads "Game", and "LoadingScreen", whose root "LoadingScreenContent" fades in and out.
/// </summary>
public static class BootScenes
{
	public static void BuildStartScreen()
	{
		new GameObject("StartScreen").AddComponent<StartScreen>();
	}

	public static void BuildLoadingScreen()
	{
		GameObject root = new GameObject("LoadingScreenContent");
		LoadingScreenBehavior loadingScreen = root.AddComponent<LoadingScreenBehavior>();
		loadingScreen.FadeInTime = 0.5f;

		GameObject cameraObject = AddChild(root, "Camera");
		loadingScreen.Camera = cameraObject.AddComponent<Camera>();
		loadingScreen.Camera.orthographic = true;
		loadingScreen.Camera.orthographicSize = 4f;

		loadingScreen.BackgroundIntro = AddChild(root, "BackgroundIntro").AddComponent<BackgroundFade>();
		loadingScreen.BackgroundGame = AddChild(root, "BackgroundGame").AddComponent<BackgroundFade>();
		loadingScreen.TimeGlassHarold = AddBistate(root, "TimeGlassHarold");
		loadingScreen.Logo = AddBistate(root, "Logo");
		loadingScreen.Text = AddBistate(root, "Text");
		loadingScreen.LoadingText = AddBistate(root, "LoadingText");
		loadingScreen.LoadingDots = AddBistate(root, "LoadingDots");

		// The tip sits in the text that tweens in and out.
		loadingScreen.TipText = AddChild(loadingScreen.Text.gameObject, "TipText").AddComponent<tk2dTextMesh>();
		loadingScreen.TipText.font = MakeBlankFont();
	}

	/// <summary>
	/// A font whose characters take no room, so texts are never wrapped.
	/// </summary>
	public static tk2dFontData MakeBlankFont()
	{
		GameObject font = new GameObject("Blank Font");
		tk2dFontData data = font.AddComponent<tk2dFontData>();
		EngineHost.MakeAsset(font);
		return data;
	}

	private static GameObject AddChild(GameObject pParent, string pName)
	{
		GameObject child = new GameObject(pName);
		child.transform.parent = pParent.transform;
		return child;
	}

	/// <summary>
	/// A piece that snaps between its place (in) and below the screen (out).
	/// </summary>
	private static TransformBistate AddBistate(GameObject pParent, string pName)
	{
		TransformBistate bistate = AddChild(pParent, pName).AddComponent<TransformBistate>();
		bistate.InState = new TransformBistate.State();
		bistate.OutState = new TransformBistate.State { Position = new Vector3(0f, -10f, 0f) };
		return bistate;
	}
}
