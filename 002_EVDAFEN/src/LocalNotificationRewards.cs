/*
 * Grants coins for returning after set absences and schedules local reminders while the game is
 * paused. Awake sorts the tiers by hours. Start and each resume cancel pending notifications, and
 * each pause schedules one per tier, with a reward message when the player is still eligible.
 * CashinRewards, used only when daily rewards are off, pays the largest coin reward among eligible
 * tiers whose hours have passed. It counts the cash-in toward MaxLifetimeRewards and shows a
 * popup.
 */
using System;
using UnityEngine;

public class LocalNotificationRewards : MonoBehaviour {

	[Serializable]
	public class NotificationTier
	{
		public int Hours;
		public int CoinReward;
		public string MessageStringId;
		public string NoRewardMessageStringId;
		public bool FirstTimeOnly;
		public bool MentionDailyReward;
		public bool AlignToMidday;
 	}

    public StartMenuState StartMenu;
    public NotificationTier[] NotificationTiers;
	public int MaxLifetimeRewards;
	public bool UseDailyRewards;
	public DailyRewardMenuState DailyRewardMenuState;
	
	public BoosterDatabaseManifest BoosterDatabase;

	public void CashinRewards()
	{
		if (!UseDailyRewards)
		{
			var timeSinceLastVisit = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.TimeSinceLastSession;

			Debug.Log("It's been " + timeSinceLastVisit + " since our last session");

			int coins = 0;

			// Takes the maximum, not the sum. With tiers of 24 h for 50 coins and 72 h for 200
			// coins, an absence of 80 hours pays 200 and one of 30 hours pays 50.
			foreach (var tier in NotificationTiers)
			{
				if (CheckEligibility(tier) && timeSinceLastVisit >= TimeSpan.FromHours(tier.Hours))
				{
					coins = Mathf.Max(coins, tier.CoinReward);
				}
			}

			if (coins > 0)
			{
				EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(coins);
				// A cash-in counts once, however many tiers qualified.
				EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.LocalNotificationRewardsCashed++;
				EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
			
				StartMenu.UpdateTexts();
				
				EVDAFEN.LanguageManager languageManager = EVDAFEN.LanguageManager.Instance;
				EVDAFEN.PopupManager.Instance.ShowMessageWithButton( languageManager.GetText("ln_reward_title"), languageManager.GetText("ln_reward_msg",coins), languageManager.GetText("ln_reward_button"), null);
			}               
        }
    }

	protected void Awake()
	{
    // Sort the array
    var list = new System.Collections.Generic.List<NotificationTier>(this.NotificationTiers);
    // Sorted ascending by Hours; List.Sort is not stable, so tiers with equal hours may end up in
    // either order.
    list.Sort( (a, b) =>
    {
      return a.Hours.CompareTo(b.Hours);
    });
    this.NotificationTiers = list.ToArray();
	}


	protected void Start()
	{
    EVDAFEN.LocalNotificationManager.Instance.CancelAll();
	}

	/// <summary>
	/// Resuming cancels the reminders so they do not fire during play; pausing schedules them again
	/// from the current time.
	/// </summary>
	protected void OnApplicationPause(bool pPause)
	{
		if (!pPause)
		{
			EVDAFEN.LocalNotificationManager.Instance.CancelAll();
		}
		else
		{
			SetupNotifications();
		}
	}

	/// <summary>
	/// Moves the time to 13:37 on the same date, which can be earlier than the raw time. A 24-hour
	/// tier scheduled at 22:00 fires at 13:37 the next day.
	/// </summary>
	protected System.DateTime GetMiddayTime(System.DateTime pTime)
	{
		return new System.DateTime(pTime.Year, pTime.Month, pTime.Day, 13, 37, 00);
	}

	protected void SetupNotifications()
	{
        string button = EVDAFEN.LanguageManager.Instance.GetText("ln_button");
		
		// With daily rewards on, every tier gets its no-reward message and no coin amount.
		if (UseDailyRewards)
		{
			foreach (var tier in NotificationTiers)
			{
                System.DateTime time = System.DateTime.Now.AddHours(tier.Hours);

                if (tier.AlignToMidday)
                    time = GetMiddayTime(time);

                string noRewardMessage = EVDAFEN.LanguageManager.Instance.GetText(tier.NoRewardMessageStringId);
				EVDAFEN.LocalNotificationManager.Instance.Schedule(time, noRewardMessage, button, 0, string.Empty, string.Empty);
	        }
		}
		else
		{

			foreach (var tier in NotificationTiers)
			{
				// First-time tiers are scheduled only within the first 24 hours after the
				// profile's first play.
				if (tier.FirstTimeOnly)
				{
					if ((System.DateTime.Now - EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.FirstTimePlayed).TotalHours > 24)
			   		{
			   			continue;
			   		}
				}
				
	            System.DateTime time = System.DateTime.Now.AddHours(tier.Hours);

	            if (tier.AlignToMidday)
	                time = GetMiddayTime(time);
	               
	            string message;
	            
	            // Eligibility is checked at scheduling time, so the message promises coins only if
	            // the lifetime limit has not yet been reached.
	            if (CheckEligibility(tier))
	            {
	            	message = EVDAFEN.LanguageManager.Instance.GetText(tier.MessageStringId, tier.CoinReward);
	            }
	            else
	            {
	                message = EVDAFEN.LanguageManager.Instance.GetText(tier.NoRewardMessageStringId);
	            }
							
	            EVDAFEN.LocalNotificationManager.Instance.Schedule(time, message, button, 0, string.Empty, string.Empty);
			}	
        }
	}
	
	/// <summary>
	/// Tiers without a positive coin reward are never eligible.
	/// </summary>
	protected bool CheckEligibility(NotificationTier pTier)
	{
	    if ( pTier.CoinReward <= 0 )
		{
	      return false;
		}

		// With MaxLifetimeRewards 3, counts 0 to 2 are eligible: three cash-ins in a lifetime.
		if (EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.LocalNotificationRewardsCashed >= MaxLifetimeRewards)
		{
	      return false;
		}

		return true;
	}
	
}
