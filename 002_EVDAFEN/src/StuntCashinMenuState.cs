/*
 * Shows the stunts completed in the last game one by one, after applying their rewards to the
 * active profile up front. EnterState credits each stunt's points at once, levels up as often as
 * the points allow, and records points, level and rank after each stunt. Invoke calls then chain
 * together: each stunt slides in, the rank bar animates to its recorded snapshot, the stunt holds
 * and slides out. When the list runs out, or on back, OnContinue refills stunts, saves profiles
 * and moves on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StuntCashinMenuState : MenuState
{
    public StuntManager StuntManager;
    public RankDatabase RankDatabase;

    public RankProgress RankProgress;
    public StuntListItem StuntListItem;

    public SimpleSun Shine;

    public AudioClip SlideInSoundEffect;

    protected PostGameParameters _postgameParameter;

    public override void EnterState(object pExtraParameter)
    {
        if (pExtraParameter is PostGameParameters)
        {
            _postgameParameter = (PostGameParameters)pExtraParameter;
        }
        else
        {
            throw new ArgumentException("pExtraParameter must be of type PostGameParameters");
        }
        // Two timers run independently: one finishes the enter transition, and the other starts
        // the slideshow after the stunt item's tween-in delay.
        Invoke("OnEnteredState", TweenInBistates());

        Invoke("ShowNextCompletedStunt", StuntListItem.Tween.InState.TransitionDelay);

        _stunts = new List<Stunt>();

        EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;

        // Index 0 of each snapshot list holds the values before any stunt, so entry i + 1 is the
        // state after stunt i.
        _visibleStuntPoints = new List<int>(){ profile.StuntPoints };
        _visiblePlayerLevel = new List<int>(){ profile.PlayerLevel };
        _visiblePlayerRank = new List<int>(){ profile.PlayerRank };

        _currentStuntIndex = 0;
        _totalCoinsRewarded = 0;

        RankProgress.SetProgressFromPoints(profile.StuntPoints, profile.PlayerLevel, profile.PlayerRank, RankDatabase);
        RankProgress.SetTextFromLevel(profile.PlayerLevel, RankDatabase);

        StuntManager.ClearNewStatus();

        foreach (Stunt stunt in StuntManager.CompletedStunts)
        {
            _stunts.Add(stunt);

            profile.StuntsProgress.CompleteStunt(stunt.Id);
            profile.StuntPoints += stunt.PointValue;

            // One stunt can be worth several levels, so this repeats until CheckLevelup finds too
            // few points.
            while (CheckLevelup()) { }

            _visibleStuntPoints.Add(profile.StuntPoints);
            _visiblePlayerLevel.Add(profile.PlayerLevel);
            _visiblePlayerRank.Add(profile.PlayerRank);
        }

        if (Shine != null)
        {
            Shine.FadeOut(0.0f);
            Shine.FadeIn(0.5f, 0.5f);
        }
    }

    private void Update ()
    {
    }

    private List<Stunt> _stunts;
    private List<int> _visibleStuntPoints;
    private List<int> _visiblePlayerLevel;
    private List<int> _visiblePlayerRank;
    private int _currentStuntIndex;

    private int _totalCoinsRewarded;
    
    protected void ShowNextCompletedStunt()
    {
        if (_currentStuntIndex >= _stunts.Count)
        {
            OnContinue();
        }
        else
        {
            Stunt stunt = _stunts[_currentStuntIndex];
            // Advanced before AnimateProgress runs, so that method reads the snapshot taken after
            // this stunt. With two stunts, showing the first sets the index to 1 and animates to
            // snapshot 1.
            ++_currentStuntIndex;

            StuntListItem.SetStunt(stunt);
            EVDAFEN.Audio.Play(SlideInSoundEffect);
            float timeToTweenInStunt = StuntListItem.TweenIn();
            Invoke("AnimateProgress", timeToTweenInStunt);
            // The stunt stays fully shown for 2.5 s after its tween-in before sliding out.
            Invoke("TweenOutStunt", timeToTweenInStunt + 2.5f + 0.0f);
        }
    }

    protected void TweenOutStunt()
    {
        Invoke("ShowNextCompletedStunt", StuntListItem.TweenOut());
    }

    protected void AnimateProgress()
    {
        RankProgress.AnimateTo(_visibleStuntPoints[_currentStuntIndex], _visiblePlayerLevel[_currentStuntIndex], _visiblePlayerRank[_currentStuntIndex], 1.0f, RankDatabase);
    }

    protected bool CheckLevelup()
    {
        EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
        // Points are compared with the threshold for the current level and are not spent when
        // levelling up.
        int pointsNeeded = RankDatabase.GetXpToLevelUpFromLevel(profile.PlayerLevel);

        if (profile.StuntPoints >= pointsNeeded)
        {
            int coinReward = RankDatabase.GetCoinReward(profile.PlayerLevel);
            ++profile.PlayerLevel;
            // The offer-wall action is posted only on reaching level 1.
            if (profile.PlayerLevel == 1)
            {
                EVDAFEN.OfferWallManager.Instance.PostAction(185);
            }
            profile.GiveCoins(coinReward);
            _totalCoinsRewarded += coinReward;

            // D2 pads the level to two digits, so 3 becomes "03".
            EVDAFEN.IcyTowerMetrics.LogEvent("Level_Up", new Dictionary<string, string>(){ { "Level", profile.PlayerLevel.ToString("D2") } });

            return true;
        }

        return false;
    }

    public override void LeaveState()
    {
        // Leaving before the last stunt has been shown stops the slideshow, so it does not continue
        // later from another screen.
        CancelInvoke();

        if (Shine != null)
        {
            Shine.FadeOut(0.3f);
        }

        Invoke("OnLeftState", TweenOutBistates());
    }

    protected void OnContinue()
    {
        // Guards against a second continue, such as pressing back while a state switch is already
        // under way.
        if (MenuStateCollection.IsSwitchingStates == true)
        {
            return;
        }

        StuntManager.RemoveCompletedStunts();
        StuntManager.FillUpStunts();

        // Saves the profile changes made in EnterState, after the stunt list has been refilled.
        EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();

        if (_postgameParameter.showStuntTutorial == true)
        {
            ShowTutorialStep();
        }
        else
        {
            DoContinue();
        }
    }

    private void ShowTutorialStep()
    {
        Func<int, bool> okPopupCallback = delegate(int button)
        {
            DoContinue();

            return false;
        };

        EVDAFEN.PopupMenuParameters popupParameters = EVDAFEN.PopupMenuParameters.MessagePopup(EVDAFEN.LanguageManager.Instance.GetText("ps_tutorial_2"), okPopupCallback, EVDAFEN.LanguageManager.Instance.GetText("ps_tutorial_2_ok"));
        MenuStateCollection.PopupState("Popup", popupParameters);
    }

    private void DoContinue()
    {
        if (_totalCoinsRewarded > 0)
        {
            // The coins were already given in CheckLevelup; the total is only passed on to the
            // level-up state.
            PostGameParameters levelupParameters = _postgameParameter;
            levelupParameters.levelupCoinsRewarded = _totalCoinsRewarded;
            MenuStateCollection.SwitchToState("PostgameLevelup", levelupParameters);
        }
        else
        {
            MenuStateCollection.SwitchToState("PostgameActiveStunts", _postgameParameter);
        }
    }

    protected override void OnBack()
    {
        OnContinue();
    }
}
