/*
 * Lazily creates the single shared registry, which owns the active PlayerProfile and persists it
 * as compact JSON under the "player" key in uFuga persistent storage. The constructor loads any
 * stored profile, applies its language and writes the profile straight back. It also subscribes to
 * application pause, so pausing saves the profile and resuming refreshes the session.
 */
using System;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class PlayerProfileRegistry
	{

		private PlayerProfile _activeProfile;
		private static PlayerProfileRegistry _instance;

		private PlayerProfileRegistry()
		{
			_activeProfile = new PlayerProfile() { Name = "LocalPlayer" };
			if (uFuga.Storage.persistent.Has("player"))
			{
				var playerSerialized = uFuga.Storage.persistent.GetString("player");
				try
				{
					var playerJson = JValue.Decode(playerSerialized);
					_activeProfile.Deserialize(playerJson);
					// The language chosen in Settings takes effect from the start after it was saved.
					if (!string.IsNullOrEmpty(_activeProfile.DesiredLanguage))
					{
						LanguageManager.Instance.SetPrimaryLanguage(_activeProfile.DesiredLanguage);
					}
				}
				catch (System.Exception ex)
				{
					// A decode or load error is only logged. The profile keeps whatever
					// Deserialize had set before the error, and the save below writes that state
					// back.
					Debug.LogError("Failed to load player profile: " + ex.Message);
				}
			}

			SaveProfiles();
			uFuga.Instance.onApplicationPause += this.OnApplicationPause;
		}

		private void OnApplicationPause(bool pPaused)
		{
			if (pPaused)
			{
				SaveProfiles();
			}
			else if (_activeProfile != null)
			{
				_activeProfile.RefreshSession();
			}
		}

		public void SaveProfiles()
		{
			var playerJson = _activeProfile.Serialize();

			var playerSerialized = playerJson.Encode(JValue.EncodeMode.Compact);

			uFuga.Storage.persistent.Set("player", playerSerialized);

			uFuga.Storage.persistent.Save();

			PlayerPrefs.Save();
		}

		public PlayerProfile ActiveProfile { get { return _activeProfile; } }

		public static PlayerProfileRegistry Instance
		{
			get
			{
				// The first access builds the registry, so that access performs the load and the
				// first save.
				if (_instance == null)
				{
					_instance = new PlayerProfileRegistry();
				}
				return _instance;
			}
		}

	}

}
