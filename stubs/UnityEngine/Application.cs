// Stand-in for the Unity engine's Application: an Android device (not the editor). Scene loads happen
// at the end of the frame through the builders the host registered (EngineHost.RegisterScene);
// OpenURL is printed and recorded; Quit pauses the app, sends OnApplicationQuit and raises
// EngineHost.QuitRequested.
using System;

namespace UnityEngine
{
	public class Application
	{
		internal static string _loadedLevelName = string.Empty;

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		/// <summary>The device language; the host may set it (default English).</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		/// <summary>The device's network; the host may set it (default Wi-Fi).</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The last scene loaded on its own (additive loads leave it).</summary>
		public static string loadedLevelName
		{
			get { return _loadedLevelName; }
		}

		/// <summary>At the end of the frame: destroys what is not kept by DontDestroyOnLoad and builds the scene.</summary>
		public static void LoadLevel(string name)
		{
			EngineHost.QueueLoad(name, false, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineHost.QueueLoad(name, true, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return EngineHost.QueueLoad(levelName, true, true);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			EngineHost.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			EngineHost.Quit();
		}

		internal static void Reset()
		{
			_loadedLevelName = string.Empty;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
