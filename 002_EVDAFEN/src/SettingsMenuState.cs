/*
 * Drives the settings screen: on entry it realigns and tweens in its buttons, refreshes the sound,
 * music and input-method toggles from current state, and calls OnEnteredState by name once the
 * bistate tweens finish. Button handlers flip audio mute flags, store the touch or tilt choice and
 * the desired language in the active player profile and save it, open leaderboards or a
 * live-configured link, or switch to other menu states. Restoring purchases shows a loading
 * overlay that stays up until the purchase manager raises PurchasesRestored, which this object
 * listens to from Awake until OnDestroy.
 */
using UnityEngine;
using EVDAFEN;

public class SettingsMenuState : MenuState
{
	public tk2dButton SoundToggleButton;
	public tk2dButton MusicToggleButton;
	public StateSelectButton TouchButton;
	public StateSelectButton TiltButton;
	
	public TransformBistate MoreGamesButton;
	
	public GameContext GameContext;
	
	public LoadingOverlayBehaviour LoadingOverlay;
	
	public AudioClip MusicClip;
	
	public TransformBistate LeaderboardButton;
	public TransformBistate RestoreButton;
	
	public TransformBistate CreditsButton;
	
	public TransformBistate LanguageSelectPanel;

	/// <summary>
	/// The handler is subscribed for the object's whole lifetime, not just while the state is
	/// active, so a restore that finishes after leaving this screen still hides the overlay.
	/// OnDestroy removes it so the singleton does not keep calling a destroyed object.
	/// </summary>
	void Awake()
	{
		PurchaseManager.Instance.PurchasesRestored += OnRestoreCompleted;
	}

	void OnDestroy()
	{
		PurchaseManager.Instance.PurchasesRestored -= OnRestoreCompleted;
	}

	public override void EnterState(object pExtraParameter)
	{
		// Snap restore and leaderboard buttons back to out position to keep the other
		// buttons aligned even if they've been clicked

		LeaderboardButton.InState.Scale = Vector3.zero;
		LeaderboardButton.ApplyChanges();

		RestoreButton.InState.Scale = Vector3.zero;
		RestoreButton.ApplyChanges();

		// Credits and more-games get the same position for both in and out states, with y taken
		// from the leaderboard button, so they sit on one row; SnapOut then places them out before
		// any tween.
		CreditsButton.InState.Position = CreditsButton.OutState.Position = new Vector3(CreditsButton.InState.Position.x, LeaderboardButton.InState.Position.y, CreditsButton.InState.Position.z);
		CreditsButton.ApplyChanges();
		CreditsButton.SnapOut();
		
		MoreGamesButton.InState.Position = MoreGamesButton.OutState.Position = new Vector3(MoreGamesButton.InState.Position.x, LeaderboardButton.InState.Position.y, MoreGamesButton.InState.Position.z);
		MoreGamesButton.ApplyChanges();
		MoreGamesButton.SnapOut();
		
		// More-games only appears when the live settings allow it; otherwise it stays snapped out.
		if (LiveSettingsManager.Instance.ShowMoreGamesButton)
		{
			MoreGamesButton.TweenIn();
		}

		UpdateSoundButton();
		UpdateMusicButton();
		UpdateInputMethodButtons();
		
		// TweenInBistates returns the tween duration in seconds, so OnEnteredState runs by name
		// once the buttons finish moving in.
		Invoke("OnEnteredState", this.TweenInBistates());
	}
	
	public override void LeaveState()
	{
		MoreGamesButton.TweenOut();
		LanguageSelectPanel.TweenOut();
		
		Invoke("OnLeftState", this.TweenOutBistates());
	}
	
	protected void OnBackButton()
	{
		MenuStateCollection.SwitchToState("Start", null);
	}
	
	protected void OnSoundButton()
	{
		Audio.IsSoundEffectsMuted = !Audio.IsSoundEffectsMuted;
		UpdateSoundButton();
	}
	
	protected void OnMusicButton()
	{
		Audio.IsMusicMuted = !Audio.IsMusicMuted;
		UpdateMusicButton();
		
		// This only applies when unmuting. If no audio unit named _music_ exists, music is started
		// from MusicClip; an existing unit is left as it is rather than restarted.
		if (!Audio.IsMusicMuted)
		{
			AudioUnit audioUnit = Audio.GetAudioUnit("_music_");
			
			if (audioUnit == null)
			{
				Audio.PlayMusic(MusicClip);
			}
		}
	}
	
	protected void OnLeaderboardButton()
	{
		LeaderboardManager.Instance.OpenLeaderboardDialog();
	}
	
	protected void OnTutorialButton()
	{
		MenuStateCollection.SwitchToState("Tutorial", null);
	}
	
	protected void OnCreditsButton()
	{
		MenuStateCollection.SwitchToState("Credits", null);
	}
	
	protected void OnMoreGamesButton()
	{
		string url = LiveSettingsManager.Instance.MoreGamesURL;
		if (!string.IsNullOrEmpty(url)) {
			WebUtility.OpenURL(url, true);
		}
	}
	
	protected void OnRestoreButton()
	{
		// The overlay stays visible until OnRestoreCompleted runs, whatever its success flag.
		LoadingOverlay.Show("ms_contacting_appstore");
		PurchaseManager.Instance.RestorePurchases();
	}
	
	protected void OnRestoreCompleted(bool pSuccess)
	{
		LoadingOverlay.Hide();
	}


    public void OnClickTouch()
    {
        SetUseTouch(true);
    }

    public void OnClickTilt()
    {
        SetUseTouch(false);
    }

    protected void SetUseTouch(bool pUseTouch)
    {
        PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl = pUseTouch;
        // SwitchedControls is read by the start screen, which may then route to the tutorial
        // before the next game. The profile is saved before the GameContext check, so the choice
        // persists even when that link is missing.
        PlayerProfileRegistry.Instance.ActiveProfile.SwitchedControls = true;
        PlayerProfileRegistry.Instance.SaveProfiles();

        UpdateInputMethodButtons();

        if (this.GameContext == null)
        {
            Debug.LogError("Missing link GameContext on SettingsMenuState");
            return;
        }

        this.GameContext.Player.Controller.UseTouchInput =
            PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl;
    }

    protected void UpdateInputMethodButtons()
    {
        bool useTouch = PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl;
        
		TouchButton.SetState(useTouch);
		TiltButton.SetState(!useTouch);
	}
	
	protected void UpdateSoundButton()
	{
		tk2dSprite sprite = SoundToggleButton.GetComponent<tk2dSprite>();
		// Sprite names end in off when muted and on otherwise, for example muted sound shows
		// os_mutesound_off.
		sprite.spriteId = sprite.GetSpriteIdByName("os_mutesound_" + (Audio.IsSoundEffectsMuted ? "off" : "on"));
	}
	
	protected void UpdateMusicButton()
	{
		tk2dSprite sprite = MusicToggleButton.GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName("os_mutemusic_" + (Audio.IsMusicMuted ? "off" : "on"));
	}
	
	private void SwitchLanguageAndRestart(string pId)
	{
		// The language is only stored in the profile. The popup asks for a restart since nothing
		// here reloads text, and its button callback does nothing.
		PlayerProfileRegistry.Instance.ActiveProfile.DesiredLanguage = pId;
		PlayerProfileRegistry.Instance.SaveProfiles();
		
		PopupManager.Instance.ShowMessageWithButton(
			"Language changed",
			"Language has been changed. Please restart game.", 
			"OK",
			button => {}
		);
	}
	
	private void OnLanguageButton_EN()
	{
		SwitchLanguageAndRestart("en");
	}
	
	private void OnLanguageButton_DE()
	{
		SwitchLanguageAndRestart("de");
	}
	
	private void OnLanguageButton_ES()
	{
		SwitchLanguageAndRestart("es");
	}
	
	private void OnLanguageButton_IT()
	{
		SwitchLanguageAndRestart("it");
	}
	
	private void OnLanguageButton_FR()
	{
		SwitchLanguageAndRestart("fr");
	}
	
	protected override void OnBack()
	{
		OnBackButton();
	}
}
