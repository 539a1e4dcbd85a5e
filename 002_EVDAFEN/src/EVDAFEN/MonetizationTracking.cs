/*
 * Reports an install by posting a form to a fixed address. The form holds the device's IMEI,
 * Android ID and MAC address, plus a flag for whether the active profile is playing for the first
 * time. The response is only logged.
 */
using UnityEngine;

namespace EVDAFEN
{
	public static class MonetizationTracking
	{
		private const string TrackInstallUrl = "https://tracking.example/game/track-install.php";
		
		public static void TrackInstall()
		{
			// Nothing is sent from the editor.
			if (Application.isEditor)
				return;
			if (string.IsNullOrEmpty(TrackInstallUrl))
				return;
			
			WWWForm form = new WWWForm();
			form.AddField("i", DeviceIdentity.IMEI); // IMEI
			form.AddField("a", DeviceIdentity.AndroidId); // android ID
			form.AddField("m", DeviceIdentity.MACAddress); // mac address
			form.AddField("f", PlayerProfileRegistry.Instance.ActiveProfile.IsFirstTimePlaying ? "1" : "0"); // first time playing?
			
			uFuga.Instance.HTTPRequest(TrackInstallUrl, form, delegate(WWW pWWW)
			{
				Debug.Log("HTTP response: " + pWWW.text);
			});
		}
	}
}
