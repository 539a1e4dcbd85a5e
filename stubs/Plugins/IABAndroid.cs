// Stand-in for the Android in-app billing plugin (IABAndroid, Google Play billing). It answers every
// purchase and restore as NOT paid, on the next frame: purchaseFailedEvent(id, "billing unavailable") and
// transactionsRestoredEvent() with nothing restored. Only a test's own AnswerPaidForTest(true) makes it
// answer paid.
using System.Collections.Generic;

public class IABAndroid
{
	private static bool _answerPaid;
	private static readonly List<string> _testPurchases = new List<string>();

	/// <summary>The key passed to init.</summary>
	public static string PublicKey { get; private set; }

	/// <summary>The value passed to enableLogging.</summary>
	public static bool LoggingEnabled { get; private set; }

	public static void init(string publicKey)
	{
		PublicKey = publicKey;
		bool supported = _answerPaid;
		PluginAnswerPump.Queue(() => IABAndroidManager.RaiseBillingSupported(supported));
	}

	public static void enableLogging(bool shouldEnable)
	{
		LoggingEnabled = shouldEnable;
	}

	public static void purchaseProduct(string productId)
	{
		if (_answerPaid)
		{
			_testPurchases.Add(productId);
			PluginAnswerPump.Queue(() => IABAndroidManager.RaisePurchaseSucceeded(productId, "test-payload"));
		}
		else
		{
			PluginAnswerPump.Queue(() => IABAndroidManager.RaisePurchaseFailed(productId, "billing unavailable"));
		}
	}

	public static void restoreTransactions()
	{
		List<string> restored = _answerPaid ? new List<string>(_testPurchases) : new List<string>();
		PluginAnswerPump.Queue(() =>
		{
			foreach (string productId in restored)
			{
				IABAndroidManager.RaisePurchaseSucceeded(productId, "test-payload");
			}
			IABAndroidManager.RaiseTransactionsRestored();
		});
	}

	/// <summary>
	/// For tests only: true makes later purchases succeed (and restores re-announce them); false goes back
	/// to answering not paid and forgets the test purchases.
	/// </summary>
	public static void AnswerPaidForTest(bool paid)
	{
		_answerPaid = paid;
		if (!paid)
		{
			_testPurchases.Clear();
		}
	}
}
