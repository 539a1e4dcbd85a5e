using System;
using EVDAFEN.JSON;
using UnityEngine;

public static class DateTimeExtensions
{
	/// <summary>
	/// Built on every access; DateTimeKind.Utc makes Unix conversions independent of local time.
	/// </summary>
	public static DateTime UnixEpoch { get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); } }
	
	public static DateTime FromJsonUnixTime(this JValue jsonUnixTime)
	{
		if (jsonUnixTime.IsNull)
			return UnixEpoch;
		else
			return FromUnixTime((int)jsonUnixTime);
	}
	
	public static DateTime FromUnixTime(this long unixTime)
	{
		// Given back in local time, as the callers compare it with DateTime.Now.
		return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
	}
	
	public static long ToUnixTime(this DateTime date)
	{
		// Dates given in local time are converted to UTC before they are compared with the epoch.
		return Convert.ToInt64((date.ToUniversalTime() - UnixEpoch).TotalSeconds);
	}
}
