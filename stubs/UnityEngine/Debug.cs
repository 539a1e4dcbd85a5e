// Stand-in for the Unity engine's Debug: log lines go to standard output ("Warning: " and "Error: "
// prefixes); this is a release build; drawing and breaking do nothing.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + Text(message));
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void Break()
		{
		}

		private static string Text(object pMessage)
		{
			return pMessage == null ? "Null" : pMessage.ToString();
		}
	}
}
