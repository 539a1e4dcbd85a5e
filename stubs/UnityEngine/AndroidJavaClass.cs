// Stand-in for the Unity engine's AndroidJavaClass: a Java class on the device, for its static
// fields and methods. Answers UnityPlayer.currentActivity, Settings.Secure.ANDROID_ID and
// Settings.Secure.getString(resolver, "android_id") (16 hex digits derived from the machine name).
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			object result = null;
			if (_javaClass == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2
				&& args[0] is AndroidJavaObject resolver && resolver._javaClass == "android.content.ContentResolver"
				&& (args[1] as string) == "android_id")
			{
				byte[] bytes = DeviceBytes("android_id");
				StringBuilder text = new StringBuilder();
				for (int i = 0; i < 8; i++)
				{
					text.Append(bytes[i].ToString("x2"));
				}
				result = text.ToString();
			}
			return result is ReturnType typed ? typed : default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			object result = null;
			if (_javaClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				result = new AndroidJavaObject("android.app.Activity");
			}
			else if (_javaClass == "android.provider.Settings$Secure" && fieldName == "ANDROID_ID")
			{
				result = "android_id";
			}
			return result is FieldType typed ? typed : default(FieldType);
		}
	}
}
