/*
 * Runs the post-game results screen: it shows floor, collected coins and balance, picks a header
 * line, plays a timed celebration of confetti, applause and text punches, counts the balance up,
 * and routes the player to booster selection, the start menu or My Stuff. EnterState stores the
 * PostGameParameters passed in; any other argument keeps the previous ones and snaps every tween
 * in without the celebration. CurrentTier, derived from those parameters and the active profile,
 * drives confetti on entry and its cleanup in LeaveState. The pointing-hand loop runs only when
 * the shop hint header set _showHand.
 */
using UnityEngine;
using System.Collections;

public class PostgameMenuState : MenuState
{
  public tk2dButton ButtonAchievements;
  public tk2dButton ButtonLeaderboard;
  
  public tk2dButton ButtonPlayAgain;
  public tk2dButton ButtonMystuff;
  public tk2dButton ButtonQuit;
  
  public tk2dTextMesh TextFloor;
  public tk2dTextMesh TextCoins;
  public tk2dTextMesh TextTotalCoins;
  
  public tk2dTextMesh TextHeader;
  public TransformBistate HandAnimation;
  public MyStuffNotificationBall MyStuffNotificationBall;
  
  public PostgameCoinsAnimation CoinsAnimation;
  public PlayerBodySprite PlayerSprite;
  
  public TransformBistate FacebookButton;
  public TransformBistate TwitterButton;
  
  public AudioClip PlayAgainSound;
  public AudioClip ButtonSound;
  public AudioClip MenuMusic;
  
  /// <summary>
  /// Checked in array order by CurrentTier; index 0 is also the tier used for any new floor or coin
  /// record, so the array needs at least one entry.
  /// </summary>
  public CelebrationTier[] EffectTiers;
  
  public int PostgameHintCount = 5;
  /// <summary>
  /// Player level at or above which Play Again and Quit go through the offer wall and interstitial
  /// ad calls; below it they switch state directly.
  /// </summary>
  public int InterstitialsMinimumLevel = 2;
  
  /// <summary>
  /// Run results from the last EnterState that received them; kept across entries that pass
  /// anything else, so the texts then show the previous run.
  /// </summary>
  private PostGameParameters _postScoreParams;
  public PostGameParameters PostScoreParams
  {
    get { return _postScoreParams; }
  }
  
  private EVDAFEN.PlayerProfile _myProfile;
  
  /// <summary>
  /// Flips after every hand tween so PlayHand alternates in and out; _showHand is set only by the
  /// shop hint header and cleared by HideHand.
  /// </summary>
  private bool _tweenHandInNext;
  private bool _showHand;
    
  void Start()
  {
    base.Start();
    
    // Subscribed once in Start, so pause events arrive for the life of this object; OnPause itself
    // filters by the active state.
    EVDAFEN.uFuga.Instance.onApplicationPause += OnPause;
    
    // Without a native composer the share button is moved to x = 0 in both its in and out states
    // and the tweet button gets zero in-scale, so it never appears.
    if(!EVDAFEN.TwitterManager.Instance.IsNativeComposerSupported)
    {
      FacebookButton.InState.Position.x = 0.0f;
      FacebookButton.OutState.Position.x = 0.0f;
      FacebookButton.ApplyChanges();
      
      TwitterButton.InState.Scale = Vector3.zero;
      TwitterButton.ApplyChanges();
    }
  }

  void OnPause(bool pOnPause)
  {
    // Only a resume (false) matters: if the results screen is active, the daily reward check is
    // deferred by DelayToNextFrame and switches to the daily reward state when one is available.
    if(pOnPause == false)
    {
      if(MenuStateCollection.ActiveState == this)
      {
        EVDAFEN.uFuga.Instance.DelayToNextFrame(() =>
        {
          if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable)
          {
            MenuStateCollection.SwitchToState("DailyReward");
          }
        });
      }
    }
  }
  
  /// <summary>
  /// A new floor or coin record (profile best equal to this run's value) always gives tier 0;
  /// otherwise the first tier in array order whose MinimumFloorsReached is at or below the floor
  /// wins, so listing tiers from highest minimum to lowest gives the best match. Example: tiers at
  /// 100, 50, 0 and floor 72 give the 50 tier. Null when no parameters are stored or no tier
  /// matches.
  /// </summary>
  protected CelebrationTier CurrentTier
  {
    get
    {
      if(_postScoreParams != null)
      {
        // is new record
        if(_myProfile.AlltimeHighestFloor == _postScoreParams.floor || _myProfile.AlltimeHighestCoins == _postScoreParams.coinsCollected)
        {
          return EffectTiers[0];
        }
        
        // is new floor milestone
        foreach(var tier in EffectTiers)
        {
          if(_postScoreParams.floor >= tier.MinimumFloorsReached)
          {
            return tier;
          }
        }
      }
      
      return null;
    }
  }

  [System.Serializable]
  public class CelebrationTier
  {
    public int MinimumFloorsReached;
    public AudioClip ApplauseSound;
    public ParticleSystem[] ConfettiParticles;
  }
  
  /// <summary>
  /// Anything other than PostGameParameters, including null, takes the instant path; texts, music,
  /// notification ball, hand and player sprite are set up the same way in both paths before the
  /// branch.
  /// </summary>
  public override void EnterState(object pExtraParameter = null)
  {
    _myProfile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
    
    var instantEnter = false;
    
    if(pExtraParameter is PostGameParameters)
    {
      _postScoreParams = (PostGameParameters) pExtraParameter;
    }
    else
    {
      instantEnter = true;
    }

    SetupTexts();
    
    // Switch to Menu Music
    EVDAFEN.Audio.CrossFadeMusic(1.0f, MenuMusic);
    
    // Setup Notification Ball
    MyStuffNotificationBall.Hide();

    // Setup Stunt HomingHand
    HandAnimation.gameObject.SetActive(false);

    // Rebuild and set player sprite to him blinking
    PlayerSprite.Rebuild(false);
    PlayerSprite.ForcePlay(PlayerBodySprite.BodySpriteClipId.Huge);
    
    if(instantEnter)
    {
      InstantEnterState();
    }
    else
    {
      StartCoroutine(EnterStateCoroutine());
    }
  }
  
  /// <summary>
  /// Tweens every TransformBistate under this object in with zero delay and calls OnEnteredState
  /// after the longest one; tweens of 0.3 s and 0.5 s schedule it at 0.5 s. The notification ball
  /// refreshes at once, as there is no coin count-up to wait for.
  /// </summary>
  protected void InstantEnterState()
  {
    float totalTime = 0.0f;
      
    foreach(var bistate in GetComponentsInChildren<TransformBistate>())
    {
      totalTime = Mathf.Max(totalTime, bistate.TweenInWithDelay(0.0f));
    }
    
    Invoke("OnEnteredState", totalTime);
    
    MyStuffNotificationBall.Refresh();
  }
  
  /// <summary>
  /// Timeline after the bistate tweens start: 0.4 s, confetti and applause; 0.1 s, floor text
  /// punch; 1.1 s, confetti again; 0.1 s, coin text punch; 1.0 s, coin count-up, then the review
  /// prompt check and the hand loop.
  /// </summary>
  protected IEnumerator EnterStateCoroutine()
  {
    Invoke("OnEnteredState", TweenInBistates());

    // The counter starts at the balance before this run: a balance of 1200 after collecting 150
    // starts it at 1050, and AnimateTo later counts it up to 1200.
    CoinsAnimation.ResetTo(_myProfile.CoinBalance - _postScoreParams.coinsCollected, _postScoreParams.coinsCollected);
    
    yield return new WaitForSeconds(0.4f);
    
    SpawnConfetti();

    if(CurrentTier != null && CurrentTier.ApplauseSound != null)
    {
      EVDAFEN.Audio.Play(CurrentTier.ApplauseSound);
    }

    yield return new WaitForSeconds(0.1f);

    EVDAFEN.TweenCompat.PunchScale(TextFloor.transform, new Vector3(0.5f, 0.5f, 1.0f), 1.0f);
    
    yield return new WaitForSeconds(1.1f);
    SpawnConfetti();
    yield return new WaitForSeconds(0.1f);
    
    EVDAFEN.TweenCompat.PunchScale(TextCoins.transform, new Vector3(0.5f, 0.5f, 1.0f), 1.0f);
    
    yield return new WaitForSeconds(1.0f);

    // The handler unsubscribes itself, so the notification refresh runs once per completed
    // count-up.
    CoinsAnimation.Completed += CoinsAnimationCompleted;
    CoinsAnimation.AnimateTo(_myProfile.CoinBalance);

    // A run counts as good on a new floor record, a new coin record, or 150 floors or more; the
    // review prompt also needs player level 2, a threshold separate from
    // InterstitialsMinimumLevel.
    var playerDidWell = _myProfile.AlltimeHighestFloor == _postScoreParams.floor || 
    	_myProfile.AlltimeHighestCoins == _postScoreParams.coinsCollected || 
    	_postScoreParams.floor >= 150;
    	
    var profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
    
    if(playerDidWell && profile.PlayerLevel >= 2)
    {
      EVDAFEN.ReviewManager.Instance.AskForReview(
    	0, 48,
    	EVDAFEN.LanguageManager.Instance.GetText("gn_plzrate_title"),
    	EVDAFEN.LanguageManager.Instance.GetText("gn_plzrate_body"));
    }
    
    // _showHand was set during SetupTexts when the shop hint won, so the hand starts only after
    // the full celebration; the instant path never starts it.
    if(_showHand)
    ShowHand();
  }
  
  protected void CoinsAnimationCompleted()
  {
    CoinsAnimation.Completed -= CoinsAnimationCompleted;
    MyStuffNotificationBall.Refresh();
  }

  /// <summary>
  /// Each of the three value texts is skipped when unassigned, while TextHeader is used
  /// unconditionally. Header priority: shop hint or record line, then an input tip, then a random
  /// game-over line.
  /// </summary>
  protected void SetupTexts()
  {
    var lm = EVDAFEN.LanguageManager.Instance;
  
    if(TextFloor != null)
    {
      TextFloor.text = lm.GetText("pg_floors", _postScoreParams.floor).ToUpper();
      TextFloor.Commit();
    }

    if(TextCoins != null)
    {
      TextCoins.text = EVDAFEN.TextUtility.FormatInteger(_postScoreParams.coinsCollected);
      TextCoins.Commit();
    }
    
    if(TextTotalCoins != null)
    {
      TextTotalCoins.text = EVDAFEN.TextUtility.FormatInteger(_myProfile.CoinBalance);
      TextTotalCoins.Commit();
    }
    
    // Set header text
    if(EvaluateAndSetHeader())
    {
      // A primary header counts as not showing the tip, so the tip may be offered again on the
      // next run.
      _myProfile.ShowedInputTipLastTime = false;
      // TextHeader set
    }
    else if(EvaluateAndSetHeaderAboutTouchOrTilt())
    {
      // TextHeader set
    }
    else
    {
      // Random.Range with int bounds excludes the maximum, so keys pg_gameover_1 to pg_gameover_12
      // are drawn.
      TextHeader.text = lm.GetText("pg_gameover_" + UnityEngine.Random.Range(1, 13)).ToUpper();
    }

    // Wrapping runs after every branch, including headers the evaluators already wrapped and
    // committed.
    EVDAFEN.tk2dExtensions.WordWrap(TextHeader, 12);
	  TextHeader.Commit();
  }

  /// <summary>
  /// Never shows the tip twice in a row: if it showed last time, the flag is cleared and false
  /// returned. Chance is 0.3 minus 0.04 per past showing, clamped to 0..0.3: 0 showings give 30%, 5
  /// give 10%, 8 or more give 0.
  /// </summary>
  protected bool EvaluateAndSetHeaderAboutTouchOrTilt()
  {
    if(_myProfile.ShowedInputTipLastTime)
    {
      _myProfile.ShowedInputTipLastTime = false;
      return false;
    }
    
    var chance = Mathf.Clamp(0.3f - (_myProfile.ShowedInputTipTimes * 0.04f), 0.0f, 0.30f);
    
    if(UnityEngine.Random.value < chance)
    {
      _myProfile.ShowedInputTipLastTime = true;
      _myProfile.ShowedInputTipTimes += 1;
      
      // The tip names the scheme the player is not using: touch users see the tilt line and the
      // others see the touch line.
      if(_myProfile.UseTouchControl)
      {
        TextHeader.text = EVDAFEN.LanguageManager.Instance.GetText("pg_gameover_tilt").ToUpper();
      }
      else
      {
        TextHeader.text = EVDAFEN.LanguageManager.Instance.GetText("pg_gameover_touch").ToUpper();
      }
      
      return true;
    }
    _myProfile.ShowedInputTipLastTime = false;
    return false;
  }

  /// <summary>
  /// Each confetti system's own bistate, if it has one, is snapped in before playing so it is in
  /// place when emission starts. Relies on CurrentTier, and so on _postScoreParams set by
  /// EnterState.
  /// </summary>
  protected void SpawnConfetti()
  {
    foreach(var particleSystem in CurrentTier.ConfettiParticles)
    {
      var bistate = particleSystem.GetComponent<TransformBistate>();
      
      if(bistate != null)
      {
        bistate.SnapIn();
      }
      
      particleSystem.Play();
    }
  }

  /// <summary>
  /// Shop hint first: a balance of 250 or more with no powerup upgraded yet, which also sets
  /// _showHand. Then a floor record, then a coin record; a run that sets both records shows only
  /// the floor line. Returns false when none apply.
  /// </summary>
  protected bool EvaluateAndSetHeader()
  {
    var lm = EVDAFEN.LanguageManager.Instance;
  
    // check player has enough money and not upgraded a thing yet, player needs to know about the shop
    if((_myProfile.CoinBalance >= 250) && HasNotUpgradedAnyPowerups())
    {
      TextHeader.text = lm.GetText("pg_visitshop");
      EVDAFEN.tk2dExtensions.WordWrap(TextHeader, 7);
      TextHeader.Commit();
      
      _showHand = true;
      
      return true;
    }
    // player reached new floor record
    else if(_myProfile.AlltimeHighestFloor == _postScoreParams.floor)
    {
      TextHeader.text = lm.GetText("pg_newhighestfloor").ToUpper();
      TextHeader.Commit();
      return true;
    }
    // player reached most coins record
    else if(_myProfile.AlltimeHighestCoins == _postScoreParams.coinsCollected)
    {
      TextHeader.text = lm.GetText("pg_newmostcoins").ToUpper();
      TextHeader.Commit();
      return true;
    }
    else
    {
      return false;
    }
  }
  
  protected bool HasNotUpgradedAnyPowerups()
  {
    return EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.HasUpgradedAnyPowerup() == false;
  }
  
  protected void ShowHand()
  {
    HandAnimation.gameObject.SetActive(true);
    PlayHand();
  }
  
  /// <summary>
  /// Self-rescheduling loop: each call tweens the hand in or out, flips the direction and invokes
  /// itself again after that tween's duration. It ends through HideHand when the hand is missing or
  /// _showHand is false.
  /// </summary>
  private void PlayHand()
  {
    if(HandAnimation == null || _showHand == false)
    {
      HideHand();
      return;
    }
  
    var animationTime = 0.0f;

    if(_tweenHandInNext)
    {
      animationTime = HandAnimation.TweenIn();
    }
    else
    {
      animationTime = HandAnimation.TweenOut();
    }
    
    _tweenHandInNext = !_tweenHandInNext;
    
    Invoke("PlayHand", animationTime);
  }

  /// <summary>
  /// Cancelling the pending PlayHand stops the loop at once; clearing _showHand makes any call that
  /// still runs end it as well.
  /// </summary>
  private void HideHand()
  {
    _showHand = false;
    CancelInvoke("PlayHand");
    
    if(HandAnimation != null)
    {
      HandAnimation.SnapOut();
      HandAnimation.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Stops and clears the current tier's confetti, stops the coin counter and the hand, then calls
  /// OnLeftState 0.06 s after the longest out tween.
  /// </summary>
  public override void LeaveState()
  {
    // Stop all confetti
    foreach(var particleSystem in CurrentTier.ConfettiParticles)
    {
      particleSystem.Stop();
      particleSystem.Clear();
    }

    CoinsAnimation.Stop();
    
    HideHand();

    var outTime = TweenOutBistates();

    Invoke("OnLeftState", outTime + 0.06f);
  }
  
  /// <summary>
  /// Handlers added here are removed in OnDisable in matching pairs, so re-enabling does not stack
  /// subscriptions.
  /// </summary>
  void OnEnable()
  {
    ButtonLeaderboard.ButtonUpEvent += HandleButtonLeaderboardButtonUpEvent;
    ButtonAchievements.ButtonUpEvent += HandleButtonAchievementsButtonUpEvent;
    
    ButtonMystuff.ButtonUpEvent += HandleButtonMystuffButtonUpEvent;
    ButtonPlayAgain.ButtonUpEvent += HandleButtonPlayAgainButtonUpEvent;
    ButtonQuit.ButtonUpEvent += HandleButtonQuitButtonUpEvent;
  }
  
  void OnDisable()
  {
    ButtonLeaderboard.ButtonUpEvent -= HandleButtonLeaderboardButtonUpEvent;
    ButtonAchievements.ButtonUpEvent -= HandleButtonAchievementsButtonUpEvent;
    
    ButtonMystuff.ButtonUpEvent -= HandleButtonMystuffButtonUpEvent;
    ButtonPlayAgain.ButtonUpEvent -= HandleButtonPlayAgainButtonUpEvent;
    ButtonQuit.ButtonUpEvent -= HandleButtonQuitButtonUpEvent;
    
    // Disabling also ends the hand loop.
    HideHand();
  }
  
  void HandleButtonLeaderboardButtonUpEvent(tk2dButton source)
  {
  }
  
  void HandleButtonAchievementsButtonUpEvent(tk2dButton source)
  {
  }
  
  /// <summary>
  /// Ignored while a state switch is in progress, so repeated taps cannot queue switches. From
  /// InterstitialsMinimumLevel on, a featured offer may show when free offers are enabled on the
  /// live version, and the switch to booster selection plus the sound run in the callback given to
  /// the ad manager rather than immediately.
  /// </summary>
  void HandleButtonPlayAgainButtonUpEvent(tk2dButton source)
  {
    if(MenuStateCollection.IsSwitchingStates == true)
    {
      return;
    }
    
    if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel >= InterstitialsMinimumLevel)
    {
      var liveSettings = EVDAFEN.LiveSettingsManager.Instance;
      
      if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && liveSettings.IsLiveVersion)
    		EVDAFEN.OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(liveSettings.FeaturedOffers_PlayAgain.First, liveSettings.FeaturedOffers_PlayAgain.Interval, "PostGame_PlayAgain");
      
      EVDAFEN.AdManager.Instance.ShowAdEveryXTimes(
    		liveSettings.Interstitials_PlayAgain.First, liveSettings.Interstitials_PlayAgain.Interval, "PostGame_PlayAgain",
    		EVDAFEN.AdManager.AdType.Interstitial, 
    		() => 
    		{
    				MenuStateCollection.SwitchToState("BoosterSelect");
    			  EVDAFEN.Audio.Play("playagain", ButtonSound);
    	});
    }
    else
    {
		  MenuStateCollection.SwitchToState("BoosterSelect");
	    EVDAFEN.Audio.Play("playagain", ButtonSound);
    }
  }
  
  /// <summary>
  /// Same gating as Play Again, using the menu offer and interstitial settings and switching to the
  /// start state.
  /// </summary>
  void HandleButtonQuitButtonUpEvent(tk2dButton source)
  {
    if(MenuStateCollection.IsSwitchingStates == true)
    {
      return;
    }
    
    if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.PlayerLevel >= InterstitialsMinimumLevel)
    {
      var liveSettings = EVDAFEN.LiveSettingsManager.Instance;
    
      if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && liveSettings.IsLiveVersion)
    		EVDAFEN.OfferWallManager.Instance.ShowFeaturedOfferEveryXTimes(liveSettings.FeaturedOffers_Menu.First, liveSettings.FeaturedOffers_Menu.Interval, "PostGame_Quit");
    		
      EVDAFEN.AdManager.Instance.ShowAdEveryXTimes(
    		liveSettings.Interstitials_Menu.First, liveSettings.Interstitials_Menu.Interval, "PostGame_Quit",
      	EVDAFEN.AdManager.AdType.Interstitial, 
    		() =>
    		{
				  MenuStateCollection.SwitchToState("Start");
    	});
	  }
	  else
	  {
			MenuStateCollection.SwitchToState("Start");
    }
  }
  
  void HandleButtonMystuffButtonUpEvent(tk2dButton source)
  {
    if(MenuStateCollection.IsSwitchingStates == true)
    {
      return;
    }
    
    // Opens My Stuff at page 0; OnCoinButtonClicked opens it at the coin tab instead.
    MenuStateCollection.SwitchToState("MyStuff", 0);
  }
  
  void OnCoinButtonClicked()
  {
    MenuStateCollection.SwitchToState("MyStuff", MyStuffMenuState.CoinTabPageIndex);
  }
  
  /// <summary>
  /// The share title includes the floor from the stored run parameters.
  /// </summary>
  void OnFacebookButton()
  {
    EVDAFEN.LanguageManager lm = EVDAFEN.LanguageManager.Instance;
  
    EVDAFEN.FacebookManager.Instance.ShowPostDialog(
      lm.GetText("fb_share_title", _postScoreParams.floor),
      lm.GetText("fb_share_caption"),
      lm.GetText("fb_share_msg"),
      "http://www.climbgame.example",
      "http://www.climbgame.example/game2/icon_512.png");
  }
  
  void OnTwitterButton()
  {
    EVDAFEN.LanguageManager lm = EVDAFEN.LanguageManager.Instance;
  
    // Falls back to a login prompt when the native composer can't be used.
    if(EVDAFEN.TwitterManager.Instance.CanUseNativeComposer)
    {
      EVDAFEN.TwitterManager.Instance.Tweet(
        lm.GetText("tw_post_text", _postScoreParams.floor));
    }
    else
    {
      EVDAFEN.PopupManager.Instance.ShowMessageWithButton(
        lm.GetText("tw_plzlogin_title"),
        lm.GetText("tw_plzlogin_msg"),
        lm.GetText("gn_ok"));
    }
  }
  
  /// <summary>
  /// Back behaves like Quit, including the switch guard and ad gating; the handler does not read
  /// its source argument.
  /// </summary>
  protected override void OnBack()
  {
    HandleButtonQuitButtonUpEvent(null);
  }
}

/// <summary>
/// Run results handed between menu states as the extra parameter; the reward token state updates
/// rewardTokensOpened, rewardTokensCollected and completedStunts before passing the same object on.
/// </summary>
public class PostGameParameters
{
  public bool completedStunts = false;
  public int numberOfCombos = 0;
  public int score = 0;
  public int floor = 0;
  public int coinsCollected = 0;
  public int rewardTokensCollected = 0;
  public int rewardTokensOpened = 0;
  public int levelupCoinsRewarded = 0;
  public bool rankedUp = false;
  public bool showStuntTutorial = false;
  public string NextState = string.Empty;
}
