/*
 * Runs the title screen: on entry it either hands off straight to the daily reward state or
 * prepares the next arcade game, refreshes the coin and stunt texts, and waits for the loading
 * screen to hide before playing music and tweening in. An extra-options foldout is opened and
 * closed by tweening the camera, logo and play prompt together, and _extraFoldoutIsOpen carries
 * that state across visits so re-entry restores it. Starting a game chooses between the tutorial
 * and booster selection from profile flags. A debug IMGUI panel can reset progress or fake a
 * game-over with random results.
 */
using UnityEngine;
using System;
using EVDAFEN;

public class StartMenuState : MenuState
{
	public TransformBistate ExtraOptionsButton;
	public TransformBistate ExtraOptionsFoldout;
	
	public TransformBistate CoinCounter;
	
	public GameContext GameContext;
	
	public TransformBistate FacebookButton;
	public TransformBistate FacebookContainer;
	
	public TransformBistate Logo;
	public TransformBistate ClickToPlay;
	
	public TrackingCamera GameCamera;
	/// <summary>
	/// Local y the game camera rests at; opening the foldout lowers the camera relative to this
	/// value and closing returns it here.
	/// </summary>
	public float GameCameraOffset;
	
	public tk2dTextMesh TextCoins;
	public tk2dTextMesh TextStunts;
	public MyStuffNotificationBall MyStuffNotificationBall;
	
	public AudioClip StartGameSound;
	public AudioClip NormalButtonSound;
	public AudioClip BackgroundMusic;
	
	public StuntManager StuntManager;
	
	protected bool _extraFoldoutIsOpen;
	protected bool _debugMenuIsOpen;
	
	protected void Start()
	{
		base.Start();
		
		GameCamera.transform.localPosition = new Vector3(GameCamera.transform.localPosition.x,
		                                                 GameCameraOffset,
		                                                 GameCamera.transform.localPosition.z);
			
		// Listens for pause changes so that resuming the app can show the daily reward.
		uFuga.Instance.onApplicationPause += OnPause;
	}
	
	private void OnPause(bool pOnPause)
	{
		// Acts only on resume while this is the active state. The switch is deferred a frame so it
		// runs outside the pause callback.
		if (!pOnPause && MenuStateCollection.ActiveState==this)
		{
			uFuga.Instance.DelayToNextFrame(() => {
				if (PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable)
				{
					MenuStateCollection.SwitchToState("DailyReward", null);
				}
			});
		}
	}
	
	public void UpdateTexts()
	{
		if (TextCoins!=null)
		{
			TextCoins.text = TextUtility.FormatInteger(PlayerProfileRegistry.Instance.ActiveProfile.CoinBalance);
			TextCoins.Commit();
		}
		
		// The stunt text is always cleared; only the coin text is optional and is skipped when
		// unassigned.
		TextStunts.text = string.Empty;
		TextStunts.Commit();

		MyStuffNotificationBall.Refresh();
	}
	
	public override void EnterState(object pExtraParameter)
	{
		_debugMenuIsOpen = false;
		Time.timeScale = 1;

		// With a reward waiting, entry is completed at once, without tweens or activating the
		// object, and control then passes to DailyReward.
		if (PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable)
		{
			OnEnteredState();
			MenuStateCollection.SwitchToState("DailyReward", null);
		}
		else
		{
			gameObject.SetActive(true);
			
			ExtraOptionsFoldout.gameObject.SetActive(false);
			
			// A fresh arcade layout is set on each visit, but the game is only prepared again when
			// these parameters would force a restart.
			GameContext.NextGameParameters = new GameParameters(new ArcadeModeTowerLayout());
	
			if (GameContext.GetWouldCauseGameRestart(GameContext.NextGameParameters))
			{
				GameContext.PrepareGame(GameContext.NextGameParameters);
			}
	
			UpdateTexts();
			
			// While the loading screen is visible, appearing waits for its BecameInvisible event;
			// the handler unsubscribes itself so it fires once per entry.
			if (LoadingScreen.Instance.IsVisible)
			{
				LoadingScreen.Instance.BecameInvisible += OnLoadingScreenBecameHidden;
			}
			else
			{
				FinishAppearing();
			}
			
		}
	}
	
	protected void OnLoadingScreenBecameHidden()
	{
		LoadingScreen.Instance.BecameInvisible -= OnLoadingScreenBecameHidden;
		FinishAppearing();
	}
	
	protected void FinishAppearing()
	{
		Audio.PlayMusic(BackgroundMusic);
		
		Invoke("OnEnteredState", this.TweenInBistates());
		
		// First-time players see neither the extra-options button nor the coin counter. Others see
		// the foldout restored as it was when the screen was last left; when it is closed, the
		// social container is reset to its local origin.
		if (PlayerProfileRegistry.Instance.ActiveProfile.IsFirstTimePlaying)
		{
			ExtraOptionsButton.SnapOut();
			CoinCounter.SnapOut();
		}
		else
		{
			CoinCounter.TweenIn();
			
			if (_extraFoldoutIsOpen)
			{
				OpenExtraFoldout();
			}
			else
			{
				CloseExtraFoldout(true);
				FacebookContainer.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	protected void OnEnteredState()
	{
		base.OnEnteredState();
	}

	public override void LeaveState()
	{
		_debugMenuIsOpen = false;
		
		// OnLeftState waits for the longest of the tweens. The social container is only tweened
		// out when the foldout had brought it in.
		float tweenTime = this.TweenOutBistates();
		
		if (_extraFoldoutIsOpen)
		{
			tweenTime = Mathf.Max(tweenTime, FacebookContainer.TweenOut());
		}
		
		tweenTime = Mathf.Max(tweenTime, CoinCounter.TweenOut());

		
		
		Invoke("OnLeftState", tweenTime);
	}

    // ----- Events --------
	void OnEnable()
	{
		ExtraOptionsButton.GetComponent<tk2dButton>().ButtonUpEvent +=
			OnExtraOptionsButton;
	}

	void OnDisable()
	{
		// The null checks cover the case where the referenced objects are already gone, for
		// example during teardown, whereas OnEnable assumes they exist.
		if (ExtraOptionsButton != null)
		{
			tk2dButton btn = ExtraOptionsButton.GetComponent<tk2dButton>();
			
			if (btn!=null)
			{
				btn.ButtonUpEvent -=
				OnExtraOptionsButton;
			}
		}
	}

    // ----- Button responses -----
	private float OpenExtraFoldout()
	{
		ExtraOptionsButton.TweenOut();
		ExtraOptionsFoldout.gameObject.SetActive(true);
		ExtraOptionsFoldout.TweenIn();

		// Foldout travel sets the other offsets. With an in y of -50 and an out y of -150,
		// distance is 100, the logo rises 10, the play prompt rises 20, and the camera drops 80
		// below GameCameraOffset. cameraDrop keeps its sign, so a foldout whose in state lies
		// below its out state raises the camera instead.
		float distance = Mathf.Abs(ExtraOptionsFoldout.InState.Position.y
			- ExtraOptionsFoldout.OutState.Position.y);
		
		Vector3 upshift = new Vector3(0f, distance * 0.1f, 0f);
		Vector3 shift = new Vector3(0f, distance * 0.2f, 0f);
		
		float cameraDrop = (ExtraOptionsFoldout.InState.Position.y - ExtraOptionsFoldout.OutState.Position.y) * 0.8f;
		Vector3 currentCamLocalPos = GameCamera.transform.localPosition;
		
		
		float slideTime = ExtraOptionsFoldout.InState.TransitionTime;

		Go.to(GameCamera.transform, slideTime,
			new TweenConfig().localPosition(new Vector3(
				currentCamLocalPos.x,
				GameCameraOffset - cameraDrop,
				currentCamLocalPos.z
				), false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);
		
		Go.to(Logo.transform, slideTime,
			new TweenConfig().localPosition(Logo.InState.Position + upshift, false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);
		
		Go.to(ClickToPlay.transform, slideTime,
			new TweenConfig().localPosition(ClickToPlay.InState.Position + shift, false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);

		FacebookContainer.TweenIn();
		
		_extraFoldoutIsOpen = true;
		
		// Returns the slide duration so callers can wait for it to finish.
		return ExtraOptionsFoldout.InState.TransitionTime;
	}

	private float CloseExtraFoldout(bool pShowFoldoutButton)
	{
		if (pShowFoldoutButton)
		{
			ExtraOptionsButton.TweenIn();
		}
		
		// Camera, logo and prompt return to their resting positions over the same time and easing
		// used for opening.
		ExtraOptionsFoldout.TweenOut();
		
		Vector3 currentCamLocalPos = GameCamera.transform.localPosition;
		float slideTime = ExtraOptionsFoldout.InState.TransitionTime;
		
		Go.to(GameCamera.transform, slideTime,
			new TweenConfig().localPosition(new Vector3(
				currentCamLocalPos.x,
				GameCameraOffset,
				currentCamLocalPos.z
				), false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);
		
		Go.to(Logo.transform, slideTime,
			new TweenConfig().localPosition(Logo.InState.Position, false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);
		Go.to(ClickToPlay.transform, slideTime,
			new TweenConfig().localPosition(ClickToPlay.InState.Position, false)
			.setEaseType(TweenCompat.ConvertEaseType(ExtraOptionsFoldout.InState.TransitionEaseType))
		);
		
		FacebookContainer.TweenOut();
		
		_extraFoldoutIsOpen = false;
		
		return ExtraOptionsFoldout.InState.TransitionTime;
	}
	
	private void OnStartGameButton()
	{
		if (MenuStateCollection.IsSwitchingStates) return;  // safety
		
		// With the foldout open, it is closed first and this method is invoked again after the
		// slide. By then the flag is false, so the second call starts the game; the logo and
		// prompt tween out meanwhile.
		if (_extraFoldoutIsOpen)
		{
			Invoke("OnStartGameButton", CloseExtraFoldout(false));
			
			Logo.TweenOut();
			ClickToPlay.TweenOut();
		}
		else
		{
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			
			// The tutorial runs for first-time players, or after a control switch when the
			// tutorial for the current input mode was not seen within 7 days. Clearing
			// SwitchedControls means another switch is needed to trigger it again; the profile is
			// not saved here.
			if (profile.IsFirstTimePlaying
				|| (profile.SwitchedControls && !HasSeenTutorial(7)))
			{
				profile.SwitchedControls = false;
				
				MenuStateCollection.SwitchToState("Tutorial", null);
				Audio.Play("startgame", StartGameSound);
			}
			else
			{
				MenuStateCollection.SwitchToState("BoosterSelect", null);
				Audio.Play("startgame", NormalButtonSound);
			}

			if (!_extraFoldoutIsOpen)
			{
				FacebookButton.TweenOut();
			}
		}
	}
	
	/// <summary>
	/// Compares whole days since the date stored for the active input mode. Seen 3 days ago gives 3
	/// &lt; 7, so true; seen 10 days ago gives false.
	/// </summary>
	private bool HasSeenTutorial(int days)
	{
		if (PlayerProfileRegistry.Instance.ActiveProfile.UseTouchControl)
		{
			return (DateTime.Today - PlayerProfileRegistry.Instance.ActiveProfile.TouchTutorialSeen).Days < days;
		}
		else
		{
			return (DateTime.Today - PlayerProfileRegistry.Instance.ActiveProfile.TiltTutorialSeen).Days < days;
		}
	}
	
	private void OnTutorialButton()
	{
		CloseExtraFoldout(false);
		
		MenuStateCollection.SwitchToState("Tutorial", null);
		Audio.Play("startgame", StartGameSound);
	}
	
	private void OnExtraOptionsButton(tk2dButton source)
	{
		OpenExtraFoldout();
	}

	private void OnMyStuffButton()
	{
		MenuStateCollection.SwitchToState("MyStuff", 0);
	}
		
	protected void OnStuntsButton()
	{
		MenuStateCollection.SwitchToState("ActiveStunts", null);
	}
	
	protected void OnStatsButton()
	{
		MenuStateCollection.SwitchToState("Stats", null);
	}
			
	protected void OnSettingsButton()
	{
		MenuStateCollection.SwitchToState("Settings", null);
	}
	
	protected void OnFacebookButton()
	{
		if (!FacebookManager.Instance.IsAuthorized)
		{
			// Success and failure both call the same handler, which removes both subscriptions and
			// checks IsAuthorized to tell them apart. Players who are already authorized get no
			// action.
			FacebookManager.Instance.OnAuthorized += OnFacebookAuthorized;
			FacebookManager.Instance.OnAuthorizeFailed += OnFacebookAuthorized;
			FacebookManager.Instance.Authorize();
		}
	}
	
	protected void OnFacebookAuthorized()
	{
		FacebookManager.Instance.OnAuthorized -= OnFacebookAuthorized;
		FacebookManager.Instance.OnAuthorizeFailed -= OnFacebookAuthorized;
		
		if (FacebookManager.Instance.IsAuthorized)
		{
			FacebookButton.TweenOut();
		}
	}
	
	protected void OnCoinCounterClicked()
	{
		MenuStateCollection.SwitchToState("MyStuff", MyStuffMenuState.CoinTabPageIndex);
	}
	
	protected void OnResetButtonClicked()
	{
		if (!_debugMenuIsOpen)
		{
			OnStartGameButton();
		}
		
	}

	void OnGUI()
	{
		// Draws nothing unless the debug flag is set; EnterState and LeaveState clear that flag.
		if (!_debugMenuIsOpen) return;
		
		GUILayoutOption[] options = new GUILayoutOption[]
		{
			GUILayout.Height(64),
			GUILayout.Width(128)
		};
		
		GUILayout.BeginVertical();
		
		GUILayout.Label("MAC Address: " + DeviceIdentity.MACAddress);
		GUILayout.Label("IMEI: " + DeviceIdentity.IMEI);
		GUILayout.Label("Android ID: " + DeviceIdentity.AndroidId);
		
		if (GUILayout.Button("Reset and Quit", options))
		{
			// Button 1 confirms: progress is reset and saved, stunts are reloaded, and OnBack,
			// which quits the application on this screen, runs half a second later. The callback
			// returns false in both cases.
			MenuStateCollection.PopupState("Popup", PopupMenuParameters.YesNoPopup(
				"This'll reset your local progress as if you just installed the game. The game will quit and have to be restarted. Grundletastic! Sure you want to do that?",
				pButton =>
				{
					if (pButton==1)
					{
						PlayerProfileRegistry.Instance.ActiveProfile.Reset();
						PlayerProfileRegistry.Instance.ActiveProfile.StuntPoints = 0;
						PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel = 0;
						PlayerProfileRegistry.Instance.SaveProfiles();
						StuntManager.Reload();
						UpdateTexts();
						Invoke("OnBack", 0.5f);
					}
	
					return false;
				}));
		}
		
		if (GUILayout.Button("Show daily reward", options))
		{
			MenuStateCollection.SwitchToState("DailyReward", null);
		}
		
		if (GUILayout.Button("Goto Gameover", options))
		{
			FakeGameover(0);
		}
		
		if (GUILayout.Button("Complete 3 stunts", options))
		{
			FakeGameover(3);
		}
		
		GUILayout.EndVertical();
	}
	
	protected void FakeGameover(int stuntsToComplete)
	{
		PostGameParameters pgp = new PostGameParameters
		{
			coinsCollected = 20 + UnityEngine.Random.Range(0, 45),
			floor = 50 + UnityEngine.Random.Range(0, 150)
		};
		
		// Simulate finished stunts
		int stuntsCompleted = stuntsToComplete;
		
		foreach (Stunt stunt in StuntManager.ActiveStunts)
		{
			// The post-decrement marks the first stuntsToComplete active stunts. With 3, the
			// counter is tested as 3, 2 and 1, then 0 stops the loop; with 0, nothing is marked.
			if (stuntsCompleted-- <= 0) break;
			
			stunt.IsCompleted = true;
		}
		
		// Picks the follow-up screen: reward token cash-in first, then stunt cash-in when stunts
		// were requested, otherwise the plain post-game screen.
		if (pgp.rewardTokensCollected > 0)
		{
			MenuStateCollection.SwitchToState("RewardTokenCashin", pgp);
		}
		else if (stuntsToComplete > 0)
		{
			MenuStateCollection.SwitchToState("StuntCashin", pgp);
		}
		else
		{
			MenuStateCollection.SwitchToState("Postgame", pgp);
		}
	}
	
	protected override void OnBack ()
	{
		Application.Quit();
	}
}
