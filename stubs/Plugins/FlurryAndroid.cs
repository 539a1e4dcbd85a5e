// Stand-in for the Flurry analytics plugin for Android (FlurryAndroid): every call is only recorded as a
// line in Log; nothing is sent anywhere.
using System.Collections.Generic;

public class FlurryAndroid
{
	/// <summary>One line per call, e.g. "logEvent Name {k=v,k2=v2}" or "logEvent Name timed".</summary>
	public static List<string> Log = new List<string>();

	public static void onStartSession(string apiKey, bool initializeAppCircle, bool enableAds)
	{
		Log.Add("onStartSession " + apiKey);
	}

	public static void onEndSession()
	{
		Log.Add("onEndSession");
	}

	public static void setAge(int age)
	{
		Log.Add("setAge " + age);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Log.Add("logEvent " + eventName + (isTimed ? " timed" : string.Empty));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
		}
		Log.Add("logEvent " + eventName + " {" + string.Join(",", pairs) + "}" + (isTimed ? " timed" : string.Empty));
	}

	public static void endTimedEvent(string eventName)
	{
		Log.Add("endTimedEvent " + eventName);
	}

	public static void onPageView()
	{
		Log.Add("onPageView");
	}

	public static void onError(string errorId, string message, string errorClass)
	{
		Log.Add("onError " + errorId + " " + message + " " + errorClass);
	}
}
