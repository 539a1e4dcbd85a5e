/*
 * Keeps one set of remotely configured game settings and saves them between runs: ad spot timings,
 * featured offers, an install reward, a more-games button and the latest live build version.
 * Preload first restores the last saved copy from persistent storage. It then either calls back at
 * once, or starts a coroutine that downloads JSON, applies it, stamps the time and build version,
 * saves, and then calls back. A single Serialize method maps every field in both directions, so
 * loading from storage, applying the server reply and saving all use the same keys.
 */
using System;
using System.Collections;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
    public class LiveSettingsManager
    {
        public static LiveSettingsManager Instance { get; private set; }

        public struct AdSpotSettings
        {
            public int First;
            public int Interval;

            internal void Serialize(SimpleJSerializer pSerializer)
            {
                pSerializer.Serialize("first", ref First);
                pSerializer.Serialize("interval", ref Interval);
            }
        }

        public struct InstallRewardSettings {
            public int Coins;
            public System.Collections.Generic.List<string> Items;

            internal void Serialize(SimpleJSerializer pSerializer) {
                pSerializer.Serialize("coins", ref Coins);
                pSerializer.Serialize<string>("items", ref Items);
            }
        }

        private int _lastUpdatedTimestamp;
        private int _daysBetweenUpdates;
        private string _lastInstalledVersionString;

        public bool ShowMoreGamesButton;
        public string MoreGamesURL;

        public AdSpotSettings Interstitials_PlayAgain;
        public AdSpotSettings Interstitials_Menu;
        public AdSpotSettings FeaturedOffers_PlayAgain;
        public AdSpotSettings FeaturedOffers_Menu;
        public InstallRewardSettings InstallReward;

        public VersionNumber LatestLiveVersion;

        private Action _loadedCallback;

        static LiveSettingsManager()
        {
            Instance = new LiveSettingsManager();
        }

        private LiveSettingsManager()
        {
        }

        /// <summary>
        /// A fetch happens in three cases: the running build is newer than the one recorded at the
        /// last successful fetch, no update interval is set (0, as on a first run with nothing
        /// stored), or the whole calendar days since the last fetch reach the interval. For
        /// example, a fetch stamped three days ago with callhome_freq 3 gives 3 &gt;= 3. Otherwise
        /// pCallback runs synchronously before Preload returns.
        /// </summary>
        public void Preload(Action pCallback)
        {
            // This must run first, because the version, interval and timestamp checked below come
            // from the stored copy.
            LoadFromStorage();

            bool versionChanged = new VersionNumber(_lastInstalledVersionString) < BuildVersion.Version;

            // Comparing the .Date values counts calendar days, so a fetch at 23:00 and a check at
            // 01:00 the next day already count as one day.
            if (versionChanged || _daysBetweenUpdates == 0 || (DateTime.Now.Date - DateTimeExtensions.FromUnixTime(_lastUpdatedTimestamp).Date).TotalDays >= _daysBetweenUpdates)
            {
                // We actually get the new stuff
                _loadedCallback = pCallback;
                LoadFromInternet();
            }
            else
            {
                // No new stuff. Carry on
                if (pCallback != null) pCallback();
            }
        }

        /// <summary>
        /// True when this build is not newer than the latest live version the server last reported.
        /// </summary>
        public bool IsLiveVersion
        {
            get { return BuildVersion.Version <= LatestLiveVersion; }
        }

        private void LoadFromInternet()
        {
            uFuga.Instance.StartCoroutine(LoadFromInternet_CR());
        }

        /// <summary>
        /// Waits for the download, then overwrites the settings only when the reply decodes to a
        /// JSON object. An empty reply, a non-object or an exception leaves the restored values in
        /// place. The saved callback runs in every case, so Preload callers always continue.
        /// </summary>
        private IEnumerator LoadFromInternet_CR()
        {
            string url = "https://settings.example/android-callhome.php";
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.text))
            {
                try
                {
                    JValue json = JSON.JValue.Decode(www.text);
                    if (json != null && json.IsObject)
                    {
                        Serialize(new SimpleJSerializer(json, SimpleJSerializer.SerializationMode.SerializeFromJSON));
                        // These are set after Serialize so the locally owned values win over any
                        // keys of the same name in the server reply.
                        _lastUpdatedTimestamp = (int)DateTime.Now.ToUnixTime();
                        _lastInstalledVersionString = BuildVersion.Version.ToString();

                        SaveToStorage();
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("LiveSettings: Server response did not decode to anything useful");
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("LiveSettings: Couldn't decode server response: " + e.Message);
                }
            }
            else
            {
                Debug.LogWarning("LiveSettings: Did not get a useful response from server");
            }

            // The callback is cleared after the call so a later fetch does not run it again.
            if (_loadedCallback != null)
            {
                _loadedCallback();
                _loadedCallback = null;
            }
        }

        private void LoadFromStorage()
        {
            string jsonString = uFuga.Storage.persistent.GetString("liveSettings");
            if (!string.IsNullOrEmpty(jsonString))
            {
                JSON.JValue json = JSON.JValue.Decode(jsonString);
                if (json != null && json.IsObject)
                {
                    Serialize(new SimpleJSerializer(json, SimpleJSerializer.SerializationMode.SerializeFromJSON));
                }
            }
        }

        private void SaveToStorage()
        {
            SimpleJSerializer jsonSerializer = new SimpleJSerializer(JSON.JValue.EmptyObject, SimpleJSerializer.SerializationMode.SerializeToJSON);
            Serialize(jsonSerializer);

            string jsonString = jsonSerializer.Object.Encode();
            uFuga.Storage.persistent.Set("liveSettings", jsonString);
        }

        /// <summary>
        /// The same key list drives both reading and writing, and the serializer's mode picks the
        /// direction. A setting added here is at once stored, saved and read from the server.
        /// </summary>
        private void Serialize(SimpleJSerializer pSerializer)
        {
            pSerializer.Serialize("_lastUpdated", ref _lastUpdatedTimestamp);
            pSerializer.Serialize("_lastInstalledVersion", ref _lastInstalledVersionString);

            pSerializer.Serialize("moregames", ref ShowMoreGamesButton);
            pSerializer.Serialize("moregames_url", ref MoreGamesURL);
            pSerializer.Serialize("callhome_freq", ref _daysBetweenUpdates);

            // The structs are fields, so their Serialize calls fill them in place; through a
            // property they would fill a temporary copy and lose the values.
            Interstitials_Menu.Serialize(pSerializer.GetChildSerializer("ads_menu"));
            Interstitials_PlayAgain.Serialize(pSerializer.GetChildSerializer("ads_pa"));
            FeaturedOffers_Menu.Serialize(pSerializer.GetChildSerializer("fo_menu"));
            FeaturedOffers_PlayAgain.Serialize(pSerializer.GetChildSerializer("fo_pa"));
            InstallReward.Serialize(pSerializer.GetChildSerializer("install_reward"));

            // VersionNumber travels as a string, so each direction converts it explicitly.
            if (pSerializer.Mode == SimpleJSerializer.SerializationMode.SerializeFromJSON)
            {
                string latestVersion = string.Empty;
                pSerializer.Serialize("latest_live_version", ref latestVersion);
                LatestLiveVersion = new VersionNumber(latestVersion);
            }
            else if (pSerializer.Mode == SimpleJSerializer.SerializationMode.SerializeToJSON)
            {
                string latestVersion = LatestLiveVersion.ToString();
                pSerializer.Serialize("latest_live_version", ref latestVersion);
            }
        }

    }
}
