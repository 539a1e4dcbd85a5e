/*
 * Keeps leaderboards registered by Id and has the platform subclass report scores whenever the
 * application pauses or quits. The constructor hooks uFuga's pause and quit events, then calls the
 * subclass's Initialize and then LoadLocalScores. Both hooks end in SaveLocalScores, which passes
 * through SubmitLocalScores to the abstract Report. Instance lazily creates a
 * DummyLeaderboardManager.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// Handles communication with leaderboard servers of varying platforms.
    /// 
    /// To use, simply call AddToScore and submit the changes. This manager 
    /// should take care of the transmission of values for you. Don't worry about
    /// signing in and out; the manager should handle that automatically when necessary.
    /// </summary>
    public abstract class LeaderboardManager
    {
        //============================================================
        #region Members

        private static LeaderboardManager	_instance = null;
        /// <summary>
        /// Keyed by each Leaderboard's Id and filled only through RegisterLeaderboard, which
        /// rejects duplicate ids.
        /// </summary>
        protected Dictionary<string, Leaderboard>	_leaderboards	= new Dictionary<string, Leaderboard>();

        #endregion

        //============================================================
        #region Properties

        /// <summary>
        /// Gets the singleton instance of the platform-specific LeaderboardManager
        /// implementation.
        /// </summary>
        public static LeaderboardManager	Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DummyLeaderboardManager();
                return		_instance;
            }
        }

        #endregion

        //============================================================
        #region Internal

        //------------------------------------------------------------

        protected LeaderboardManager()
        {
            // Subscribing happens before Initialize. Initialize runs before the derived
            // constructor body, so any setup a subclass does in its own constructor is not yet in
            // place when Initialize is called.
            uFuga.Instance.onApplicationPause += OnApplicationPaused;
            uFuga.Instance.onApplicationQuit += OnApplicationQuit;
            Initialize();
            LoadLocalScores();
        }

        //------------------------------------------------------------

        protected abstract void Initialize();
        protected abstract void Report();
        
        //------------------------------------------------------------

        private void OnApplicationPaused(bool pPaused)
        {
            // Only the move into pause saves; resuming, where the flag is false, does nothing.
            if (pPaused)
            {
                SaveLocalScores();
            }
        }

        //------------------------------------------------------------

        private void OnApplicationQuit()
        {
            SaveLocalScores();
        }

        #endregion

        //============================================================
        #region Public

        //------------------------------------------------------------

        public void LoadLocalScores()
        {
        }

        //------------------------------------------------------------

        public void SaveLocalScores()
        {
            // Saving consists only of submitting, so every pause or quit ends in a call to the
            // subclass's Report.
            SubmitLocalScores();
        }

        //------------------------------------------------------------

        public void SubmitLocalScores()
        {
            Report();
        }

        //------------------------------------------------------------

        public abstract void OpenLeaderboardDialog();
        public abstract void OpenLeaderboardDialog(string pLeaderboardId);

        //------------------------------------------------------------

        public Leaderboard GetLeaderboard(string pId)
        {
            Leaderboard lb = null;
            // A missing id is not an error: the lookup logs at INFO level and returns null, so
            // callers must check the result.
            if (!_leaderboards.TryGetValue(pId, out lb))
            {
                uDebug.Log(uDebug.Level.INFO, "Could not find a leaderboard with id: " + pId);
            }
            return lb;
        }

        //------------------------------------------------------------

        public void RegisterLeaderboard(Leaderboard pLeaderboard)
        {
            if (pLeaderboard == null)
                throw new ArgumentNullException("pLeaderboard");
            // Dictionary.Add throws ArgumentException when a leaderboard with the same Id is
            // already registered, and ArgumentNullException when Id is null.
            _leaderboards.Add(pLeaderboard.Id, pLeaderboard);
        }

        #endregion
    }
}
