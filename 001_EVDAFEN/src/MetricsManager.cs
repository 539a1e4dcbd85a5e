using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    /// <summary>
    /// Serves as a wrapper around analytics reporting frameworks.
    /// </summary>
    public abstract class MetricsManager
    {
        protected MetricsManager()
        {
        }

        private static MetricsManager _instance = null;
        public static MetricsManager Instance
        {
            get
            {
                // The getter does not call Initialize, so callers must call it themselves.
                if (_instance == null)
                    _instance = new FlurryMetricsManager();
                return _instance;
            }
        }

        public abstract void Initialize();

        /// <summary>
        /// If supported, return true here so uFuga knows to automatically report
        /// the time spent outside of sessions.
        /// </summary>
        public abstract bool SupportsTimedEvents{ get; }

		/// <summary>
		/// Return true if you support tracking event parameters.
		/// </summary>
		public abstract bool SupportsEventParameters{ get; }

		public abstract void LogEvent(string pLogEvent);

        public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters);

        public abstract void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters);

        public abstract void BeginTimedEvent(string pLogEvent);

        /// <summary>
        /// Ends a timed event by name, so the name must match the one given to BeginTimedEvent.
        /// </summary>
        public abstract void EndTimedEvent(string pLogEvent);
    }
}
