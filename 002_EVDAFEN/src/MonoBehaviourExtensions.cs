using UnityEngine;
using System;

/// <summary>
/// Some Unity 3.4 functions are broken. Mainly the invoke methods, like yield return new WaitForSeconds(t).
/// This script allows to use the normal versions and counts down manually.
/// </summary>
public static class MonoBehaviourExtensions
{
	/// <summary>
	/// Invokes the given message after given seconds. Uses realtime.
	/// </summary>
	/// <param name="pMonoBehaviour">Target object.</param>
	/// <param name="pMessage">Message to call.</param>
	/// <param name="pSeconds">Seconds to wait.</param>
	public static void InvokeRealtime(this MonoBehaviour pMonoBehaviour, string pMessage, float pSeconds)
	{
		// Both arguments are checked before any component lookup, so a null target or message
		// fails fast instead of adding a helper component.
		if (pMonoBehaviour == null) throw new ArgumentNullException("pMonoBehaviour");
		if (pMessage == null) throw new ArgumentNullException("pMessage");
		// One helper component per target script and message pair; calling again with the same
		// pair reuses it rather than stacking a second timer.
		var behaviour = GetOrCreateBehaviour(pMonoBehaviour, pMessage);
		behaviour.InvokeRealtime(pMonoBehaviour, pMessage, pSeconds);
	}

	/// <summary>
	/// Cancels an invoked message.
	/// </summary>
	/// <param name="pMonoBehaviour">Target object.</param>
	/// <param name="pMessage">Message to cancel.</param>
	public static void CancelInvokeRealtime(this MonoBehaviour pMonoBehaviour, string pMessage)
	{
		if (pMonoBehaviour == null) throw new ArgumentNullException("pMonoBehaviour");
		if (pMessage == null) throw new ArgumentNullException("pMessage");
		var behaviour = GetBehaviour(pMonoBehaviour, pMessage);
		if (behaviour != null)
			behaviour.CancelInvokeRealtime();
	}

	/// <summary>
	/// Matches on both Message and TargetScript, because several scripts on one GameObject may each
	/// invoke the same message name.
	/// </summary>
	private static InvokeRealtimeBehaviour GetOrCreateBehaviour(MonoBehaviour pMonoBehaviour, string pMessage)
	{
		var behaviours = pMonoBehaviour.gameObject.GetComponents<InvokeRealtimeBehaviour>();
		foreach (var behaviour in behaviours)
		{
			if (behaviour.Message == pMessage)
			{
				if (behaviour.TargetScript == pMonoBehaviour)
					return behaviour;
			}
		}
		// Only Message is assigned here; TargetScript is left for the helper's own InvokeRealtime
		// call to record.
		var newBehaviour = pMonoBehaviour.gameObject.AddComponent<InvokeRealtimeBehaviour>();
		newBehaviour.Message = pMessage;
		return newBehaviour;
	}

	/// <summary>
	/// Lookup only; when no helper matches, null is returned and cancelling does nothing.
	/// </summary>
	private static InvokeRealtimeBehaviour GetBehaviour(MonoBehaviour pMonoBehaviour, string pMessage)
	{
		var behaviours = pMonoBehaviour.GetComponents<InvokeRealtimeBehaviour>();
		foreach (var behaviour in behaviours)
		{
			if (behaviour.Message == pMessage)
			{
				if (behaviour.TargetScript == pMonoBehaviour)
					return behaviour;
			}
		}
		return null;
	}
}
