/*
 * Runs the in-game tutorial as a sequence of pages before play starts. On entry it settles touch
 * versus tilt control and records which tutorial was seen. It also freezes the player, moves the
 * tracking camera and shows page 0. The next and skip buttons advance pages through GoToPage.
 * GoToPage leaves the current page, enters the new one and swaps in the play button on the last
 * page. Going past the last page switches to the Game state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TutorialMenuState : MenuState
{
    public GameContext GameContext;

    public TutorialTalkingHead TalkingHead;
    public TiltingDevice TiltingDevice;

    public TransformBistate NextButton;
    public TransformBistate PlayButton;
    public TransformBistate SkipButton;

    public TutorialPage[] Pages;

    public TransformBistate OnScreenControls;

    /// <summary>
    /// -1 means no page is active, so GoToPage and LeaveState skip OnLeft.
    /// </summary>
    protected int _currentPage = -1;

    public override void EnterState(object pExtraParameter)
    {
        EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;

        if (profile.IsFirstTimePlaying == true)
        {
            // The control scheme is picked from the screen's physical size only on the first game.
            // Example: a 1920 px long side at 400 dpi is 4.8 in, so tilt; 2048 px at 264 dpi is
            // about 7.8 in, so touch. With unknown dpi (0), the profile keeps its setting.
            float physicalInch = 0.0f;
            if (Screen.dpi > 0.0f)
            {
                float longSidePixels = Mathf.Max(Screen.width, Screen.height);
                physicalInch = longSidePixels / Screen.dpi;
                
                if (physicalInch >= 5.0f)
                {
                    profile.UseTouchControl = true;
                }
                else
                {
                    profile.UseTouchControl = false;
                }
            }

            GameContext.Player.Controller.UseTouchInput = profile.UseTouchControl;
        }

        TiltingDevice.UseTouchControl = profile.UseTouchControl;
        if (TiltingDevice.UseTouchControl == true)
        {
            // Stores today's date for the scheme whose tutorial is being shown.
            profile.TouchTutorialSeen = System.DateTime.Today;
        }
        else
        {
            profile.TiltTutorialSeen = System.DateTime.Today;
        }

        GameContext.Player.Controller.IsControlFrozen = true;

        if (GameContext.Player.Controller.UseTouchInput == true)
        {
            OnScreenControls.TweenIn();
        }

        GoToPage(0);
        Invoke("OnEnteredState", TweenInBistates());

        PlayButton.SnapOut();
        NextButton.TweenIn();
        // Starts the pulse loop, which alternates with PulseNextButtonDown until the last page is
        // reached or the state is left.
        Invoke("PulseNextButton", 2.0f);
        if (profile.IsFirstTimePlaying == false)
        {
            SkipButton.TweenIn();
        }
        else
        {
            SkipButton.SnapOut();
        }

        Vector3 trackingPos = GameContext.TrackingCamera.transform.localPosition;
        // Moves the camera to height 13.5 over 0.7 s, keeping its x and z.
        Go.to(GameContext.TrackingCamera.transform, 0.7f, new TweenConfig() { easeType = EaseType.QuadIn }.localPosition(new Vector3(trackingPos.x, 13.5f, trackingPos.z)));
    }

    private void PulseNextButton()
    {
        if (IsActiveState == false || _currentPage == Pages.Length - 1)
        {
            return;
        }

        Go.to(NextButton.transform, 0.2f, new TweenConfig().scale(1.15f));
        Invoke("PulseNextButtonDown", 0.2f);
    }

    private void PulseNextButtonDown()
    {
        if (IsActiveState == false || _currentPage == Pages.Length - 1)
        {
            return;
        }

        Go.to(NextButton.transform, 0.2f, new TweenConfig().scale(1.0f));
        Invoke("PulseNextButton", 2.0f);
    }

    public override void LeaveState()
    {
        if (_currentPage >= 0)
        {
            Pages[_currentPage].OnLeft();
            // Reset so that the next EnterState's GoToPage(0) does not call OnLeft on a stale
            // page.
            _currentPage = -1;
        }

        TalkingHead.Hide();

        Invoke("OnLeftState", TweenOutBistates());
        PlayButton.TweenOut();
        OnScreenControls.TweenOut();
    }

    protected IEnumerable<Floor> GetLowestFloors()
    {
        // Returns up to seven floors: the first eight in generator order, minus the very first.
        int floorIndex = 0;
        List<Floor> floorsToHide = new List<Floor>();
        foreach (Floor floor in GameContext.LevelGenerator.Floors)
        {
            if (floorIndex != 0)
            {
                floorsToHide.Add(floor);
            }

            ++floorIndex;

            if (floorIndex >= 8)
            {
                break;
            }
        }

        return floorsToHide;
    }

    public void HideFloors()
    {
        foreach (Floor floor in GetLowestFloors())
        {
            floor.TweenHeightOffset(20.0f, 0.0f, 0.8f);
        }
    }

    public void ShowFloors()
    {
        float delay = 0.0f;
        foreach (Floor floor in GetLowestFloors())
        {
            floor.TweenHeightOffset(0.0f, delay, 0.4f);
            // Each floor's second argument is 0.15 larger than the last, so the floors return one
            // after another.
            delay += 0.15f;
        }
    }

    protected void OnNextButton()
    {
        GoToPage(_currentPage + 1);
    }

    protected void OnSkipButton()
    {
        // Going to the last page first runs its OnEntered and the button swap before the switch to
        // Game.
        GoToPage(Pages.Length - 1);
        GoToPage(Pages.Length);
    }

    protected override void OnBack()
    {
        OnSkipButton();
    }

    protected void GoToPage(int pPageIndex)
    {
        if (pPageIndex >= Pages.Length)
        {
            MenuStateCollection.SwitchToState("Game", null);
        }
        else
        {
            if (_currentPage >= 0)
            {
                Pages[_currentPage].OnLeft();
            }

            _currentPage = pPageIndex;
            Pages[_currentPage].Menu = this;
            Pages[_currentPage].OnEntered();

            if (_currentPage == Pages.Length - 1)
            {
                NextButton.TweenOut();
                SkipButton.TweenOut();
                PlayButton.TweenIn();
            }
        }
    }
}
