/*
 * Builds the statistics screen: on entry it fills a two-column text layout from the active profile
 * and its stats, refreshes the trophy case, and enables a dedicated camera and draggable container
 * that stay disabled while the screen is not shown. Leaving waits for the bistate tweens, then
 * disables them again before calling OnLeftState. Clicking a trophy opens a popup with its
 * localized name, description and icon.
 */
using UnityEngine;
using System;
using EVDAFEN;

public class StatsMenuState : MenuState
{
	public tk2dTextMesh LeftText;
	public tk2dTextMesh RightText;
	
	public Camera InternalCamera;
	
	public TrophyCase TrophyCase;
	
	public tk2dSpriteCollectionData TrophySpriteCollection;
	
	public DraggableContainer DraggableContainer;

	void Awake()
	{
		// Camera and scroller start disabled, so the screen renders and drags nothing until
		// EnterState turns them on.
		TrophyCase.TrophyClicked += OnTrophyClicked;
		
		InternalCamera.enabled = false;
		DraggableContainer.enabled = false;
	}
	
	public override void EnterState(object pExtraParameter)
	{
		UpdateStats();
		TrophyCase.Refresh();
		
		DraggableContainer.enabled = true;
		InternalCamera.enabled = true;
		
		Invoke("OnEnteredState", this.TweenInBistates());
	}
	
	public override void LeaveState()
	{
		// Disabling is deferred until the tween-out time has passed, so the content stays visible
		// while it animates away.
		Invoke("OnStatesTweenedOut", this.TweenOutBistates());
	}
	
	protected void OnStatesTweenedOut()
	{
		InternalCamera.enabled = false;
		DraggableContainer.enabled = false;
		
		OnLeftState();
	}
	
	protected void OnBackButton()
	{
		MenuStateCollection.SwitchToState("Start", null);
	}
	
	// ----- Events -----
	private void OnTrophyClicked(CollectibleDatabase.CollectibleData pTrophy)
	{
		// The name is wrapped in the localized decoration strings, and the description follows on
		// a new line.
		string desc = LanguageManager.Instance.GetText("cl_name_decoration_left")
					+ LanguageManager.Instance.GetText(pTrophy.NameStringId)
					+ LanguageManager.Instance.GetText("cl_name_decoration_right")
					+ "\n" + LanguageManager.Instance.GetText(pTrophy.DescriptionStringId);

		// The popup callback returns false for any button.
		PopupMenuParameters popup = PopupMenuParameters.MessagePopup(desc, (x => { return false; }), null);
		
		popup.IconCollection = TrophySpriteCollection;
		popup.IconName = pTrophy.RewardTokenIconId;
		popup.IconScale = 0.75f;
		
		MenuStateCollection.PopupState("Popup", popup);
	}
	
	//===========
	//           
	//  Internals
	//           
	//===========
	
	protected void UpdateStats()
	{
		LanguageManager language = LanguageManager.Instance;
		TwoColumnLayout stats = new TwoColumnLayout();
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		PlayerStats playerStats = profile.Stats;
		
		stats.AddBreak();
		stats.Add("stats_profile");
		stats.Add("stats_alltimefloor", profile.AlltimeHighestFloor);
		// The level shown is PlayerLevel + 1, so a stored level 0 appears as 1.
		stats.Add("stats_level", profile.LevelTitle + " " + language.GetText("stats_level_value",profile.PlayerLevel + 1));

		stats.AddBreak();
		stats.Add("stats_most");
		stats.Add("stats_mostpowerups_singlegame", playerStats.PowerupsPickedUpSingleGame);
		stats.Add("stats_mostcoins_singlegame", profile.AlltimeHighestCoins);
		stats.Add("stats_mostrewardtokens_singlegame", playerStats.RewardTokensPickedUpSingleGame);
		
		// These rows are added only when their value is non-zero.
		stats.AddIfNonZero("stats_mostcoins_magnet", playerStats.MostCoinsUsingMagnet);
		stats.AddIfNonZero("stats_mostcoins_wallwalk", playerStats.MostCoinsUsingWallwalk);
		stats.AddIfNonZero("stats_mostcoins_umbrella", playerStats.MostCoinsUsingUmbrella);
		
		stats.AddIfNonZero("stats_highest_nocoins", playerStats.HighestFloorWithoutCoins);
		stats.Add("stats_highest_fall", playerStats.HighestFall);
		stats.Add("stats_streak_1", playerStats.LongestJumpStreakSingle);
		stats.Add("stats_streak_2", playerStats.LongestJumpStreakDouble);
		stats.Add("stats_streak_3", playerStats.LongestJumpStreakTriple);
		stats.Add("stats_streak_4", playerStats.LongestJumpStreakQuadruple);
		
		stats.AddBreak();
		
		int speedup = 1;
		
		// Speedup records are listed from 1 upward until the first speedup with floor 0. A gap
		// ends the list even if later speedups hold records.
		for (; ; ++speedup)
		{
			int floor = playerStats.GetHighestFloorOnSpeedupRecord(speedup);
			
			if (floor == 0) break;
			
			stats.Add("stats_speedup_record_" + speedup, floor);
		}
		
		stats.AddBreak();
		
		stats.Add("stats_alltime");
		stats.Add("stats_sessions_started", playerStats.SessionsStarted);
		stats.Add("stats_sessions_quit", playerStats.SessionsQuit);
		stats.Add("stats_alltimejumps", playerStats.TimesJumped);
		stats.Add("stats_alltimeclimbed", playerStats.FloorsClimbed);
		stats.Add("stats_alltimecoins", profile.AlltimeCoinsCollected);
		stats.Add("stats_alltimespent", profile.AlltimeCoinsSpent);
		stats.Add("stats_alltimepowerups", playerStats.PowerupsPickedUp);
		stats.Add("stats_alltimerewardtokens", playerStats.RewardTokensPickedUp);
		
		stats.AddIfNonZero("stats_alltime_kickbacks", playerStats.BoosterUsesKickback);
		stats.AddIfNonZero("stats_alltime_rockets", playerStats.BoosterUsesRocket);
		stats.AddIfNonZero("stats_alltime_doublecoins", playerStats.BoosterUsesDoubleCoins);
		stats.AddIfNonZero("stats_alltime_coinucopias", playerStats.BoosterUsesCoinucopia);
		stats.AddIfNonZero("stats_alltime_powershowers", playerStats.BoosterUsesPowerShower);
		stats.AddIfNonZero("stats_alltime_quickfixes", playerStats.BoosterUsesQuickFix);
		
		// The averages are guarded against zero sessions and show 0 in that case; for example, 500
		// coins over 4 sessions gives 125.
		stats.Add("stats_avgcoins", playerStats.SessionsStarted > 0 ? (float)profile.AlltimeCoinsCollected / (float)playerStats.SessionsStarted : 0);
		stats.Add("stats_avgfloors", playerStats.SessionsStarted > 0 ? (float)playerStats.FloorsClimbed / (float)playerStats.SessionsStarted : 0);
		stats.Add("stats_stuntscompleted", profile.StuntsProgress.CompletedStuntsCount);
		
		stats.AddBreak();
		
		stats.Add("Version", BuildVersion.Version.ToString());

		LeftText.text = stats.Left;
		LeftText.Commit();

		RightText.text = stats.Right;
		RightText.Commit();
		
		Vector2 size = LeftText.GetMeshDimensionsForString(LeftText.text);
		// The scroll range comes from the left column's rendered height plus 10, made negative: a
		// column 300 units tall gives a MaximumOffset of -310.
		float overflow = size.y + 10;
		
		Debug.Log("DraggableContainer.MaximumOffset= " + -overflow);
		
		DraggableContainer.MaximumOffset = -overflow;
	}
	
	protected override void OnBack()
	{
		OnBackButton();
	}
}
