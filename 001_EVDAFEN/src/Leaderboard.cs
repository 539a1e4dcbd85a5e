/*
 * Holds one leaderboard's entries in memory, kept sorted best-first by ScoreSortDirection and
 * capped at MaximumEntries. AddEntry is the only path that adds or changes scores. It merges by
 * player name unless multiple scores are allowed, re-sorts and truncates, then clears
 * HasReportedBestScore when the submitted score equals the best local entry's score. The report
 * flag starts true and goes back to true only through ResetReportStatus. PlatformIds maps build
 * profiles to per-platform leaderboard ids.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// This is a structure modeled on the APIs of OpenKit and GameCenter
    /// </summary>
    [System.Serializable]
    public class Leaderboard
    {
        public class Entry
        {
            public string PlayerName;
            public int Score;
            public bool IsLocalScore;
        }

        public enum SortDirection
        {
            HighToLow,
            LowToHigh
        }

        public string Id = string.Empty;
        public int MaximumEntries = 30;

        public UnityEngine.Texture2D IconTexture;

        protected List<Entry> _entries = new List<Entry>();

        public Leaderboard.SortDirection ScoreSortDirection;
        public bool AllowMultipleScoresPerUser = false;

        // This dictionary maps patform IDS to leader board ids
        public Dictionary<uFuga.BuildProfileId, string> PlatformIds = new Dictionary<uFuga.BuildProfileId, string>();
        
        // This is the ID used when localizing the name of the leaderboard
        public string NameStringID = string.Empty;

        /// <summary>
        /// Always looks up the AndroidRelease profile, whatever the running platform.
        /// </summary>
        public string LocalPlatformId
        {
            get
            {
                return GetIdForPlatform(uFuga.BuildProfileId.AndroidRelease);
            }
        }

        /// <summary>
        /// Returns null when no id is registered for the profile, because TryGetValue leaves the
        /// out value at its default.
        /// </summary>
        public string GetIdForPlatform(uFuga.BuildProfileId pEdition)
        {
            string platformId;
            PlatformIds.TryGetValue(pEdition, out platformId);
            return platformId;
        }

        protected bool _hasReportedBestScore = true;
        public bool HasReportedBestScore
        {
            get
            {
                return _hasReportedBestScore;
            }
        }

        public void ResetReportStatus()
        {
            _hasReportedBestScore = true;
        }

        public Entry GetBestScore()
        {
            if (_entries.Count > 0)
            {
                return _entries[0];
            }
            else
            {
                return null;
            }
        }

        public Entry GetBestLocalScore()
        {
            foreach (Entry entry in _entries)
            {
                if (entry.IsLocalScore)
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry with that name, which is that player's best because entries stay
        /// sorted. The fallback is the worst possible score for the direction.
        /// </summary>
        public int GetBestScoreByName(string pPlayerName)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.PlayerName == pPlayerName)
                {
                    return entry.Score;
                }
            }

            // Should return 0 if highscore, MaxValue if lowscore
            return ScoreSortDirection == SortDirection.HighToLow ? 0 : int.MaxValue;
        }

        /// <summary>
        /// Equal scores may end up in any order because List.Sort is not stable. Example: with
        /// MaximumEntries 30 and 31 entries, RemoveRange(30, 1) drops the single worst entry.
        /// </summary>
        private void SortAndTruncate()
        {
            if (ScoreSortDirection == SortDirection.HighToLow)
            {
                _entries.Sort((Entry a, Entry b) => { return b.Score - a.Score; });
            }
            else
            {
                _entries.Sort((Entry a, Entry b) => { return a.Score - b.Score; });
            }

            if (_entries.Count > this.MaximumEntries)
            {
                _entries.RemoveRange(this.MaximumEntries, _entries.Count - this.MaximumEntries);
            }
        }

        public void AddEntry(string name, int score, bool isLocal)
        {
            bool isNewEntry = true;

            if (!this.AllowMultipleScoresPerUser)
            {
                foreach (Entry entry in _entries)
                {
                    if (entry.PlayerName == name)
                    {
                        // Only a score as good or better replaces the player's best.
                        if (ScoreSortDirection == SortDirection.HighToLow ? score >= entry.Score : score <= entry.Score)
                        {
                            entry.Score = score;
                            entry.IsLocalScore = isLocal;
                        }
                        // Ties also replace the stored score and update IsLocalScore. Example with
                        // HighToLow: a stored 100 and a new 90 leaves 100, while a new 100 or 120
                        // overwrites it. In both cases no second entry is added.
                        isNewEntry = false;
                        break;
                    }
                }
            }

            if (isNewEntry)
            {
                Entry newEntry = new Entry();
                newEntry.PlayerName = name;
                newEntry.Score = score;
                newEntry.IsLocalScore = isLocal;

                _entries.Add(newEntry);
            }

            SortAndTruncate();

            // Checked after truncation and by value only, so the flag clears whenever the
            // submitted score equals the best remaining local score, whether or not this call
            // created or changed that entry.
            Entry bestLocal = GetBestLocalScore();
            if (bestLocal != null && bestLocal.Score == score)
            {
                _hasReportedBestScore = false;
            }
        }

        /// <summary>
        /// Exposes the live sorted list, not a copy; calling AddEntry while enumerating it makes
        /// the enumerator throw.
        /// </summary>
        public IEnumerable<Entry> AllEntries
        {
            get
            {
                return _entries;
            }
        }

        public string LocalizedName
        {
            get
            {
                return LanguageManager.Instance.GetText(this.NameStringID);
            }
        }
    }
}
