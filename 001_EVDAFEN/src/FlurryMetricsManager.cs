/*
 * Forwards metrics calls one-to-one to the FlurryAdapter singleton. There is no separate start
 * call: BeginTimedEvent is LogEvent with a trailing true, and EndTimedEvent closes the event by
 * name, so both calls must use the same event name.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
    public class FlurryMetricsManager : MetricsManager
    {
        public FlurryMetricsManager() : base()
        {
        }

        public override bool SupportsTimedEvents { get { return true; } }
        public override bool SupportsEventParameters { get { return true; } }

        public override void Initialize()
        {
            // The Equals result is discarded; reading Instance is what creates the singleton
            // before the first event.
            FlurryAdapter.Instance.Equals(null); // Invoke singleton constructor
        }

        public override void LogEvent(string pLogEvent)
        {
            FlurryAdapter.Instance.LogEvent(pLogEvent);
        }

        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
            FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters);
        }

        public override void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
            FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters, true);
        }

        public override void BeginTimedEvent(string pLogEvent)
        {
            FlurryAdapter.Instance.LogEvent(pLogEvent, true);
        }

        public override void EndTimedEvent(string pLogEvent)
        {
            FlurryAdapter.Instance.EndTimedEvent(pLogEvent);
        }
    }
}
