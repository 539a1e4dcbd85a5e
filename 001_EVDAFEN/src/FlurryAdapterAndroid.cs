/*
 * Forwards analytics calls from the shared adapter to the static FlurryAndroid plugin class. Event
 * logging, ending timed events, session start and end, errors, page views and age go to the
 * plugin. FlurryAdapter's static constructor creates this type, so FlurryAdapter.Instance is an
 * instance of this class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public class FlurryAdapterAndroid : FlurryAdapter
    {
        public FlurryAdapterAndroid() : base() 
        { 
        }

		public override void AcceptOffer(long pOfferId)
        {
            throw new System.NotImplementedException();
        }

        public override void AddUserCookie(string pKey, string pValue)
        {
            throw new System.NotImplementedException();
        }

        public override void ClearUserCookies()
        {
            throw new System.NotImplementedException();
        }

        public override void DestroyBanner()
        {
            throw new System.NotImplementedException();
        }

        public override void EndTimedEvent(string pEventName)
        {
            FlurryAndroid.endTimedEvent(pEventName);
        }

        public override float GetScreenDensity()
        {
            return 0;
        }

        public override void LaunchCatalogOnBannerClicked(bool pShouldLaunch)
        {
        }

        public override void LogEvent(string pLogEvent)
        {
            // Overloads without pIsTimed pass false for the timed flag; the overloads that take it
            // forward the caller's value unchanged.
            FlurryAndroid.logEvent(pLogEvent, false);
        }
        
        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
            FlurryAndroid.logEvent(pLogEvent, pParameters, false);
        }

        public override void LogEvent(string pLogEvent, bool pIsTimed)
        {
            FlurryAndroid.logEvent(pLogEvent, pIsTimed);
        }

        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters, bool pIsTimed)
        {
            // Parameters and the timed flag reach the plugin exactly as given; no copying or
            // checking of the dictionary happens here.
            FlurryAndroid.logEvent(pLogEvent, pParameters, pIsTimed);
        }

        public override void OnEndSession()
        {
            FlurryAndroid.onEndSession();
        }

        public override void OnError(string pErrorId, string pMessage, string pErrorClass)
        {
            FlurryAndroid.onError(pErrorId, pMessage, pErrorClass);
        }

        public override void OnPageView()
        {
            FlurryAndroid.onPageView();
        }

        public override void OnStartSession(string pApiKey)
        {
            // The base call comes first so the key is stored and the parameterless OnStartSession
            // can replay it. The plugin call then starts the session with both extra flags set to
            // false.
            base.OnStartSession(pApiKey);
            FlurryAndroid.onStartSession(pApiKey, false, false);
        }

        public override void OpenCatalog(string pHookName)
        {
            throw new System.NotImplementedException("OpenCatalog");
        }

        public override void RemoveOffer(long pOfferId)
        {
            throw new System.NotImplementedException("RemoveOffer");
        }

        public override void SetAge(int pAge)
        {
            FlurryAndroid.setAge(pAge);
        }

        public override void SetContinueSessionMillis(int pMilliseconds)
        {
        }

        public override void SetDefaultNoAdsMessage(string pMessage)
        {
        }

        public override void SetLogEnabled(bool pEnabled)
        {
        }

        public override void ShowBanner(string pHookName, int pLeftMargin, int pTopMargin)
        {
        }
    }
}
