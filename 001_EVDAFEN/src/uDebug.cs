using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Leveled logging for the platform code, written through the engine's Debug log.
	/// </summary>
	public static class uDebug
	{
		public enum Level { INFO, WARNING, ERROR }

		public static void Info(string pMessage)
		{
			Log(Level.INFO, pMessage);
		}

		/// <summary>
		/// The message is a format string only when arguments are given, so text with braces can
		/// be logged as it is.
		/// </summary>
		public static void Log(Level pLevel, string pMessage, params object[] pArgs)
		{
			string text = (pArgs != null && pArgs.Length > 0) ? string.Format(pMessage, pArgs) : pMessage;
			switch (pLevel)
			{
			case Level.WARNING:
				Debug.LogWarning(text);
				break;
			case Level.ERROR:
				Debug.LogError(text);
				break;
			default:
				Debug.Log(text);
				break;
			}
		}
	}
}
