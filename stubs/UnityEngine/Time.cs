// Stand-in for the Unity engine's Time: simulated time in frames of 1/60 s. time and deltaTime follow
// timeScale; realtimeSinceStartup advances 1/60 s a frame whatever the time scale.
namespace UnityEngine
{
	public class Time
	{
		internal const double FrameStep = 1.0 / 60.0;

		internal static double _time;
		internal static double _realtime;
		private static float _deltaTime = (float)FrameStep;
		private static float _timeScale = 1f;

		public static float time
		{
			get { return (float)_time; }
		}

		public static float deltaTime
		{
			get { return _deltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)_realtime; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance()
		{
			double step = FrameStep * _timeScale;
			_deltaTime = (float)step;
			_time += step;
			_realtime += FrameStep;
		}

		internal static void Reset()
		{
			_time = 0.0;
			_realtime = 0.0;
			_deltaTime = (float)FrameStep;
			_timeScale = 1f;
		}
	}
}
