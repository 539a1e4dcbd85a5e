using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Shows full-screen ads at given places in the menus, every so many visits.
	/// The ad network itself is not part of this build: this class holds a plain stand-in for it
	/// that shows nothing. The counting is real, and every call still ends in its callback.
	/// </summary>
	public class AdManager
	{
		public enum AdType { Interstitial }

		private static AdManager _instance = null;
		public static AdManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new AdManager();
				return _instance;
			}
		}

		/// <summary>
		/// Per-location countdown to the next ad, counted as OfferWallManager counts featured
		/// offers; held only in memory.
		/// </summary>
		private Dictionary<string, int> _showAdInvocationCounters = new Dictionary<string, int>();
		private string _appId;

		protected AdManager()
		{
		}

		public void Initialize(string pAppId, string pAppSignature)
		{
			_appId = pAppId;
		}

		/// <summary>
		/// With pStartCounter 3 and pHowOften 5, the third call at a location shows an ad and then
		/// every fifth call after it; a pHowOften of 0 shows none. pOnDone is called every time,
		/// after the ad (if any) has closed.
		/// </summary>
		public void ShowAdEveryXTimes(int pStartCounter, int pHowOften, string pLocation, AdType pType, Action pOnDone)
		{
			if (pHowOften != 0)
			{
				int counter = 0;
				if (!_showAdInvocationCounters.TryGetValue(pLocation, out counter))
				{
					counter = pStartCounter;
				}
				--counter;
				if (counter <= 0)
				{
					ShowAd(pType);
					counter = pHowOften;
				}
				_showAdInvocationCounters[pLocation] = counter;
			}

			if (pOnDone != null)
			{
				pOnDone();
			}
		}

		/// <summary>
		/// Stand-in for the ad network: there is no ad to show, so it closes at once.
		/// </summary>
		private void ShowAd(AdType pType)
		{
			Debug.Log(string.Format("Ad network stand-in (app id {0}): no {1} ad to show", _appId, pType));
		}
	}
}
