// Stand-in for the Unity engine's Random: one shared System.Random whose seed can be set (for tests).
namespace UnityEngine
{
	public static class Random
	{
		private static int _seed = System.Environment.TickCount;
		private static System.Random _random = new System.Random(_seed);

		/// <summary>Setting the seed restarts the sequence, so a run can be repeated.</summary>
		public static int seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				_random = new System.Random(value);
			}
		}

		/// <summary>A float from 0 to 1, both included.</summary>
		public static float value
		{
			get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int from min (included) to max (excluded); min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return _random.Next(min, max);
		}
	}
}
