// Stand-in for the W3i offer-wall plugin's W3iAndroidManager: the component whose static events carry the
// offer wall's answers. W3iAndroid raises them on the main thread, on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class W3iAndroidManager : MonoBehaviour
{
	public static event Action<List<W3iBalance>> onRedeemEvent;
	public static event Action<bool> featuredOfferDidLoadEvent;

	internal static void RaiseRedeem(List<W3iBalance> pBalances)
	{
		if (onRedeemEvent != null)
		{
			onRedeemEvent(pBalances);
		}
	}

	internal static void RaiseFeaturedOfferDidLoad(bool pLoaded)
	{
		if (featuredOfferDidLoadEvent != null)
		{
			featuredOfferDidLoadEvent(pLoaded);
		}
	}
}
