using System;
using System.Security.Cryptography;
using UnityEngine;

namespace EVDAFEN
{
	public static class DeviceIdentity
	{
		private static string _macAddress = null;
		private static string _imei;
		private static string _androidId;
		
		private static AndroidJavaObject _currentActivity;
		
		private static AndroidJavaObject GetAndroidContext()
		{
			if (Application.isEditor)
				return null;
			
			if (_currentActivity == null)
			{
				var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				
				if (UnityPlayer != null)
				{
					_currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
			
			return _currentActivity;
		}
		
		private static AndroidJavaObject GetAndroidService(string pId)
		{
			if (Application.isEditor)
				return null;
			
			AndroidJavaObject context = GetAndroidContext();
			if (context != null)
			{
				return context.Call<AndroidJavaObject>("getSystemService", pId);
			}
			
			return null;
		}
		
		public static string MACAddress
		{
			get
			{
				if (_macAddress == null)
				{
					_macAddress = string.Empty;
	#if !UNITY_EDITOR
					try
					{
						using (AndroidJavaObject WifiManager = GetAndroidService("wifi"))
						{
							if (WifiManager != null)
							{
								_macAddress = WifiManager.Call<AndroidJavaObject>("getConnectionInfo")
												.Call<String>("getMacAddress");
							}
						}
					}
					catch (Exception pException)
					{
						Debug.LogError("Failed to fetch MAC address: " + pException.Message);
					}
	#endif
					if (_macAddress == null)
						_macAddress = string.Empty;
				}
								
				return _macAddress;
			}
		}
		
		public static string IMEI
		{
			get
			{
				if (_imei == null)
				{
					_imei = string.Empty;
	#if !UNITY_EDITOR
					try
					{
						using (AndroidJavaObject TelephonyManager = GetAndroidService("phone"))
						{
							if (TelephonyManager != null)
							{
								_imei = TelephonyManager.Call<String>("getDeviceId");
							}
						}
					}
					catch (Exception pException)
					{
						Debug.LogError("Failed to fetch IMEI: " + pException.Message);
					}
	#endif
					if (_imei == null)
						_imei = string.Empty;
				}
				
				return _imei;
			}
		}
		
		public static string AndroidId
		{
			get
			{
				if (_androidId == null)
				{
					_androidId = string.Empty;
	#if !UNITY_EDITOR
					try
					{
						using (var clsSecure = new AndroidJavaClass("android.provider.Settings$Secure"))
						{
							AndroidJavaObject context = GetAndroidContext();
							if (context != null && clsSecure != null)
							{
								_androidId = clsSecure.CallStatic<string>("getString", context.Call<AndroidJavaObject>("getContentResolver"),
									clsSecure.GetStatic<string>("ANDROID_ID"));
							}
						}
					}
					catch (Exception pException)
					{
						Debug.LogError("Failed to fetch Android ID: " + pException.Message);
					}
	#endif
					if (_androidId == null)
						_androidId = string.Empty;
				}
				
				return _androidId;
			}
		}
	}
}
