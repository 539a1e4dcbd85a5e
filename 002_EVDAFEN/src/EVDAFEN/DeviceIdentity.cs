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
				var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				
				if (unityPlayer != null)
				{
					_currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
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
						using (AndroidJavaObject wifiManager = GetAndroidService("wifi"))
						{
							if (wifiManager != null)
							{
								_macAddress = wifiManager.Call<AndroidJavaObject>("getConnectionInfo")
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
						using (AndroidJavaObject telephonyManager = GetAndroidService("phone"))
						{
							if (telephonyManager != null)
							{
								_imei = telephonyManager.Call<String>("getDeviceId");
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
