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
		return UnixEpoch.AddSeconds(unixTime);
	}
	
	public static long ToUnixTime(this DateTime date)
	{
		// Dates given in local time are compared with the UTC epoch without conversion.
		return Convert.ToInt64((date - UnixEpoch).TotalSeconds);
	}
}
