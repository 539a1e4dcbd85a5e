// Stand-in for the Unity engine's AndroidJavaObject: a Java object on the device. Answers the calls
// the game makes as an Android phone would - the activity, its Wi-Fi and telephony services, the
// Wi-Fi MAC address, the IMEI and the content resolver - with ids derived from the machine name, so
// they are stable on one machine. Unknown calls answer default(T).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The Java class this object is an instance of (or, for AndroidJavaClass, is).</summary>
		internal readonly string _javaClass;

		internal AndroidJavaObject(string pJavaClass)
		{
			_javaClass = pJavaClass;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			object result = null;
			switch (_javaClass + "." + methodName)
			{
				case "android.app.Activity.getSystemService":
					string service = args.Length > 0 ? args[0] as string : null;
					if (service == "wifi")
					{
						result = new AndroidJavaObject("android.net.wifi.WifiManager");
					}
					else if (service == "phone")
					{
						result = new AndroidJavaObject("android.telephony.TelephonyManager");
					}
					break;
				case "android.app.Activity.getContentResolver":
					result = new AndroidJavaObject("android.content.ContentResolver");
					break;
				case "android.net.wifi.WifiManager.getConnectionInfo":
					result = new AndroidJavaObject("android.net.wifi.WifiInfo");
					break;
				case "android.net.wifi.WifiInfo.getMacAddress":
					result = MacAddress();
					break;
				case "android.telephony.TelephonyManager.getDeviceId":
					result = Imei();
					break;
			}
			return result is ReturnType typed ? typed : default(ReturnType);
		}

		public void Dispose()
		{
		}

		/// <summary>Stable bytes for this machine and purpose.</summary>
		internal static byte[] DeviceBytes(string pPurpose)
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + pPurpose));
		}

		/// <summary>A locally administered unicast MAC, "aa:bb:cc:dd:ee:ff".</summary>
		private static string MacAddress()
		{
			byte[] bytes = DeviceBytes("mac");
			bytes[0] = (byte)((bytes[0] & 0xFC) | 0x02);
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < 6; i++)
			{
				if (i > 0)
				{
					text.Append(':');
				}
				text.Append(bytes[i].ToString("x2"));
			}
			return text.ToString();
		}

		/// <summary>15 digits: 14 from the hash and the Luhn check digit, as an IMEI has.</summary>
		private static string Imei()
		{
			byte[] bytes = DeviceBytes("imei");
			StringBuilder digits = new StringBuilder();
			for (int i = 0; i < 14; i++)
			{
				digits.Append((char)('0' + bytes[i] % 10));
			}
			int sum = 0;
			for (int i = 0; i < 14; i++)
			{
				int digit = digits[i] - '0';
				if (i % 2 == 1)
				{
					digit *= 2;
					if (digit > 9)
					{
						digit -= 9;
					}
				}
				sum += digit;
			}
			digits.Append((char)('0' + (10 - sum % 10) % 10));
			return digits.ToString();
		}
	}
}
