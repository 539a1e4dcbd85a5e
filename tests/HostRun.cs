using System;
using System.IO;
using System.Reflection;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;

[assembly: HostRun.EndsWithEachTest]

/// <summary>
/// Runs the host's scenes the way `dotnet run --project host` does, for the tests: a start is a new
/// process on a device (a data folder) with the settings server answering a settings document, and
/// typed commands give back what they printed.
/// </summary>
public static class HostRun
{
	/// <summary>
	/// The services' single instances, which a new process has not made yet.
	/// </summary>
	private static readonly Type[] Singletons =
	{
		typeof(PlayerProfileRegistry), typeof(LoadingScreen), typeof(BoosterDatabase), typeof(PlayerSkinManager),
		typeof(FacebookFriendsManager), typeof(LanguageManager), typeof(PurchaseManager), typeof(PopupManager),
		typeof(OfferWallManager), typeof(MetricsManager), typeof(LeaderboardManager), typeof(FacebookManager),
		typeof(TwitterManager), typeof(AdManager), typeof(ReviewManager), typeof(LocalNotificationManager)
	};

	private static string _defaultSettingsFile;
	private static bool _isRunning;

	/// <summary>
	/// A run ends with its test, so the next test, whatever it tests, finds the engine and the
	/// services new, as in a new process.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class EndsWithEachTestAttribute : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void After(MethodInfo pMethodUnderTest)
		{
			if (_isRunning)
			{
				Stop();
			}
		}
	}

	/// <summary>
	/// Where the current run keeps its saved data; start again in it to restart on the same device.
	/// </summary>
	public static string DataFolder { get; private set; }

	/// <summary>
	/// Starts the program afresh in pDataFolder (null: a new, empty one) with the settings server
	/// answering pSettingsJson (null: the stand-in's settings.json), and returns what the start
	/// printed. Frames run only when a command runs them.
	/// </summary>
	public static string Start(string pDataFolder = null, string pSettingsJson = null)
	{
		EngineHost.Reset();
		DataFolder = pDataFolder ?? Directory.CreateTempSubdirectory("hostrun").FullName;
		EngineHost.DataFolder = DataFolder;
		ForgetStatics();

		if (_defaultSettingsFile == null)
		{
			_defaultSettingsFile = SettingsServer.SettingsFile;
		}
		SettingsServer.SettingsFile = _defaultSettingsFile;
		if (pSettingsJson != null)
		{
			SettingsServer.SettingsFile = Path.Combine(DataFolder, "served-settings.json");
			File.WriteAllText(SettingsServer.SettingsFile, pSettingsJson);
		}
		Program.StartSettingsServer(0, new string[] { "settings.example", "tracking.example" });

		_isRunning = true;
		return Capture(() => Program.Boot());
	}

	/// <summary>
	/// Ends the run as the process would end, leaving the engine and the services new for whatever
	/// runs next in this test process. Each test's run ends by itself (EndsWithEachTest).
	/// </summary>
	public static void Stop()
	{
		_isRunning = false;
		EngineHost.Reset();
		ForgetStatics();
	}

	/// <summary>
	/// Runs the typed commands in turn and returns what they printed.
	/// </summary>
	public static string Do(params string[] pCommands)
	{
		return Capture(() =>
		{
			foreach (string command in pCommands)
			{
				Commands.Execute(command);
			}
		});
	}

	/// <summary>
	/// Moves the saved profile's last session pHours back, as if that time passed before the next
	/// Start on this device (a new day, a returning player).
	/// </summary>
	public static void PassTime(double pHours)
	{
		JValue player = JValue.Decode(uFuga.Storage.persistent.GetString("player"));
		player["lastPlayed"] = (int)player["lastPlayed"] - (int)(pHours * 3600);
		uFuga.Storage.persistent.Set("player", player.Encode(JValue.EncodeMode.Compact));
	}

	private static string Capture(Action pAction)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			pAction();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// Static state a new process starts without: the single instances, the stores read from the
	/// data folder, the floors' shared pool, the loading screen's first-time flags, the plugins'
	/// event subscribers, pending alert and test answer, and the host's held touch.
	/// </summary>
	private static void ForgetStatics()
	{
		const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo keepBetweenSessions = typeof(PersistentStorage).GetField("_keepBetweenSessions", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (FieldInfo field in typeof(uFuga.Storage).GetFields(Statics))
		{
			PersistentStorage store = (PersistentStorage)field.GetValue(null);
			field.SetValue(null, new PersistentStorage(store.StorageKey, (bool)keepBetweenSessions.GetValue(store)));
		}
		foreach (Type type in Singletons)
		{
			type.GetField("_instance", Statics).SetValue(null, null);
		}
		typeof(LiveSettingsManager).GetProperty("Instance").SetValue(null, Activator.CreateInstance(typeof(LiveSettingsManager), true));
		typeof(PoolingFloorGenerator).GetField("_floorPool", Statics).SetValue(null, null);
		typeof(LoadingScreenBehavior).GetField("IsFirstTime", Statics).SetValue(null, true);
		typeof(LoadingScreenBehavior).GetField("IsFirstTimeWithText", Statics).SetValue(null, true);
		foreach (Type plugin in new Type[] { typeof(IABAndroidManager), typeof(EtceteraAndroidManager), typeof(W3iAndroidManager) })
		{
			foreach (FieldInfo field in plugin.GetFields(Statics))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(null, null);
				}
			}
		}
		typeof(EtceteraAndroid).GetProperty("PendingAlertButtons").SetValue(null, null);
		IABAndroid.AnswerPaidForTest(false);
		typeof(Commands).GetField("_heldTouch", Statics).SetValue(null, null);
	}
}
