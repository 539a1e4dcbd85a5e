/*
 * Gathers, under one static class, the build-wide settings for an Android release profile, a
 * lazily created behaviour object that survives scene loads, and a set of named storages. Instance
 * finds or creates a GameObject named "uFuga" carrying a uFugaBehavior and, when the application
 * quits, clears its cached reference. BuildVariables exposes its constants both directly and by
 * name through TryGetNamed, and Storage holds one shared PersistentStorage per data category.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;
using EVDAFEN.NonUnity;


namespace EVDAFEN
{
	public static class uFuga
	{
		#region Constants/Properties

		public enum BuildProfileId { WebPlayerGeneric, iOSGeneric, iOSRelease, AndroidGeneric, AndroidRelease }
		/// <summary>
		/// Compile-time constant, so code branching on it is fixed per build; unlike edition below,
		/// it cannot change at run time.
		/// </summary>
		public const BuildProfileId ActiveProfile = BuildProfileId.AndroidRelease;

		public const string BundleId = "com.example.android.icytower2";

		public const string AppStoreURL = "http://itunes.apple.com/us/app/icy-tower-2/idYOUR_APP_STORE_ID";

		public enum Edition { WINDOWS, MAC, WEB, FLASH, IOS_GENERIC, IOS_CHILLINGO, ANDROID_GOOGLE, ANDROID_AMAZON };

		/// <summary>
		/// Mutable at run time and starts as WINDOWS; nothing here ties it to ActiveProfile.
		/// </summary>
		public static Edition edition = Edition.WINDOWS;

		private const string VERSION = "0.1";

		#endregion


		#region Variables

		private static uFugaBehavior _instance;
		public static uFugaBehavior Instance
		{
			get
			{
				// GameObject.Find runs on every access, so an object named "uFuga" already in the
				// scene takes precedence over the cache; if that object lacks a uFugaBehavior,
				// GetComponent returns null and so does Instance.
				GameObject foundObject = GameObject.Find("uFuga");

				if (foundObject != null)
				{
					_instance = foundObject.GetComponent<uFugaBehavior>();
				}
				else
				{
					// Created only when no such object exists and none is cached;
					// DontDestroyOnLoad keeps it across scene changes.
					if (_instance == null)
					{
						GameObject newObject = new GameObject("uFuga");

						GameObject.DontDestroyOnLoad(newObject);

						_instance = newObject.AddComponent(typeof(uFugaBehavior)) as uFugaBehavior;
						// The quit handler is attached only to the object created here, not to one
						// found by name.
						_instance.onApplicationQuit += onApplicationQuit;

						Debug.Log("uFuga " + VERSION + " intialized");
					}
				}

				return _instance;
			}
		}


		#endregion

		#region Event handlers

		private static void onApplicationQuit()
		{
			// Unsubscribes before clearing, since _instance is needed to reach the event.
			_instance.onApplicationQuit -= onApplicationQuit;
			_instance = null;
		}

		#endregion

		#region Nested classes-build variables

		public static class BuildVariables
		{
			public const string LeaderboardPrefix = "icytower2.";

			public const string FlurryApiKey = "YOUR_FLURRY_API_KEY";

			public const bool DebugFeaturesEnabled = false;

			public const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";

			public const string W3iName = "Icy Tower 2";
			public const string W3iAppId = "YOUR_W3I_APP_ID";

			public const string AdsAppId = "YOUR_ADS_APP_ID";
			public const string AdsAppSecret = "YOUR_ADS_APP_SECRET";
			/// <summary>
			/// Kept as a string, so TryGetNamed returns it only when T is string.
			/// </summary>
			public const string AdsFrequency = "4";

			public const string FacebookLink = "http://www.facebook.com/icytower/?ref=it2";

			public const string TwitterLink = "http://twitter.com/icytower";

			public const string ServerSettingsURL = "http://game.example/icytower2/it2-android-callhome.php";

			public const bool ScreenshotPauseMode = false;

			public const string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
			public const string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

			public const string AppStorePublicKey = "YOUR_APP_STORE_PUBLIC_KEY";

			public const string TrackInstallURL = "http://game.example/icytower2/track-install.php";

			/// <summary>
			/// Matches the exact, case-sensitive constant name and only when T is its declared
			/// type, e.g. TryGetNamed&lt;string&gt;("LeaderboardPrefix", out v) succeeds while
			/// TryGetNamed&lt;bool&gt;("LeaderboardPrefix", out v) fails. On failure pOut holds
			/// default(T) boxed, null for reference types and false for bool, and false is
			/// returned.
			/// </summary>
			public static bool TryGetNamed<T>(string pName, out object pOut)
			{
				if (pName == "LeaderboardPrefix" && typeof(T) == typeof(string))
				{
					pOut = LeaderboardPrefix;
				}
				else if (pName == "FlurryApiKey" && typeof(T) == typeof(string))
				{
					pOut = FlurryApiKey;
				}
				else if (pName == "DebugFeaturesEnabled" && typeof(T) == typeof(bool))
				{
					pOut = DebugFeaturesEnabled;
				}
				else if (pName == "FacebookAppId" && typeof(T) == typeof(string))
				{
					pOut = FacebookAppId;
				}
				else if (pName == "W3iName" && typeof(T) == typeof(string))
				{
					pOut = W3iName;
				}
				else if (pName == "W3iAppId" && typeof(T) == typeof(string))
				{
					pOut = W3iAppId;
				}
				else if (pName == "AdsAppId" && typeof(T) == typeof(string))
				{
					pOut = AdsAppId;
				}
				else if (pName == "AdsAppSecret" && typeof(T) == typeof(string))
				{
					pOut = AdsAppSecret;
				}
				else if (pName == "AdsFrequency" && typeof(T) == typeof(string))
				{
					pOut = AdsFrequency;
				}
				else if (pName == "FacebookLink" && typeof(T) == typeof(string))
				{
					pOut = FacebookLink;
				}
				else if (pName == "TwitterLink" && typeof(T) == typeof(string))
				{
					pOut = TwitterLink;
				}
				else if (pName == "ServerSettingsURL" && typeof(T) == typeof(string))
				{
					pOut = ServerSettingsURL;
				}
				else if (pName == "ScreenshotPauseMode" && typeof(T) == typeof(bool))
				{
					pOut = ScreenshotPauseMode;
				}
				else if (pName == "TwitterConsumerKey" && typeof(T) == typeof(string))
				{
					pOut = TwitterConsumerKey;
				}
				else if (pName == "TwitterConsumerSecret" && typeof(T) == typeof(string))
				{
					pOut = TwitterConsumerSecret;
				}
				else if (pName == "AppStorePublicKey" && typeof(T) == typeof(string))
				{
					pOut = AppStorePublicKey;
				}
				else if (pName == "TrackInstallURL" && typeof(T) == typeof(string))
				{
					pOut = TrackInstallURL;
				}
				else
				{
					pOut = default(T);
					return false;
				}

				return true;
			}
		}

		#endregion

		#region Nested classes-storage

		public static class Storage
		{
			/// <summary>
			/// Each category is one shared static instance created when the class initialises; the
			/// second constructor flag is false only for platform and temporary.
			/// </summary>
			public static PersistentStorage platform = new PersistentStorage("uFugaPlatform", false);
			public static PersistentStorage settings = new PersistentStorage("uFugaSettings", true);
			public static PersistentStorage statistics = new PersistentStorage("uFugaStatistics", true);
			public static PersistentStorage achievements = new PersistentStorage("uFugaAchievements", true);
			public static PersistentStorage leaderboards = new PersistentStorage("uFugaLeaderboards", true);
			public static PersistentStorage persistent = new PersistentStorage("uFugaPersistent", true);
			public static PersistentStorage temporary = new PersistentStorage("uFugaTemporary", false);
			public static PersistentStorage purchases = new PersistentStorage("uFugaPurchases", true);

			public static Dictionary<string, PersistentStorage> GetAll()
			{
				// Builds a new dictionary on each call, keyed by lowercase category name, whose
				// values are the same shared instances as the fields above, so changes made
				// through either are seen by both.
				return new Dictionary<string, PersistentStorage>()
				{
					{"platform", platform},
					{"settings", settings},
					{"statistics", statistics},
					{"achievements", achievements},
					{"leaderboards", leaderboards},
					{"persistent", persistent},
					{"temporary", temporary},
					{"purchases", purchases}
				};
			}
		}

		#endregion
	}
}
