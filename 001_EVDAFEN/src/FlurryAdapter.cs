/*
 * Provides one shared analytics adapter. Its static constructor builds the Android implementation
 * and starts a session with the FlurryApiKey build variable. The base class keeps the last key
 * passed to OnStartSession(string), and the parameterless OnStartSession replays it, so a session
 * can be restarted without looking the key up again. Subclasses that override the string overload
 * must call the base to have the key stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public abstract class FlurryAdapter
    {
        private static GameObject	_gameObject;
        private static FlurryAdapter _instance;
        private string _apiKey = string.Empty;

        protected FlurryAdapter() 
        { 
        }
        
        /// <summary>
        /// Runs once, before the first use of Instance or any other static member. A missing build
        /// variable only logs an error and leaves no key stored.
        /// </summary>
        static FlurryAdapter()
        {
            _instance = new FlurryAdapterAndroid();
            if (_instance != null)
            {
                object key;
                // If the named value is not a string, the as cast yields null, and that null is
                // passed on as the key.
                if (uFuga.BuildVariables.TryGetNamed<string>("FlurryApiKey", out key))
                    _instance.OnStartSession(key as string);
                else
                    Debug.LogError("Flurry was initialized, but no API key is set; please create a build variable named FlurryApiKey");
            }
        }
        
        public static FlurryAdapter Instance
        {
            get
            {
                return _instance;
            }
        }

        public virtual void OnStartSession(string pApiKey)
        {
            _apiKey = pApiKey;
        }

        public void OnStartSession()
        {
            // Returns without doing anything when no key was stored, for example after the
            // missing-variable path in the static constructor.
            if (string.IsNullOrEmpty(_apiKey))
                return;
            OnStartSession(_apiKey);
        }

        public abstract void AcceptOffer(long pOfferId);

        public abstract void AddUserCookie(string pKey, string pValue);

        public abstract void ClearUserCookies();

        public abstract void DestroyBanner();

        public abstract void EndTimedEvent(string pEventName);

        public abstract float GetScreenDensity();

        public abstract void LaunchCatalogOnBannerClicked(bool pShouldLaunch);

        public abstract void LogEvent(string pLogEvent);
        
        public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters);

        public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters, bool pIsTimed);

        public abstract void LogEvent(string pLogEvent, bool pIsTimed);

        public abstract void OnEndSession();

        public abstract void OnError(string pErrorId, string pMessage, string pErrorClass);

        public abstract void OnPageView();

        public abstract void OpenCatalog(string pHookName);

        public abstract void RemoveOffer(long pOfferId);

        public abstract void SetAge(int pAge);

        public abstract void SetContinueSessionMillis(int pMilliseconds);

        public abstract void SetDefaultNoAdsMessage(string pMessage);

        public abstract void SetLogEnabled(bool pEnabled);

        public abstract void ShowBanner(string pHookName, int pLeftMargin, int pTopMargin);
    }
}
