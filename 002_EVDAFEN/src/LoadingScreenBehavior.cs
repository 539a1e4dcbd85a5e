/*
 * Drives the visuals of the loading screen scene. FadeIn fades the backgrounds and snaps the text
 * elements, then raises BecameVisible shortly after FadeInTime. FadeOut fades them back, raises
 * BecameHidden after the fade and destroys the object. Static flags survive each reload of the
 * scene, so only the first showing in a run uses the intro background and a tip text.
 */
using System;
using UnityEngine;

public class LoadingScreenBehavior : MonoBehaviour {

	private static bool IsFirstTime = true;
    private static bool IsFirstTimeWithText = true;

	public event Action BecameVisible;
	public event Action BecameHidden;

	
	public Camera Camera;

	public BackgroundFade BackgroundIntro;
	public BackgroundFade BackgroundGame;

	public TransformBistate TimeGlassHarold;
	public TransformBistate Logo;
	public TransformBistate Text;
    public TransformBistate LoadingText;
	public TransformBistate LoadingDots;

	public tk2dTextMesh TipText;

	public float FadeInTime;

    public float DelayedLoadingText = 1.5f;

	void Start () {
		if (IsFirstTimeWithText) {
			IsFirstTimeWithText = false;
			// Random.Range with int arguments excludes the upper bound, so tips 1 to 14 are
			// chosen.
			TipText.text = EVDAFEN.LanguageManager.Instance.GetText("ls_tip_" + UnityEngine.Random.Range(1,15)).ToUpper();

			EVDAFEN.tk2dExtensions.WordWrap(TipText, 10f);

			TipText.Commit();
		} else {
			TipText.text = string.Empty;
			TipText.Commit();
		}

		// When this is the Loading scene itself, it moves straight on to Game.
		if (Application.loadedLevelName == "Loading")
			Application.LoadLevel("Game");
	}
	
	public void FadeIn()
	{
		// The background fades end 0.05 seconds before OnFadeInComplete runs.
		BackgroundGame.FadeTime = FadeInTime - 0.05f;
		BackgroundIntro.FadeTime = FadeInTime - 0.05f;

        EVDAFEN.uFuga.Instance.Delay(FadeInTime, OnFadeInComplete);

		if (IsFirstTime)
		{
			BackgroundIntro.IsVisible = true;
			BackgroundGame.IsVisible = false;

			Text.SnapIn();
			LoadingText.SnapIn();
			LoadingDots.SnapIn();

            TimeGlassHarold.SnapOut();
		}
		else
		{
			BackgroundIntro.IsVisible = false;
			BackgroundGame.ShouldBeVisible = true;

			Text.SnapOut();
            LoadingText.SnapIn();
			LoadingDots.SnapIn();

			TimeGlassHarold.SnapIn();
		}

		IsFirstTime = false;
	}

	private void ShowTextAndHarold()
    {
		Text.TweenIn();
        LoadingText.TweenIn();
		LoadingDots.TweenIn();

		TimeGlassHarold.TweenIn();
	}

	protected void OnFadeInComplete()
	{
		// Adds a further 0.04-second wait before listeners are told.
		EVDAFEN.uFuga.Instance.Delay(0.04f, () => 
		{
			if (BecameVisible != null)
				BecameVisible();
		});
	}

	public void FadeOut()
	{
        
        this.CancelInvokeRealtime("ShowTextAndHarold");


		BackgroundGame.ShouldBeVisible = false;
		BackgroundIntro.ShouldBeVisible = false;

		EVDAFEN.uFuga.Instance.Delay(FadeInTime + 0.04f, OnFadeOutComplete);

		Text.TweenOut();
		TimeGlassHarold.TweenOut();
	}

	protected void OnFadeOutComplete()
	{
		if (BecameHidden != null)
			BecameHidden();

		MonoBehaviour.Destroy(gameObject);
	}

	void Update () {
        // Keeps the intro background scaled to the camera's view height; an orthographic size of 5
        // gives a scale of 10.
        BackgroundIntro.transform.localScale = Camera.orthographicSize * 2f * Vector3.one;
    }
}
