/*
 * Runs the platform layer the way the game drives it, through JSON, a named store across a
 * restart, text by id and by device language, purchases, the offer wall, analytics, popups,
 * leaderboards, notifications and ads, then checks the parsing and formatting rules behind them.
 * The tests share engine state through the Instance properties and EngineHost, and RestartEngine
 * either swaps the data folder or keeps it. Event handlers are added before a call and removed
 * after EngineHost.Run has advanced time, so they don't fire in later tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform part's jobs, each through the code as the game calls it, then the rules they rest on.
/// </summary>
public class PlatformTests
{
	/// <summary>
	/// A fresh engine; with a new data folder it is a new device, else the same device restarted.
	/// </summary>
	private static void RestartEngine(bool pNewDevice)
	{
		// The current folder is read before Reset so that a restart of the same device can put it
		// back; a new temp subdirectory gives a device with no saved data.
		string dataFolder = pNewDevice ? Directory.CreateTempSubdirectory("platformtests").FullName : EngineHost.DataFolder;
		EngineHost.Reset();
		EngineHost.DataFolder = dataFolder;
	}

	[Fact]
	public void JsonDecodesAndEncodesBackInBothModes()
	{
		// Holds escaped quotes, a newline, a non-ASCII letter, an integer, a fraction, both
		// booleans, null, a mixed list and a nested empty object. It has no spaces because compact
		// output must match it character for character.
		string text = "{\"name\":\"Ann \\\"A\\\"\\né\",\"coins\":1250,\"ratio\":0.25,\"on\":true,\"off\":false,\"none\":null,\"list\":[1,-2.5,\"x\"],\"child\":{\"empty\":{}}}";
		JValue value = JValue.Decode(text);

		Assert.Equal(text, value.Encode());
		// Verbose text differs from the input, but decoding it again and encoding compactly must
		// give the same text back.
		Assert.Equal(text, JValue.Decode(value.Encode(JValue.EncodeMode.Verbose)).Encode());
		Assert.Equal("Ann \"A\"\né", (string)value["name"]);
		Assert.Equal(1250, (int)value["coins"]);
	}

	[Fact]
	public void NamedStoreIsReadBackAfterRestartWithoutTheTamperedValue()
	{
		RestartEngine(true);
		PersistentStorage store = new PersistentStorage("PlatformTestStore", true);
		store.Set("coins", 1250);
		store.Set("name", "Ann|B");
		// The pause comes before the direct edit so the saved coins value is there to be changed.
		EngineHost.SetApplicationPaused(true);
		// Changes the saved text from |1250 to |99999 without going through the store. After the
		// restart the store must no longer have coins, while the untouched name survives even
		// though it holds a | itself.
		PlayerPrefs.SetString("fps_PlatformTestStore_coins", PlayerPrefs.GetString("fps_PlatformTestStore_coins").Replace("|1250", "|99999"));

		RestartEngine(false);
		PersistentStorage reread = new PersistentStorage("PlatformTestStore", true);

		Assert.Equal("Ann|B", reread.GetString("name"));
		Assert.False(reread.Has("coins"));
	}

	[Fact]
	public void TextIsLookedUpByIdWithParametersAndTheNumberFormat()
	{
		LanguageManager language = LanguageManager.Instance;

		// The parameter 1250 appears in the text with a thousands separator, as 1,250.
		Assert.Equal("You got 1,250 coins for coming back!", language.GetText("ln_reward_msg", 1250));
		Assert.Equal("OK", language.GetText("ufGenericBtnOK"));
		// An unknown id comes back wrapped in three asterisks on each side instead of failing.
		Assert.Equal("***no_such_text***", language.GetText("no_such_text"));
	}

	/// <summary>
	/// A device set to Estonian reads the Estonian word list, English filling in what it lacks.
	/// </summary>
	[Fact]
	public void TextIsLookedUpInTheDeviceLanguage()
	{
		RestartEngine(true);
		// Clears the private static _instance by reflection, so the next Instance access builds a
		// manager that reads the changed system language.
		FieldInfo instance = typeof(LanguageManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
		instance.SetValue(null, null);
		Application.systemLanguage = SystemLanguage.Estonian;
		// The key is lowercase while the lookup asks for ufGenericBtnCancel, so the lookup is
		// expected to ignore case.
		EngineHost.RegisterAsset("Languages/et", new TextAsset("ufgenericbtncancel=Loobu"));
		try
		{
			Assert.Equal("Loobu", LanguageManager.Instance.GetText("ufGenericBtnCancel"));
			// The Estonian list lacks this id, so the English text is returned.
			Assert.Equal("OK", LanguageManager.Instance.GetText("ufGenericBtnOK"));
		}
		finally
		{
			// Restarts and clears the instance again so later tests don't get the Estonian
			// manager.
			RestartEngine(true);
			instance.SetValue(null, null);
		}
	}

	[Fact]
	public void PurchaseRefusedByBillingFailsAndRecordsNothing()
	{
		// The GUID suffix makes the product id new, so no earlier purchase in the history can
		// match it.
		string productId = "platformtest.refused." + Guid.NewGuid().ToString("N");
		bool? wasCancelled = null;
		Action<bool, string, string> onFailed = (pCancelled, pId, pReason) => wasCancelled = pCancelled;
		PurchaseManager.Instance.PurchaseFailed += onFailed;
		// Billing will answer the next purchase as not paid.
		IABAndroid.AnswerPaidForTest(false);

		PurchaseManager.Instance.Purchase(productId);
		// Advances the engine 0.1 seconds so the billing answer arrives and the event is raised.
		EngineHost.Run(0.1f);
		PurchaseManager.Instance.PurchaseFailed -= onFailed;

		// false rather than null: the event fired and reported a failure that was not a
		// cancellation.
		Assert.Equal(false, wasCancelled);
		Assert.False(PurchaseManager.Instance.HasPurchased(productId));
	}

	[Fact]
	public void PurchasePaidForSucceedsAndIsKeptInTheHistory()
	{
		string productId = "platformtest.paid." + Guid.NewGuid().ToString("N");
		string succeededId = null;
		Action<string, string> onSucceeded = (pId, pTransaction) => succeededId = pId;
		PurchaseManager.Instance.PurchaseSucceeded += onSucceeded;
		IABAndroid.AnswerPaidForTest(true);
		try
		{
			PurchaseManager.Instance.Purchase(productId);
			EngineHost.Run(0.1f);
		}
		finally
		{
			// Reset to not paid in finally, so a failing assert here doesn't leave later purchases
			// paid.
			IABAndroid.AnswerPaidForTest(false);
			PurchaseManager.Instance.PurchaseSucceeded -= onSucceeded;
		}

		Assert.Equal(productId, succeededId);
		Assert.True(PurchaseManager.Instance.HasPurchased(productId));
		// The history is kept in PlayerPrefs under fps_ufugapurchases_ followed by the product id.
		Assert.True(PlayerPrefs.HasKey("fps_ufugapurchases_" + productId));
	}

	[Fact]
	public void RestorePurchasesReportsBack()
	{
		bool? restored = null;
		Action<bool> onRestored = pSuccess => restored = pSuccess;
		PurchaseManager.Instance.PurchasesRestored += onRestored;

		PurchaseManager.Instance.RestorePurchases();
		EngineHost.Run(0.1f);
		PurchaseManager.Instance.PurchasesRestored -= onRestored;

		Assert.Equal(true, restored);
	}

	/// <summary>
	/// Through the game's start, which joins the offer wall to the profile: coins redeemed on
	/// coming back to the app are paid, a currency the game doesn't know is not.
	/// </summary>
	[Fact]
	public void OfferWallShowsTheFeaturedOfferAndPaysRedeemedCoins()
	{
		// Starts the whole game and waits 3 seconds so the offer wall is initialized and joined to
		// the active profile.
		HostRun.Start();
		HostRun.Do("wait 3");
		OfferWallManager offerWall = OfferWallManager.Instance;
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		int coinsBefore = profile.CoinBalance;
		// Credits 250 coins and 40 of the currency gems, which the game does not know.
		W3iAndroid.CreditForTest("coins", 250);
		W3iAndroid.CreditForTest("gems", 40);

		// Going to the background and back is when redeemed credits are collected; only the 250
		// coins may reach CoinBalance.
		HostRun.Do("background", "foreground", "wait 0.5");
		int shownBefore = W3iAndroid.OffersShown;
		// With 2 and 3 the first call must show no offer and the second exactly one, as the
		// asserts below check.
		offerWall.ShowFeaturedOfferEveryXTimes(2, 3, "PlatformTest");
		int shownAfterFirstVisit = W3iAndroid.OffersShown;
		offerWall.ShowFeaturedOfferEveryXTimes(2, 3, "PlatformTest");

		Assert.True(offerWall.GetIsInitialized());
		Assert.Equal(coinsBefore + 250, profile.CoinBalance);
		Assert.Equal(shownBefore, shownAfterFirstVisit);
		Assert.Equal(shownBefore + 1, W3iAndroid.OffersShown);
	}

	[Fact]
	public void MetricsEventReachesTheAnalytics()
	{
		MetricsManager.Instance.Initialize();
		MetricsManager.Instance.LogEvent("PlatformTest", new Dictionary<string, string> { { "floor", "12" } });

		// The last analytics log line holds the event name and its parameters in braces.
		Assert.Equal("logEvent PlatformTest {floor=12}", FlurryAndroid.Log[FlurryAndroid.Log.Count - 1]);
	}

	[Fact]
	public void PopupButtonAnswerReachesItsCallback()
	{
		int pressed = -2;
		// pressed starts at -2 so that a callback reporting button 0 can be told apart from no
		// callback at all.
		PopupManager.Instance.ShowMessageWithButton("Title", "Message", "OK", pButton => pressed = pButton);
		Assert.True(EtceteraAndroid.PressAlertButton("OK"));

		// A popup without a callback must still accept the button press.
		PopupManager.Instance.ShowMessageWithButton("Error", "No callback", "OK");
		Assert.True(EtceteraAndroid.PressAlertButton("OK"));

		// Only the first popup's callback can set this, and it reports the button as 0.
		Assert.Equal(0, pressed);
	}

	/// <summary>
	/// A prompt cancelled, with one field or two, answers its callback as not confirmed.
	/// </summary>
	[Fact]
	public void CancelledPromptAnswersItsCallback()
	{
		bool? single = null;
		bool? twoFields = null;
		// The one-field prompt's callback receives the confirmed flag and the entered text.
		PopupManager.Instance.ShowPrompt("Name", "Your name?", "Name", (pConfirmed, pText) => single = pConfirmed);
		Assert.True(EtceteraAndroid.PressAlertButton("Cancel"));
		// The two-field prompt's callback receives the flag and both texts; only the flag is
		// checked.
		PopupManager.Instance.ShowPasswordPrompt("Sign in", "Your account?", "Email", (pConfirmed, pText, pText2) => twoFields = pConfirmed);
		Assert.True(EtceteraAndroid.PressAlertButton("Cancel"));

		Assert.Equal(false, single);
		Assert.Equal(false, twoFields);
	}

	[Fact]
	public void LeaderboardIsRegisteredAndScoresSubmitted()
	{
		Leaderboard board = new Leaderboard { Id = "PlatformTest" + Guid.NewGuid().ToString("N") };
		// Maps the Android release build profile to a platform id, which LocalPlatformId must then
		// return.
		board.PlatformIds.Add(uFuga.BuildProfileId.AndroidRelease, "game.topfloor");

		LeaderboardManager.Instance.RegisterLeaderboard(board);
		board.AddEntry("Ann", 40, true);
		// Two local entries under the same name; the best local score is the higher one, 55.
		board.AddEntry("Ann", 55, true);
		LeaderboardManager.Instance.SubmitLocalScores();

		Assert.Same(board, LeaderboardManager.Instance.GetLeaderboard(board.Id));
		Assert.Equal(55, board.GetBestLocalScore().Score);
		Assert.Equal("game.topfloor", board.LocalPlatformId);
	}

	[Fact]
	public void LocalNotificationsAreScheduledAndCancelled()
	{
		Exception error = Record.Exception(() =>
		{
			// Scheduled 24 hours ahead and then cancelled; the test only requires that neither
			// call throws.
			LocalNotificationManager.Instance.Schedule(DateTime.Now.AddHours(24), "Come back", "Play", 0, string.Empty, string.Empty);
			LocalNotificationManager.Instance.CancelAll();
		});

		Assert.Null(error);
	}

	// ----- The rules those jobs rest on -----

	[Fact]
	public void JsonNumbersEscapesLayoutAndEndOfText()
	{
		// Exponent forms with either case of e and signed exponents: 1e5 is 100000, -12.5E+3 is
		// -12500, 2.5e-1 is 0.25.
		JValue numbers = JValue.Decode("[1e5, -12.5E+3, 2.5e-1, 0]");
		Assert.Equal(new double[] { 100000, -12500, 0.25, 0 }, numbers.AsList.ConvertAll(pValue => (double)pValue));
		Assert.Equal("\u00e9/\t", (string)JValue.Decode("\"\\u00e9\\/\\t\""));
		// A string with no closing quote throws FormatException instead of returning partial data.
		Assert.Throws<FormatException>(() => JValue.Decode("{\"open\":\"no end"));

		JValue nested = JValue.Decode("{\"a\":{\"b\":1},\"c\":[1,2]}");
		// Verbose mode puts each object member on its own line, indented one tab per depth, but
		// keeps the list of numbers on one line.
		Assert.Equal("{\n\t\"a\":{\n\t\t\"b\":1\n\t},\n\t\"c\":[1,2]\n}", nested.Encode(JValue.EncodeMode.Verbose));

		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// German culture writes decimals with a comma, so getting 1.5 back shows numbers are
		// written independently of culture. The finally block restores the thread's culture.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal("[1.5]", JValue.Decode("[1.5]").Encode());
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	[Fact]
	public void VersionNumbersParseCompareAndWriteBack()
	{
		// Null and empty text parse to a version below any real one; empty is below 0.0.0.1.
		Assert.True(new VersionNumber(null) < BuildVersion.Version);
		Assert.True(new VersionNumber("") < new VersionNumber("0.0.0.1"));
		Assert.True(new VersionNumber("1.3.10") < BuildVersion.Version);
		Assert.True(BuildVersion.Version <= new VersionNumber("1.3.10.12121632"));
		// Parts compare as numbers, not text: 10 is greater than 9 in the second place.
		Assert.True(new VersionNumber("1.10.0") > new VersionNumber("1.9.99"));
		// Writing the version back must give exactly 1.3.10.12121632, so the build version equals
		// the upper bound checked above.
		Assert.Equal("1.3.10.12121632", new VersionNumber(BuildVersion.Version.ToString()).ToString());
	}

	[Fact]
	public void NumbersAndLinesAreWrittenForTheScreen()
	{
		// Groups of three digits are separated by commas, and the minus sign stays in front.
		Assert.Equal("-1,234,567", StringUtility.FormatInteger(-1234567));
		// Lines break at spaces so none is longer than 10 characters: THE QUICK and BROWN FOX are
		// 9 each, then JUMPS.
		Assert.Equal("THE QUICK\nBROWN FOX\nJUMPS", StringUtility.WordWrap("THE QUICK BROWN FOX JUMPS", 10));
	}

	[Fact]
	public void AdCallbackRunsWhetherOrNotAnAdIsDue()
	{
		int done = 0;
		for (int i = 0; i < 3; i++)
		{
			// Three calls with 2 and 2 plus one call with 1 and 0. The callback runs on every call
			// whether or not an ad is shown, so done reaches 4.
			AdManager.Instance.ShowAdEveryXTimes(2, 2, "PlatformTest", AdManager.AdType.Interstitial, () => done++);
		}
		AdManager.Instance.ShowAdEveryXTimes(1, 0, "PlatformTestOff", AdManager.AdType.Interstitial, () => done++);

		Assert.Equal(4, done);
	}
}
