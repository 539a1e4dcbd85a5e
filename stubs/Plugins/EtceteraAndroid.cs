// Stand-in for the Android utility plugin's EtceteraAndroid: native alerts, text prompts and the review
// prompt. An alert or prompt is printed ("ALERT: ...") and stays pending until the host or a test answers it
// with PressAlertButton; the review calls print "REVIEW: ..." and are counted, nothing else is shown.
using System;

public class EtceteraAndroid
{
	private enum PendingKind
	{
		Alert,
		Prompt,
		TwoFieldPrompt
	}

	private static PendingKind _pendingKind;
	private static string _promptText1;
	private static string _promptText2;

	/// <summary>The buttons of the alert or prompt on screen, positive first; null when none.</summary>
	public static string[] PendingAlertButtons { get; private set; }
	public static string PendingAlertTitle { get; private set; }
	public static string PendingAlertMessage { get; private set; }

	/// <summary>How many times the review prompt was asked for (askForReview and askForReviewNow).</summary>
	public static int ReviewRequests { get; private set; }

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(PendingKind.Alert, title, message, new string[] { positiveButton });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(PendingKind.Alert, title, message, new string[] { positiveButton, negativeButton });
	}

	public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
	{
		Show(PendingKind.Prompt, title, message, new string[] { positiveButton, negativeButton });
		_promptText1 = promptText;
	}

	public static void showAlertPromptWithTwoFields(string title, string message, string promptHintOne, string promptTextOne, string promptHintTwo, string promptTextTwo, string positiveButton, string negativeButton)
	{
		Show(PendingKind.TwoFieldPrompt, title, message, new string[] { positiveButton, negativeButton });
		_promptText1 = promptTextOne;
		_promptText2 = promptTextTwo;
	}

	/// <summary>
	/// Answers the pending alert or prompt by pressing the button with that exact label. An alert raises
	/// alertButtonClickedEvent(label); a prompt's positive button raises promptFinishedWithTextEvent /
	/// twoFieldPromptFinishedWithTextEvent with the prompt's texts, its negative button promptCancelledEvent /
	/// twoFieldPromptCancelledEvent. Returns false when nothing is pending or no button has that label.
	/// </summary>
	public static bool PressAlertButton(string label)
	{
		if (PendingAlertButtons == null || Array.IndexOf(PendingAlertButtons, label) < 0)
		{
			return false;
		}

		PendingKind kind = _pendingKind;
		bool positive = PendingAlertButtons[0] == label;
		string text1 = _promptText1;
		string text2 = _promptText2;
		PendingAlertButtons = null;
		PendingAlertTitle = null;
		PendingAlertMessage = null;
		_promptText1 = null;
		_promptText2 = null;

		if (kind == PendingKind.Alert)
		{
			EtceteraAndroidManager.RaiseAlertButtonClicked(label);
		}
		else if (kind == PendingKind.Prompt && positive)
		{
			EtceteraAndroidManager.RaisePromptFinishedWithText(text1);
		}
		else if (kind == PendingKind.TwoFieldPrompt && positive)
		{
			EtceteraAndroidManager.RaiseTwoFieldPromptFinishedWithText(text1, text2);
		}
		else if (kind == PendingKind.Prompt)
		{
			EtceteraAndroidManager.RaisePromptCancelled();
		}
		else
		{
			EtceteraAndroidManager.RaiseTwoFieldPromptCancelled();
		}
		return true;
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string packageName, bool isAmazonAppStore)
	{
		ReviewRequests++;
		Console.WriteLine("REVIEW: ask for a review after " + launchesUntilPrompt + " launches, every " + hoursBetweenPrompts + " hours: " + title + " | " + message);
	}

	public static void askForReviewNow(string title, string message, string packageName, bool isAmazonAppStore)
	{
		ReviewRequests++;
		Console.WriteLine("REVIEW: ask for a review now: " + title + " | " + message);
	}

	public static void resetAskForReview()
	{
		Console.WriteLine("REVIEW: reset");
	}

	private static void Show(PendingKind pKind, string pTitle, string pMessage, string[] pButtons)
	{
		_pendingKind = pKind;
		PendingAlertTitle = pTitle;
		PendingAlertMessage = pMessage;
		PendingAlertButtons = pButtons;
		_promptText1 = null;
		_promptText2 = null;

		string line = "ALERT: " + pTitle + " | " + pMessage + " |";
		foreach (string button in pButtons)
		{
			line += " [" + button + "]";
		}
		Console.WriteLine(line);
	}
}
