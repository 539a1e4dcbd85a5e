/*
 * Holds one player's saved game state (coin balances, lifetime records, cosmetics, session streak
 * data, and nested inventories, stats and stunt progress) and converts it to and from a JSON
 * object. The constructor calls Reset to set defaults. Deserialize replaces the fields from a
 * saved object, hands each nested section to that object's own Deserialize, and then runs
 * RefreshSession so that the session and daily-reward fields reflect the time since the saved
 * lastPlayed stamp. Callers outside this class change coins through GiveCoins, GiveBonusCoins and
 * TakeCoins, which keep the lifetime totals and raise CoinBalanceChanged; Reset and Deserialize
 * raise that event as well.
 */
using System;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
    public class PlayerProfile
    {
		
		/// <summary>
		/// Hat id used when nothing else is set: Reset equips it, and Deserialize falls back to it
		/// when the save has no "hat" value.
		/// </summary>
		public const string DefaultHat = "haroldcap";
		
		//-- Profile
		public string Name;
		public string DesiredLanguage = String.Empty;
		/// <summary>
		/// RoundCompleted sets this to 0 when a round matches or sets any all-time best, and
		/// otherwise adds one.
		/// </summary>
		public int TimesPlayedWithoutAchievingPersonalBest;
		/// <summary>
		/// Moment of the last session refresh. RefreshSession measures elapsed time and calendar
		/// days from it and then moves it to now. It is saved as whole Unix seconds under
		/// "lastPlayed".
		/// </summary>
		private DateTime _lastPlayed = DateTime.Now;
		public bool DailyRewardIsAvailable;
		public int StuntPoints;
		/// <summary>
		/// Saved and loaded under the key "stuntLevel"; LevelTitle and IsFreeOffersEnabled read it.
		/// </summary>
		public int PlayerLevel;
		
		public DateTime LastTimeSeenCreditsScreen = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		
		//-- Lifetime balance
		private int _alltimeTimesPlayed;
		/// <summary>
		/// RoundCompleted raises these bests only through Mathf.Max, so inside this class they go
		/// down only through Reset or Deserialize.
		/// </summary>
		private int _alltimeHighestFloor;
		private int _alltimeHighestScore;
		private int _alltimeHighestCoins;
		private int _alltimeHighestCombos;
		private int _alltimeCoinsCollected;
		private int _alltimeCoinsSpent;
		
		//-- Special
		public bool OwnsPermanentDoubleCoinUnlock;
		public bool HasLikedFacebook;
		public bool HasFollowedTwitter;
		
		//-- Clothing, customize
		public int EquippedSkinColorIndex;
		public int EquippedShirtColorIndex;
		public int EquippedPantsColorIndex;
		public string EquippedHat = PlayerProfile.DefaultHat;
	
		//-- Current balance
		private int _coinBalance;
	
		//-- Nested data
		private BoosterInventory _boosterInventory = new BoosterInventory();
		private UpgradeInventory _upgradeInventory = new UpgradeInventory();
		private ClothingInventory _clothingInventory = new ClothingInventory();
		private CollectibleInventory _collectibleInventory = new CollectibleInventory();
		private GameplaySettings _gameplaySettings = new GameplaySettings();
		private StuntsProgress _stuntsProgress = new StuntsProgress();
		public PlayerStats Stats = new PlayerStats();
		
		/// <summary>
		/// Cache for IsPayingUser. Serialize writes this field rather than the property, so it
		/// holds whatever was last computed or loaded.
		/// </summary>
		private bool _isPayingUser;
		
		public PlayerProfile()
		{
			// Reset supplies every default, including a streak of 1 and both session clocks at
			// now; CoinBalanceChanged cannot have subscribers yet at this point.
			Reset();
		}

		#region Convenience properties

        public DateTime FirstTimePlayed {get; private set;}
		/// <summary>
		/// RefreshSession recomputes TimeSinceLastSession, CalendarDaysSinceLastSession and
		/// IsFirstSessionOfTheDay, and none of the three is saved; ConsecutiveDaysPlayed is saved
		/// and is advanced or restarted there.
		/// </summary>
		public TimeSpan TimeSinceLastSession { get; private set; }
		public int CalendarDaysSinceLastSession { get; private set; }
		public int ConsecutiveDaysPlayed { get; private set; }
		public bool IsFirstSessionOfTheDay { get; private set; }
		
		public StuntsProgress StuntsProgress { get { return _stuntsProgress; } }
		
		public int AlltimeHighestCoins { get { return _alltimeHighestCoins; } }
		public int AlltimeHighestCombos { get { return _alltimeHighestCombos; } }
		public int AlltimeHighestFloor { get { return _alltimeHighestFloor; } }
		public int AlltimeHighestScore { get { return _alltimeHighestScore; } }
		/// <summary>
		/// This is the only lifetime value with a public setter; RoundCompleted also increments it.
		/// </summary>
		public int AlltimeTimesPlayed { get { return _alltimeTimesPlayed; } set {_alltimeTimesPlayed = value; } }
		
		/// <summary>
		/// These timestamp fields start at the Unix epoch in UTC. They are written as float Unix
		/// seconds and read back with FromJsonUnixTime.
		/// </summary>
		public DateTime LastPlayedGameStarted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public DateTime SecondLastPlayedGameStarted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#endregion
		
		#region Convenience properties based on the below attributes
		
		/// <summary>
		/// True while Stats.SessionsStarted is still 0, as after Reset, which creates a fresh
		/// PlayerStats.
		/// </summary>
		public bool IsFirstTimePlaying { get { return Stats.SessionsStarted == 0; } }
		public bool IsFreeOffersEnabled { get { return PlayerLevel >= 2; } }

		public int PlayerRank
		{
			get
			{
                Debug.LogWarning("Player rank is obsolete and should not be used");
				return 0;
			}
		}
		
		public string LevelTitle
		{
			get
			{
                // Caps the level at 19, so level 7 looks up "pl_rank_7" and level 25 looks up
                // "pl_rank_19"; the text comes from LanguageManager.
                return LanguageManager.Instance.GetText(string.Format("pl_rank_{0}",Mathf.Min(19, PlayerLevel)));
			}
		}

        public DateTime TouchTutorialSeen = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public DateTime TiltTutorialSeen = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public BoosterInventory BoosterInventory { get { return _boosterInventory; } }
		public ClothingInventory ClothingInventory { get { return _clothingInventory; } }
		public UpgradeInventory UpgradeInventory { get { return _upgradeInventory; } }
		public CollectibleInventory CollectibleInventory { get { return _collectibleInventory; } }
		public GameplaySettings GameplaySettings { get { return _gameplaySettings; } }
		
		public bool IsPayingUser 
		{ 
			get 
			{
				if (_isPayingUser) return _isPayingUser;//Because IsPayingUser can only change from false to true
				// While the cache is false, each read asks PurchaseManager again; once it is true,
				// the value is kept and saved.
				_isPayingUser = PurchaseManager.Instance.HasPurchasedAnything();
				return _isPayingUser;
			}
		}

		/// <summary>
		/// Raised with no arguments by the three coin methods, Reset and Deserialize; handlers read
		/// CoinBalance themselves.
		/// </summary>
		public event Action CoinBalanceChanged;
		
		public int CoinBalance 
		{ 
			get { return _coinBalance; } 
		}

		//-- All-time balance
		public int AlltimeCoinsCollected { get { return _alltimeCoinsCollected; } }
		public int AlltimeCoinsSpent { get { return _alltimeCoinsSpent; } }
		
		/// <summary>
		/// Adds to both the balance and AlltimeCoinsCollected; unlike TakeCoins, it does no range
		/// check on the amount.
		/// </summary>
		public void GiveCoins	(int pCoinAmount) { _coinBalance += pCoinAmount; _alltimeCoinsCollected += pCoinAmount; OnCoinBalanceChanged(); }
		public void GiveBonusCoins(int pCoinAmount) { _coinBalance += pCoinAmount;  OnCoinBalanceChanged(); }//Same, but does not count for high score
		public void TakeCoins	(int pCoinAmount) 
		{ 
			// Both checks run before any state changes, so a rejected call leaves the balance,
			// AlltimeCoinsSpent and listeners untouched. Example: with a balance of 50,
			// TakeCoins(60) throws InvalidOperationException, while TakeCoins(50) leaves 0.
			if (pCoinAmount < 0) throw new ArgumentOutOfRangeException("pCoinAmount");
			if (pCoinAmount > _coinBalance) throw new InvalidOperationException("Insufficient balance");
			
			_coinBalance -= pCoinAmount; 
			_alltimeCoinsSpent += pCoinAmount;
			
			OnCoinBalanceChanged();
		}

		private void OnCoinBalanceChanged()
		{
			// Checks for subscribers first, because invoking an event with none attached would
			// throw NullReferenceException.
			if (CoinBalanceChanged != null) CoinBalanceChanged();
		}
		
		public PlayerCustomizationSettings GetCustomizationSettings()
		{
			// Builds a new settings object from the equipped fields on each call; SkinId is always
			// the same fixed id.
			return new PlayerCustomizationSettings()
			{
				HatId = EquippedHat,
				SkinColorIndex = EquippedSkinColorIndex,
				ShirtColorIndex = EquippedShirtColorIndex,
				PantsColorIndex = EquippedPantsColorIndex,
				SkinId = "GenericMale"
			};
		}

		#endregion

		public int LocalNotificationRewardsCashed = 0;
		
		/// <summary>
		/// Restores defaults in place. Inventories and stunt progress are cleared through their own
		/// methods, but Stats is replaced with a new object, so a reference to the old Stats stops
		/// reflecting the profile. Name, the tutorial, credits and game-start timestamps,
		/// TimesPlayedWithoutAchievingPersonalBest and SwitchedControls are left as they are.
		/// </summary>
		public void Reset()
		{
			DesiredLanguage = String.Empty;
			// Both session clocks start at now, so a RefreshSession right after Reset sees zero
			// calendar days and leaves the streak alone.
			_lastPlayed = DateTime.Now;
			FirstTimePlayed = DateTime.Now;
			TimeSinceLastSession = TimeSpan.Zero;
			CalendarDaysSinceLastSession = 0;
			ConsecutiveDaysPlayed = 1;
			IsFirstSessionOfTheDay = false;
			_alltimeTimesPlayed = 0;
			_alltimeHighestScore = 0;
			_alltimeHighestFloor = 0;
			_alltimeHighestCombos = 0;
			_alltimeHighestCoins = 0;
			_alltimeCoinsCollected = 0;
			_alltimeCoinsSpent = 0;
			_coinBalance = 0;
			_boosterInventory.Reset();
			_clothingInventory.Reset();
			_upgradeInventory.ResetAll();
			_collectibleInventory.RemoveAllCollectibles();
			_isPayingUser = false;
			EquippedSkinColorIndex = 0;
			EquippedPantsColorIndex = 0;
			EquippedShirtColorIndex = 0;
			EquippedHat = DefaultHat;
			OwnsPermanentDoubleCoinUnlock = false;
			HasLikedFacebook = false;
			HasFollowedTwitter = false;
			Stats = new PlayerStats();
			_stuntsProgress.Reset();
			PlayerLevel = 0;
			StuntPoints = 0;
			LocalNotificationRewardsCashed = 0;
			DailyRewardIsAvailable = false;
			UseTouchControl = false;
            ShowedInputTipLastTime = false;
            ShowedInputTipTimes = 0;
			// Raised last, so listeners see the zeroed balance.
			OnCoinBalanceChanged();
		}

        /// <summary>
        /// Input settings. Of these four, SwitchedControls is neither saved nor reset by this
        /// class.
        /// </summary>
        public bool UseTouchControl;
        public bool ShowedInputTipLastTime;
        public int ShowedInputTipTimes;
        public bool SwitchedControls;

        /// <summary>
        /// Raises each lifetime best to this round's value where it is higher and counts the round.
        /// Example: the best score is 900 and this round scores 950, so the best becomes 950,
        /// equals the round, and the no-best counter goes back to 0. A later round below every best
        /// leaves the bests unchanged and adds one to the counter.
        /// </summary>
        public void RoundCompleted(int pTopFloorThisRound, int pScoreThisRound, int pTopComboThisRound, int pCoinsCollectedThisRound)
		{
			_alltimeHighestFloor = Mathf.Max(_alltimeHighestFloor, pTopFloorThisRound);
			_alltimeHighestScore = Mathf.Max(_alltimeHighestScore, pScoreThisRound);
			_alltimeHighestCombos = Mathf.Max(_alltimeHighestCombos, pTopComboThisRound);
			_alltimeHighestCoins = Mathf.Max(_alltimeHighestCoins, pCoinsCollectedThisRound);
			_alltimeTimesPlayed++;

			bool isActualPB = false;
			// These comparisons run after the bests are updated, so a round that only ties an
			// earlier best in one category also counts as a personal best.
			if (AlltimeHighestFloor == pTopFloorThisRound) isActualPB = true;
			if (AlltimeHighestScore == pScoreThisRound) isActualPB = true;
			if (AlltimeHighestCombos == pTopComboThisRound) isActualPB = true;
			if (AlltimeHighestCoins == pCoinsCollectedThisRound) isActualPB = true;
			
			if (isActualPB) TimesPlayedWithoutAchievingPersonalBest = 0; else TimesPlayedWithoutAchievingPersonalBest++;
		}

		public JValue Serialize()
		{
			// The keys here must match the ones Deserialize reads; each nested section holds the
			// JSON produced by that inventory, stunt or stats object.
			JValue globalSave = JValue.EmptyObject;
			
			globalSave.Add("name", Name);
			globalSave.Add("lang", DesiredLanguage);
			globalSave.Add("timesPlayedWithoutPersonalBest", TimesPlayedWithoutAchievingPersonalBest);
			// FirstTimePlayed and _lastPlayed are written as int Unix seconds and read back with
			// FromUnixTime, while the later timestamps use float and FromJsonUnixTime; any change
			// to one side has to keep its pair matched.
			globalSave.Add("firstPlayed", (int)FirstTimePlayed.ToUnixTime());
			globalSave.Add("lastPlayed", (int)_lastPlayed.ToUnixTime());
			globalSave.Add("consecutiveDaysPlayed", ConsecutiveDaysPlayed);
			globalSave.Add("dailyRewardAvailable", DailyRewardIsAvailable);
			globalSave.Add("stuntPoints", StuntPoints);
			globalSave.Add("stuntLevel", PlayerLevel);
			globalSave.Add("colorSkin", EquippedSkinColorIndex);
			globalSave.Add("colorShirt", EquippedShirtColorIndex);
			globalSave.Add("colorPants", EquippedPantsColorIndex);
			globalSave.Add("hat", EquippedHat);
			globalSave.Add("lastPlayedGameStarted", (float)LastPlayedGameStarted.ToUnixTime());
			globalSave.Add("secondLastPlayedGameStarted", (float)SecondLastPlayedGameStarted.ToUnixTime());
            globalSave.Add("lastTimeSeenCreditsScreen", (float)LastTimeSeenCreditsScreen.ToUnixTime());
            
            globalSave.Add("touchTutorialSeen", (float)TouchTutorialSeen.ToUnixTime());
            globalSave.Add("tiltTutorialSeen", (float)TiltTutorialSeen.ToUnixTime());
			globalSave.Add("coins", _coinBalance);
			globalSave.Add("alltimeCoins", _alltimeCoinsCollected);
			globalSave.Add("alltimeHighestScore", _alltimeHighestScore);
			globalSave.Add("alltimeHighestCombos", _alltimeHighestCombos);
			globalSave.Add("alltimeHighestFloor", _alltimeHighestFloor);
			globalSave.Add("alltimeHighestCoins", _alltimeHighestCoins);
			globalSave.Add("alltimeTimesPlayed", _alltimeTimesPlayed);
			globalSave.Add("alltimeSpent", _alltimeCoinsSpent);
			globalSave.Add("localnotifrewards", LocalNotificationRewardsCashed);
			globalSave.Add("boosters", _boosterInventory.Serialize());
			globalSave.Add("upgrades", _upgradeInventory.Serialize());
			globalSave.Add("clothing", _clothingInventory.Serialize());
			globalSave.Add("collectibles", _collectibleInventory.Serialize());
			
			// Writes the cached field as it stands, not the IsPayingUser property.
			globalSave.Add("isPayingUser", _isPayingUser);
			globalSave.Add("special_permadoublecoins", OwnsPermanentDoubleCoinUnlock);
			globalSave.Add("special_facebook", HasLikedFacebook);
			globalSave.Add("special_twitter", HasFollowedTwitter);
			
			globalSave.Add("stunts", _stuntsProgress.Serialize());
			globalSave.Add("stats", Stats.Serialize());
			
            globalSave.Add("useTouchControl", UseTouchControl);
            globalSave.Add("showedInputTipTimes", ShowedInputTipTimes);
            globalSave.Add("showedInputTipLastTime", ShowedInputTipLastTime);

			return globalSave;
		}
		
		public void Deserialize(JValue pJson)
		{
			// A null save yields a fresh profile, and RefreshSession is not run in that case.
			if (pJson == null) { Reset(); return; }
			// Values come from JValue conversions. The stored name replaces any name set on the
			// profile before loading.
			Name = pJson["name"];
			DesiredLanguage = pJson["lang"];
			TimesPlayedWithoutAchievingPersonalBest = pJson["timesPlayedWithoutPersonalBest"];
			StuntPoints = pJson["stuntPoints"];
			PlayerLevel = pJson["stuntLevel"];
			EquippedSkinColorIndex = pJson["colorSkin"];
			EquippedShirtColorIndex = pJson["colorShirt"];
			EquippedPantsColorIndex = pJson["colorPants"];
            LastPlayedGameStarted = DateTimeExtensions.FromJsonUnixTime(pJson["lastPlayedGameStarted"]);
			SecondLastPlayedGameStarted = DateTimeExtensions.FromJsonUnixTime(pJson["secondLastPlayedGameStarted"]);
            LastTimeSeenCreditsScreen = DateTimeExtensions.FromJsonUnixTime(pJson["lastTimeSeenCreditsScreen"]);
            TouchTutorialSeen = DateTimeExtensions.FromJsonUnixTime(pJson["touchTutorialSeen"]);			
			TiltTutorialSeen = DateTimeExtensions.FromJsonUnixTime(pJson["tiltTutorialSeen"]);
			// A missing hat value falls back to DefaultHat instead of leaving an empty id.
			if (pJson["hat"].IsNull) EquippedHat = PlayerProfile.DefaultHat;
			else EquippedHat = pJson["hat"];
			_coinBalance = pJson["coins"];
			_alltimeCoinsCollected = pJson["alltimeCoins"];
			_alltimeHighestScore = pJson["alltimeHighestScore"];
			_alltimeHighestCombos = pJson["alltimeHighestCombos"];
			_alltimeHighestFloor = pJson["alltimeHighestFloor"];
			_alltimeTimesPlayed = pJson["alltimeTimesPlayed"];
			_alltimeHighestCoins = pJson["alltimeHighestCoins"];
			_alltimeCoinsSpent = pJson["alltimeSpent"];
			LocalNotificationRewardsCashed = pJson["localnotifrewards"];
			// Each nested object parses its own section; StuntsProgress, for example, clears
			// itself first and treats a null section as empty.
			_boosterInventory.Deserialize(pJson["boosters"]);
			_upgradeInventory.Deserialize(pJson["upgrades"]);
			_clothingInventory.Deserialize(pJson["clothing"]);
			_collectibleInventory.Deserialize(pJson["collectibles"]);
			_isPayingUser = pJson["isPayingUser"];
			OwnsPermanentDoubleCoinUnlock = pJson["special_permadoublecoins"].BoolValue;
			HasLikedFacebook = pJson["special_facebook"].BoolValue;
			HasFollowedTwitter = pJson["special_twitter"].BoolValue;
			_stuntsProgress.Deserialize(pJson["stunts"]);
			Stats.Deserialize(pJson["stats"]);
			
			// The streak, the reward flag and lastPlayed must be loaded before RefreshSession
			// below, which compares now with lastPlayed and then advances or restarts the streak.
			ConsecutiveDaysPlayed = pJson["consecutiveDaysPlayed"];
			// An unclaimed reward stays due after a restart on the same day.
			DailyRewardIsAvailable = pJson["dailyRewardAvailable"].BoolValue;
			_lastPlayed = DateTimeExtensions.FromUnixTime((int)pJson["lastPlayed"]);
			if (pJson.ContainsKey("firstPlayed")) FirstTimePlayed = DateTimeExtensions.FromUnixTime((int)pJson["firstPlayed"]);
			else FirstTimePlayed = DateTime.Now;//Only for saves written before firstPlayed existed
			
			UseTouchControl = pJson["useTouchControl"];
            ShowedInputTipTimes = pJson["showedInputTipTimes"];
            ShowedInputTipLastTime = pJson["showedInputTipLastTime"];
            
			// Runs after every field has loaded. It can set DailyRewardIsAvailable to true but
			// never clears it, and it moves lastPlayed to now.
			RefreshSession();
			OnCoinBalanceChanged();
		}

		/// <summary>
		/// Counts whole days since DateTimeExtensions.UnixEpoch for both now and _lastPlayed and
		/// subtracts them, so a new day is a change of that day number rather than 24 elapsed
		/// hours. Example: last play at 19000.9 days and now at 19001.1 days gives 1, which marks
		/// the first session of the day, makes the reward available and grows the streak. A
		/// difference of 3 restarts the streak at 1. A difference of 0 only clears
		/// IsFirstSessionOfTheDay.
		/// </summary>
		public void RefreshSession()
		{
			TimeSinceLastSession = DateTime.Now.Subtract(_lastPlayed);
			CalendarDaysSinceLastSession = (int)(DateTime.Now - DateTimeExtensions.UnixEpoch).TotalDays - (int)(_lastPlayed - DateTimeExtensions.UnixEpoch).TotalDays;
			if (CalendarDaysSinceLastSession == 1)
			{
				IsFirstSessionOfTheDay = true;
				DailyRewardIsAvailable = true;
				ConsecutiveDaysPlayed++;
			}
			else if (CalendarDaysSinceLastSession != 0)
			{
				IsFirstSessionOfTheDay = true;
				DailyRewardIsAvailable = true;
				ConsecutiveDaysPlayed = 1;
			}
			else
			{
				IsFirstSessionOfTheDay = false;
			}
			// Moves the reference point to now, so a second call on the same day gives 0 days and
			// leaves the streak alone.
			_lastPlayed = DateTime.Now;
		}

    }
}
