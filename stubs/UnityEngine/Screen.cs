// Stand-in for the Unity engine's Screen: a 480 x 800 portrait phone screen at 160 dpi unless the host
// sets another size (EngineHost.ScreenWidth/ScreenHeight).
namespace UnityEngine
{
	public class Screen
	{
		internal static int _width = 480;
		internal static int _height = 800;

		public static int width
		{
			get { return _width; }
		}

		public static int height
		{
			get { return _height; }
		}

		public static float dpi
		{
			get { return 160f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			_width = 480;
			_height = 800;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
