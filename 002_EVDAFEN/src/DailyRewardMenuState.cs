/*
 * Shows a column of daily reward buttons, one per Rewards entry, and grants the reward for the
 * player's current streak. Awake creates each tier's button once; UpdateButtons sets their state,
 * texts and stacked positions from the streak, and EnterState and LeaveState show or hide them and
 * attach or detach the collect handler. Collecting, or Back, gives the tier's coins and forced-use
 * boosters, clears the availability flag, saves the profiles and goes to Start.
 */
using UnityEngine;
using EVDAFEN;

public class DailyRewardMenuState : MenuState
{
	[System.Serializable]
	public class RewardTier
	{
		public int CoinCount;
		public string BoosterId;
		public int BoosterCount = 0;
		
		public string SmallIcon;
		public string LargeIcon;

		public DailyRewardButton ButtonPrefab;
		/// <summary>
		/// Filled in Awake at run time, so it is kept out of the serialized tier data.
		/// </summary>
		[System.NonSerialized]
		public DailyRewardButton Button;
	}
	
	public RewardTier[] Rewards;
	public tk2dTextMesh HeaderText;
	public tk2dTextMesh DescriptionText;
	public SimpleSun Sun;
	
	public Vector3 ButtonStartPosition = Vector3.zero;
	public float ButtonSpacing = 0.25f;
	
	
	void Awake()
	{
		Sun.FadeOut(0f);

		for( int i = 0; i < Rewards.Length; i++ )
		{
			var buttonObject = (GameObject)Instantiate(Rewards[i].ButtonPrefab.gameObject, Vector3.zero, Quaternion.identity);
			buttonObject.transform.parent = transform;
			var button = buttonObject.GetComponent<DailyRewardButton>();
			Rewards[i].Button = button;
			
			button.Hide();
		}

		UpdateButtons();
	}
	
	void UpdateButtons()
	{
		// Tiers below this one show as past, this one as collectable, the next as tomorrow's and
		// later ones by day number i + 1.
		int rewardTier = GetEligibleRewardTier();
		
		var y = 0f;
		for( int i = 0; i < Rewards.Length; i++ )
		{
			var button = Rewards[i].Button;
			
			string desc = "";
			
			if(i > rewardTier)
			{
				if(i == rewardTier + 1)
				{
					desc = LanguageManager.Instance.GetText( "dr_tomorrow" );
				}
				else
				{
					desc = LanguageManager.Instance.GetText( "dr_day", i + 1 );
				}
			}
			
			var buttonText = LanguageManager.Instance.GetText( "dr_collect" );
			
			DailyRewardButton.State state;
			
			if(i < rewardTier)
			{
				state = DailyRewardButton.State.Previous;
			}
			else if(i == rewardTier)
			{
				state = DailyRewardButton.State.Current;
			}
			else
			{
				state = DailyRewardButton.State.Next;
			}
			
			button.Set
			(
				state,
				Rewards[i].CoinCount.ToString(),
				desc.ToUpper(),
				buttonText.ToUpper(),
				Rewards[i].SmallIcon,
				Rewards[i].LargeIcon
			);
			
			button.transform.localPosition = ButtonStartPosition - Vector3.up * y;
			// Buttons stack downward by their own height plus ButtonSpacing.
			y += button.Height + ButtonSpacing;
			
			var transformbistate = button.GetComponent<TransformBistate>();
			// Each button tweens 0.05 s after the one above, starting at 0.18 s; in and out
			// positions are both the laid-out spot.
			transformbistate.OutState.TransitionDelay = transformbistate.InState.TransitionDelay = 0.18f + 0.05f * i;
			transformbistate.OutState.Position = transformbistate.InState.Position = button.transform.localPosition;
			transformbistate.ApplyChanges();
		}
	}
	
	public override void EnterState( object pExtraParameter )
	{
		Invoke("OnEnteredState", TweenInBistates());
		
		Sun.FadeIn(0.5f, 0f);
		UpdateButtons();
		
		for( int i = 0; i < Rewards.Length; i++ )
		{
			Rewards[i].Button.Show();
			Rewards[i].Button.onCollect += OnClaimButton;
		}
	}
	
	public override void LeaveState()
	{
		Invoke("OnLeftState", TweenOutBistates());
		
		Sun.FadeOut(0.25f);
		
		for( int i = 0; i < Rewards.Length; i++ )
		{
			Rewards[i].Button.Hide();
			Rewards[i].Button.onCollect -= OnClaimButton;
		}
	}
	
	
	int GetEligibleRewardTier()
	{
		// The streak capped at the tier count, minus one to form an index: 3 days with 5 tiers
		// gives 2, 9 days gives 4, and 0 days gives -1.
		return Mathf.Min(PlayerProfileRegistry.Instance.ActiveProfile.ConsecutiveDaysPlayed, Rewards.Length) - 1;
	}
	
	void OnClaimButton(DailyRewardButton btn)
	{
		GiveRewardAndContinue(GetEligibleRewardTier());
	}
	
	void GiveRewardAndContinue( int pRewardTier)
	{
		var profile = PlayerProfileRegistry.Instance.ActiveProfile;
		
		// A tier of -1 grants nothing, but the flag is still cleared and the profiles saved.
		if (pRewardTier >= 0 && pRewardTier < Rewards.Length)
		{
			var reward = Rewards[pRewardTier];

			Debug.Log(string.Format("Rewarding player with reward tier {0}!", pRewardTier));

			if (reward.CoinCount > 0)
				profile.GiveBonusCoins(reward.CoinCount);

			// Given as forced-use copies, which the booster selection screen selects and locks.
			if(reward.BoosterCount > 0)
				profile.BoosterInventory.GiveForcedUseBoosters(reward.BoosterId, reward.BoosterCount);
		}
		
		PlayerProfileRegistry.Instance.ActiveProfile.DailyRewardIsAvailable = false;
		
		PlayerProfileRegistry.Instance.SaveProfiles();
		
		MenuStateCollection.SwitchToState( "Start" );
	}
	
	protected override void OnBack()
	{
		// Back also collects, so leaving this screen always grants the reward.
		OnClaimButton(null);
	}
}
