/*
 * Accepts every metrics call and discards it. Both Supports properties still return true, so
 * callers take the same timed-event and parameter paths as with FlurryMetricsManager, only without
 * any data being recorded.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
    public class DummyMetricsManager : MetricsManager
    {
        public DummyMetricsManager() : base()
        {
        }

        public override bool SupportsTimedEvents { get { return true; } }
        public override bool SupportsEventParameters { get { return true; } }

        public override void Initialize()
        {
        }

        public override void LogEvent(string pLogEvent)
        {
        }

        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
        }

        public override void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
        }

        public override void BeginTimedEvent(string pLogEvent)
        {
        }

        public override void EndTimedEvent(string pLogEvent)
        {
        }
    }
}
