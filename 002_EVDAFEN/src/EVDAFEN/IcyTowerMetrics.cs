/*
 * Sends game metrics through MetricsManager and attaches player profile values to every event when
 * the manager supports parameters. The overloads that take extra parameters throw
 * NotSupportedException when the manager lacks parameter support. Both BeginTimedEvent overloads
 * also throw when it lacks timed events. The parameterless LogEvent instead falls back to a bare
 * event. Common parameters are read from the active profile at call time, so each event reflects
 * the profile as it is then.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    public static class IcyTowerMetrics
    {
        /// <summary>
        /// Bucket widths that group counts into coarse bands of 50.
        /// </summary>
        private const int FloorGroupSize = 50;
        private const int TimesPlayedGroupSize = 50;
        private const int LevelGroupSize = 50;

        public static void LogEvent(string pEvent)
        {
            if (MetricsManager.Instance.SupportsEventParameters)
            {
                MetricsManager.Instance.LogEvent(pEvent, CommonParameters);
            }
            else
            {
                MetricsManager.Instance.LogEvent(pEvent);
            }
        }

        public static void LogEvent(string pEvent, Dictionary<string, string> pExtraParameters)
        {
            if (!MetricsManager.Instance.SupportsEventParameters)
            {
                throw new NotSupportedException("Parameters are not supported with the current metrics manager");
            }

            // CommonParameters builds a new dictionary on each read, so merging into it carries no
            // extra parameters over to later events.
            Dictionary<string, string> allParameters = CommonParameters;
            allParameters.InplaceMerge(pExtraParameters);
            MetricsManager.Instance.LogEvent(pEvent, allParameters);
        }

        public static void BeginTimedEvent(string pEvent)
        {
            if (!MetricsManager.Instance.SupportsTimedEvents)
            {
                throw new NotSupportedException("Timed events are not supported with the current metrics manager");
            }
            
            if (!MetricsManager.Instance.SupportsEventParameters)
            {
                MetricsManager.Instance.BeginTimedEvent(pEvent);
            }
            else
            {
                MetricsManager.Instance.BeginTimedEvent(pEvent, CommonParameters);
            }
        }

        public static void BeginTimedEvent(string pEvent, Dictionary<string, string> pExtraParameters)
        {
            if (!MetricsManager.Instance.SupportsTimedEvents)
            {
                throw new NotSupportedException("Timed events are not supported with the current metrics manager");
            }

            if (!MetricsManager.Instance.SupportsEventParameters)
            {
                throw new NotSupportedException("Parameters are not supported with the current metrics manager");
            }

            Dictionary<string, string> allParameters = CommonParameters;
            allParameters.InplaceMerge(pExtraParameters);
            MetricsManager.Instance.BeginTimedEvent(pEvent, allParameters);
        }

        /// <summary>
        /// No capability check is made here; the name goes straight to the manager.
        /// </summary>
        public static void EndTimedEvent(string pEvent)
        {
            MetricsManager.Instance.EndTimedEvent(pEvent);
        }

        private static Dictionary<string, string> CommonParameters
        {
            get
            {
                PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

                Dictionary<string, string> commonParameters = new Dictionary<string, string>();
                commonParameters.Add("User_Status", profile.IsPayingUser ? "Paying" : "Non_Paying");
                // The integer division runs before the float cast, so RoundToInt receives a whole
                // number and the result drops to a multiple of 50. A best floor of 137 gives 137 /
                // 50 = 2, reported as "100".
                commonParameters.Add("Best_Floor", (UnityEngine.Mathf.RoundToInt((float)(profile.AlltimeHighestFloor / FloorGroupSize)) * FloorGroupSize).ToString());
                commonParameters.Add("Times_Played", (UnityEngine.Mathf.RoundToInt((float)(profile.AlltimeTimesPlayed / TimesPlayedGroupSize)) * TimesPlayedGroupSize).ToString());
                commonParameters.Add("Player_Level", profile.PlayerLevel.ToString());
                commonParameters.Add("Touch_Control", profile.UseTouchControl.ToString());
                return commonParameters;
            }
        }
    }
}
