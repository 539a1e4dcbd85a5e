// Stand-in for the W3i offer-wall plugin for Android (W3iAndroid). Calls are recorded in Log; a featured
// offer always loads (answered on the next frame); showing prints "OFFERWALL: ..." and is counted; redeeming
// hands over, on the next frame, the balances credited since the last redeem (CreditForTest is what the
// offer provider's server would credit after the user completes an offer).
using System;
using System.Collections.Generic;
using System.Globalization;

public class W3iAndroid
{
	private static readonly List<W3iBalance> _credited = new List<W3iBalance>();

	/// <summary>One line per call, e.g. "init 123 '' Name com.example false" or "actionTaken 5".</summary>
	public static List<string> Log = new List<string>();

	/// <summary>How many times the featured offer or the offer wall was shown.</summary>
	public static int OffersShown { get; private set; }

	public static void init(int appId, string publisherUserId, string appName, string packageName, bool offerWallIsWideFormat)
	{
		Log.Add("init " + appId + " '" + publisherUserId + "' " + appName + " " + packageName + " " + offerWallIsWideFormat.ToString().ToLowerInvariant());
	}

	public static void cacheFeaturedOffer()
	{
		Log.Add("cacheFeaturedOffer");
		PluginAnswerPump.Queue(() => W3iAndroidManager.RaiseFeaturedOfferDidLoad(true));
	}

	public static void showFeaturedOffer()
	{
		Log.Add("showFeaturedOffer");
		OffersShown++;
		Console.WriteLine("OFFERWALL: featured offer shown");
	}

	public static void showOfferWall()
	{
		Log.Add("showOfferWall");
		OffersShown++;
		Console.WriteLine("OFFERWALL: offer wall shown");
	}

	public static void actionTaken(int actionId)
	{
		Log.Add("actionTaken " + actionId);
	}

	public static void redeemCurrency()
	{
		Log.Add("redeemCurrency");
		PluginAnswerPump.Queue(() =>
		{
			List<W3iBalance> balances = new List<W3iBalance>(_credited);
			_credited.Clear();
			W3iAndroidManager.RaiseRedeem(balances);
		});
	}

	/// <summary>Credits an amount of a currency, handed over by the next redeemCurrency.</summary>
	public static void CreditForTest(string currencyId, int amount)
	{
		_credited.Add(new W3iBalance { externalCurrencyId = currencyId, amount = amount.ToString(CultureInfo.InvariantCulture) });
	}
}
