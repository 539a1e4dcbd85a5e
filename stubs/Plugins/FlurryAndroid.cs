// Stand-in for the Flurry analytics plugin for Android (FlurryAndroid): every call is only recorded as a
// line in Log and printed ("Metrics: ..."); nothing is sent anywhere.
using System;
using System.Collections.Generic;

public class FlurryAndroid
{
	/// <summary>One line per call, e.g. "logEvent Name {k=v,k2=v2}" or "logEvent Name timed".</summary>
	public static List<string> Log = new List<string>();

	public static void onStartSession(string apiKey, bool initializeAppCircle, bool enableAds)
	{
		Record("onStartSession " + apiKey);
	}

	public static void onEndSession()
	{
		Record("onEndSession");
	}

	public static void setAge(int age)
	{
		Record("setAge " + age);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Record("logEvent " + eventName + (isTimed ? " timed" : string.Empty));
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
		Record("logEvent " + eventName + " {" + string.Join(",", pairs) + "}" + (isTimed ? " timed" : string.Empty));
	}

	public static void endTimedEvent(string eventName)
	{
		Record("endTimedEvent " + eventName);
	}

	public static void onPageView()
	{
		Record("onPageView");
	}

	public static void onError(string errorId, string message, string errorClass)
	{
		Record("onError " + errorId + " " + message + " " + errorClass);
	}

	private static void Record(string line)
	{
		Log.Add(line);
		Console.WriteLine("Metrics: " + line);
	}
}
