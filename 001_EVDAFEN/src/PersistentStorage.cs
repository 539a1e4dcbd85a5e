/*
 * Keeps string key/value pairs in an in-memory dictionary under a named storage key, optionally
 * mirrored to PlayerPrefs. With persistence on, the constructor loads earlier values and each Set
 * writes its value at once. Save runs on application pause and on quit, and rewrites every value
 * plus an index of key names. Each stored value is prefixed with a HashUtility.MD5Sum hash of
 * secretKey, key and value, and Load drops and logs entries whose hash does not match. With
 * persistence off, PlayerPrefs is never touched and values last only as long as the instance.
 */
using System.Collections.Generic;

using UnityEngine;

namespace EVDAFEN
{
    /// <summary>
    /// Saved variables between sessions
    /// </summary>
    public class PersistentStorage
    {
        private string _storageKey;
        /// <summary>
        /// Decides whether PlayerPrefs is read and written at all; it cannot change after
        /// construction.
        /// </summary>
        private bool _keepBetweenSessions;
        private Dictionary<string, string> _variables;

		// Default secret key (only stored on device - not really secure nor a reliable way of keeping persisted variables intact, but atleast a start).
		// It should be changed according to the game.
		private string secretKey = "<persistent-storage-secret>";

        public PersistentStorage(string pStorageKey)
            : this(pStorageKey, false)
        {
        }

        /// <summary>
        /// Load runs before the pause and quit handlers are attached, so the dictionary is filled
        /// before any Save can run.
        /// </summary>
        public PersistentStorage(string pStorageKey, bool pKeepBetweenSessions)
        {
			if (secretKey == "secret")
			{
				uDebug.Log(uDebug.Level.WARNING, "Please change the secret key for the persistent storage system (see PersistentStorage.cs)!");
			}

            _storageKey = pStorageKey;
            _keepBetweenSessions = pKeepBetweenSessions;

            _variables = new Dictionary<string, string>();

            Load();

            uFuga.Instance.onApplicationPause += OnApplicationPause;
            uFuga.Instance.onApplicationQuit += OnApplicationQuit;
        }

        public string StorageKey
        {
            get
            {
                return _storageKey;
            }
        }

        public bool Has(string id)
        {
            return _variables.ContainsKey(id);
        }

        /// <summary>
        /// Set a variable
        /// </summary>
        public void Set(string id, object value)
        {
            Set(id, value, true);
        }

        /// <summary>
        /// Set a variable, with the option to not overwrite when a known value exists
        /// </summary>
        public void Set(string id, object value, bool overwrite)
        {
            // With overwrite false an existing value is kept, yet that value is still written back
            // to PlayerPrefs when persistence is on. value must not be null, because ToString is
            // called on it; numbers are formatted in the current culture.
            if (!Has(id) || overwrite)
            {
                _variables[id] = value.ToString();
            }

            if (_keepBetweenSessions)
            {
                SaveValue(id);
            }
        }

        public string GetString(string id)
        {
            if (Has(id))
            {
                return _variables[id];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing key or an empty string gives 0; any other non-integer text makes int.Parse
        /// throw FormatException.
        /// </summary>
        public int GetInt(string id)
        {
            string asString = GetString(id);
            if (string.IsNullOrEmpty(asString))
            {
                return 0;
            }

            return int.Parse(asString);
        }

        /// <summary>
        /// Works like GetInt; float.Parse reads the text in the current culture, which matches how
        /// Set formatted it under the same culture.
        /// </summary>
        public float GetFloat(string id)
        {
            string asString = GetString(id);
            if (string.IsNullOrEmpty(asString))
            {
                return 0.0f;
            }

            return float.Parse(asString);
        }

        /// <summary>
        /// A missing key gives false, because the empty string is not "true". The comparison
        /// ignores case, so the "True" stored by Set for a bool reads back as true.
        /// </summary>
        public bool GetBool(string id)
        {
            return GetString(id).ToLower() == "true";
        }

        /// <summary>
        /// Deletes all variables persisted so far
        /// </summary>
        public void Delete()
        {
            // Removes each value's PlayerPrefs entry but leaves the key index in place until the
            // next Save rewrites it from the now empty dictionary.
            if (_keepBetweenSessions)
            {
                foreach (KeyValuePair<string, string> kvp in _variables)
                {
                    PlayerPrefs.DeleteKey(GetSaveKey(kvp.Key));
                }
            }

            _variables = new Dictionary<string, string>();
        }

        public void Delete(string id)
        {
            if (!Has(id))
            {
                return;
            }

            if (_keepBetweenSessions)
            {
                PlayerPrefs.DeleteKey(GetSaveKey(id));
            }

            _variables.Remove(id);
        }

        public void Save()
        {
            if (!_keepBetweenSessions)
            {
                return;
            }

            // The index is the keys in dictionary order, each followed by '%', e.g.
            // "coins%level%". Load splits on '%', so keys must not contain it.
            string allKeys = string.Empty;

            foreach (KeyValuePair<string, string> kvp in _variables)
            {
                SaveValue(kvp.Key);
                allKeys += kvp.Key + "%";
            }

            PlayerPrefs.SetString("_fps_allkeys_" + _storageKey, allKeys);
        }

        /// <summary>
        /// The value is stored under fps_&lt;storageKey&gt;_&lt;key&gt; as
        /// "&lt;hash&gt;|&lt;value&gt;", with the hash taken over secretKey, key and value joined
        /// in that order. pKey must already be in the dictionary.
        /// </summary>
        private void SaveValue(string pKey)
        {
			string hashInput = string.Format("{0}{1}{2}", secretKey, pKey, _variables[pKey]);
			string hash = EVDAFEN.HashUtility.MD5Sum(hashInput);
            PlayerPrefs.SetString(GetSaveKey(pKey), hash + "|" + _variables[pKey]);
        }

        private void Load()
        {
            if (!_keepBetweenSessions)
            {
                return;
            }

            string allKeysKey = "_fps_allkeys_" + _storageKey;

            if (PlayerPrefs.HasKey(allKeysKey))
            {
                string allKeysString = PlayerPrefs.GetString(allKeysKey);
                // The trailing '%' yields an empty last name; its save key is normally absent, so
                // the HasKey check skips it.
                string[] allKeys = allKeysString.Split('%');

                foreach (string key in allKeys)
                {
                    if (PlayerPrefs.HasKey(GetSaveKey(key)))
                    {
                        string hashAndValue = PlayerPrefs.GetString(GetSaveKey(key));

                        string savedHash;
                        string value;
                        string computedHash;
                        int separatorIndex = hashAndValue.IndexOf('|');
                        // The text is split at the first '|'. With no '|', or with one at index 0,
                        // both hashes are empty and compare equal, so the whole string is accepted
                        // as the value without a hash check.
                        if (separatorIndex > 0)
                        {
                            savedHash = hashAndValue.Substring(0, separatorIndex);
                            value = hashAndValue.Substring(separatorIndex + 1);
                            string hashInput = string.Format("{0}{1}{2}", secretKey, key, value);
                            computedHash = EVDAFEN.HashUtility.MD5Sum(hashInput);
                        }
                        else
                        {
                            savedHash = string.Empty;
                            computedHash = string.Empty;
                            value = hashAndValue;
                        }

                        if (computedHash == savedHash)
                        {
                            // Assume success - the data found matches the encryption at the save location
                            _variables.Add(key, value);
                        }
                        else
                        {
                            Debug.LogWarning("Saved and generated hash did not match for: " + key + ". Could be the result of cheat");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the PlayerPrefs save key for a particular variable ID
        /// </summary>
        private string GetSaveKey(string id)
        {
            return "fps_" + _storageKey + "_" + id;
        }

        /// <summary>
        /// Returns all variables stored
        /// </summary>
        public Dictionary<string, string> GetAll()
        {
            // Returns the live dictionary, so edits made through it change what the getters read,
            // and they reach PlayerPrefs only at the next Save.
            return _variables;
        }

        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                Save();
            }
        }

        void OnApplicationQuit()
        {
            Save();
        }
    }
}
