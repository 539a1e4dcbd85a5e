/*
 * Pause screen. Entering stops game time and all audio, fills the stunt list items with the active
 * stunts and shows rank progress. Because Time.timeScale is 0 while paused, every delay uses
 * InvokeRealtime. Resume and Quit both switch back to the Game state with a GameAction value, and
 * Quit also counts the session as quit and saves the profiles.
 */
using UnityEngine;
using EVDAFEN;

public class PauseMenuState : MenuState
{
	public AudioClip PauseSound;
	public AudioClip ResumeSound;
	public StuntManager StuntManager;
	public RankDatabase RankDatabase;

	protected GameParameters _gameParameters;
	
	public override void EnterState(object pExtraParameter)
	{
		Time.timeScale = 0f;
		Audio.PauseAll();

		StuntListItem[] stuntListItems = GetComponentsInChildren<StuntListItem>();
		int i = 0;
		// Until the stunt tutorial has been shown, no stunts are listed, and the loop below clears
		// every item.
		if (this.StuntManager.HasShownTutorial)
		{
			foreach (Stunt stunt in this.StuntManager.ActiveStunts)
			{
				if (i >= stuntListItems.Length)
				{
					Debug.LogWarning("More stunts than stunt items!");
					break;
				}

				stuntListItems[i].SetStunt(stunt);
				i++;
			}
		}

		// Continues from i, so every item past the filled ones gets a null stunt. For example, 2
		// stunts and 3 items clears item 2.
		for ( ; i < stuntListItems.Length; i++)
		{
			stuntListItems[i].SetStunt(null);
		}

        // about rank
        PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
        this.GetComponentInChildren<RankProgress>().SetTextFromLevel(profile.PlayerLevel, this.RankDatabase);
        this.GetComponentInChildren<RankProgress>().SetProgressFromPoints(profile.StuntPoints, profile.PlayerLevel, profile.PlayerRank, this.RankDatabase);
		

		this.InvokeRealtime("OnEnteredState", TweenInBistates());

		Audio.Play("pause", this.PauseSound);
	}

	public override void LeaveState()
	{
		// Time resumes only when the tween-out delay ends, at the same moment as OnLeftState.
		this.InvokeRealtime("UnPause", TweenOutBistates());
		this.InvokeRealtime("OnLeftState", TweenOutBistates());
	}

	private void UnPause()
	{
		Time.timeScale = 1f;
	}

	protected override void OnBack()
	{
		this.OnResume();
	}

	public void OnResume()
	{
		// Guarded so that repeated taps during a transition do not request another switch.
		if (!this.MenuStateCollection.IsSwitchingStates)
		{
			Audio.ResumeAll();
			Audio.Play("resume", this.ResumeSound);

			this.MenuStateCollection.SwitchToState("Game", GamePseudoMenuState.GameAction.Resume);
		}
	}

	public void OnQuit()
	{
		if (!this.MenuStateCollection.IsSwitchingStates)
		{
			Audio.StopAll();

			this.MenuStateCollection.SwitchToState("Game", GamePseudoMenuState.GameAction.Quit);
			
			// The counter and the save happen after the switch request.
			PlayerProfileRegistry.Instance.ActiveProfile.Stats.SessionsQuit++;
			PlayerProfileRegistry.Instance.SaveProfiles();
		}
	}
}
