// Stand-in for the Android in-app billing plugin's IABAndroidManager: the component whose static events
// carry the billing answers. IABAndroid raises them on the main thread, on the frame loop.
using System;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void RaiseBillingSupported(bool pSupported)
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent(pSupported);
		}
	}

	internal static void RaisePurchaseSucceeded(string pProductId, string pPayload)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(pProductId, pPayload);
		}
	}

	internal static void RaisePurchaseFailed(string pProductId, string pReason)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(pProductId, pReason);
		}
	}

	internal static void RaiseTransactionsRestored()
	{
		if (transactionsRestoredEvent != null)
		{
			transactionsRestoredEvent();
		}
	}
}
