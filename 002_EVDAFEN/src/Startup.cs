/*
 * Runs the startup sequence once. It sets up live settings, metrics, purchases, leaderboard,
 * social, offer-wall and ad services, prepares an arcade-mode game, and after half a second
 * switches the menu to the daily reward or start state. The live settings preload calls back into
 * GiveInstallReward. Offer-wall events route redemptions into the active profile's coins and show
 * a featured offer once the wall is ready.
 */
using UnityEngine;
using System;
using EVDAFEN;

/*! \brief Class to set initial state setup. */
public class Startup : MonoBehaviour {
	public GameContext GameContext;
	public StartMenuState StartMenu;
	public MenuStateCollection MenuStateCollection;
	public LocalNotificationRewards LocalNotificationRewards;

	protected void Start() {
		EVDAFEN.LiveSettingsManager.Instance.Preload(GiveInstallReward);
		EVDAFEN.MetricsManager.Instance.Initialize();
		EVDAFEN.PurchaseManager.Instance.RestorePurchases();
		EVDAFEN.LeaderboardManager.Instance.GetLeaderboard("ignoreme");

		EVDAFEN.FacebookManager.Instance.Initialize("YOUR_FACEBOOK_APP_ID", string.Empty);
		EVDAFEN.TwitterManager.Instance.Initialize("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		
		// Handlers are attached before Initialize so that events raised during setup are caught.
		EVDAFEN.OfferWallManager.Instance.RedeemedCurrency += OnOfferRedeemed;
		EVDAFEN.OfferWallManager.Instance.Initialized += OnOfferInitialized;
		EVDAFEN.OfferWallManager.Instance.Initialize("Icy Tower 2", "0");
		EVDAFEN.AdManager.Instance.Initialize("YOUR_AD_APP_ID", "YOUR_AD_APP_SIGNATURE");

		EVDAFEN.MonetizationTracking.TrackInstall();
		LocalNotificationRewards.CashinRewards();

		// The game is prepared before the menu switch scheduled below, so the first menu state
		// finds a ready game context.
		GameContext.PrepareGame(new GameParameters(new ArcadeModeTowerLayout()));
		Invoke("GoToStartingState", 0.5f);
	}

	private void OnOfferInitialized()
	{
		// A featured offer shows only when the profile has free offers enabled and the live
		// settings mark this as the live version.
		if (EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.IsFreeOffersEnabled && EVDAFEN.LiveSettingsManager.Instance.IsLiveVersion)
		{
			EVDAFEN.OfferWallManager.Instance.ShowFeaturedOffer();
		}
	}

	/// <summary>
	/// Grants reward coins and items only on first play; items are "type:value" strings and entries
	/// without exactly one colon are logged and skipped. A reward that came is marked given and saved
	/// with it, since a player who has not played a game yet is still playing for the first time.
	/// </summary>
	private void GiveInstallReward()
	{
		PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		LiveSettingsManager.InstallRewardSettings reward = EVDAFEN.LiveSettingsManager.Instance.InstallReward;
		// A reward counts when it has positive coins or at least one item.
		bool hasReward = reward.Coins > 0 || (reward.Items != null && reward.Items.Count > 0);
		if (profile.IsFirstTimePlaying && hasReward && !uFuga.Storage.persistent.Has("installRewardGiven"))
		{
			// The persistent flag is set before anything is granted, so a second callback finds it
			// and grants nothing.
			uFuga.Storage.persistent.Set("installRewardGiven", true);
			profile.GiveBonusCoins(reward.Coins);

			if (reward.Items != null)
			{
				foreach(string item in reward.Items)
				{
					// For example, "booster:x" splits into type "booster" and value "x". "a:b:c"
					// gives three parts and is skipped.
					string[] itemParts = item.Split(':');

					if (itemParts.Length != 2)
					{
						Debug.Log("Unparseable reward item: " + item);
						continue;
					}

					string itemType = itemParts[0];
					string itemValue = itemParts[1];
					int itemValueInt = 0;
					// A value that does not parse leaves itemValueInt at 0, which the pants and
					// shirt cases then pass on.
					int.TryParse(itemValue, out itemValueInt);

					// Item types outside these four cases are ignored without a log.
					switch(itemType)
					{
						case("booster"):
							Debug.Log("Giving install reward: booster: " + itemValue);
							profile.BoosterInventory.GiveBoosters(itemValue, 1);
							break;

						case ("hat"):
							Debug.Log("Giving install reward: hat: " + itemValue);
							profile.ClothingInventory.GiveHat(itemValue);
							break;

						case ("pants"):
							profile.ClothingInventory.GivePantsColor(itemValueInt);
							break;

						case ("shirt"):
							profile.ClothingInventory.GiveShirtColor(itemValueInt);
							break;
					}
				}
			}
			// The profile is saved once, after the coins and every item have been granted.
			EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
		}
	}

	private void GoToStartingState()
	{
		// The first session of the day goes to the daily reward state instead of the start state.
		if (EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.IsFirstSessionOfTheDay)
		{
			MenuStateCollection.SwitchToState("DailyReward", null);
		}
		else
		{
			MenuStateCollection.SwitchToState("Start", null);
		}
	}

	protected void OnOfferRedeemed(string pCurrency, int pAmount)
	{
		// Only positive coin amounts are credited. Other currencies, and zero or negative amounts,
		// only log a warning.
		if (pCurrency == "coins" && pAmount > 0)
		{
			EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.GiveBonusCoins(pAmount);
			EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();

			// The start menu texts are refreshed so the new coin total shows.
			StartMenu.UpdateTexts();
		}
		else
		{
			Debug.LogWarning("Got strange redemption info; " + pAmount + " of " + pCurrency);
		}
	}
}
