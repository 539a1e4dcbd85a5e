// Stand-in for the Android utility plugin's EtceteraAndroidManager: the component whose static events carry
// the answers to alerts and prompts. EtceteraAndroid.PressAlertButton raises them.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action<string, string> twoFieldPromptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;
	public static event Action twoFieldPromptCancelledEvent;

	/// <summary>
	/// In this stub these static methods raise the events, called from
	/// EtceteraAndroid.PressAlertButton, not messages sent from native Android code to the
	/// component.
	/// </summary>
	internal static void RaiseAlertButtonClicked(string pLabel)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(pLabel);
		}
	}

	internal static void RaisePromptFinishedWithText(string pText)
	{
		if (promptFinishedWithTextEvent != null)
		{
			promptFinishedWithTextEvent(pText);
		}
	}

	internal static void RaiseTwoFieldPromptFinishedWithText(string pText1, string pText2)
	{
		if (twoFieldPromptFinishedWithTextEvent != null)
		{
			twoFieldPromptFinishedWithTextEvent(pText1, pText2);
		}
	}

	internal static void RaisePromptCancelled()
	{
		if (promptCancelledEvent != null)
		{
			promptCancelledEvent();
		}
	}

	internal static void RaiseTwoFieldPromptCancelled()
	{
		if (twoFieldPromptCancelledEvent != null)
		{
			twoFieldPromptCancelledEvent();
		}
	}
}
