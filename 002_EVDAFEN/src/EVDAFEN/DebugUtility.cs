/*
 * Debug-only checks. Because of Conditional("DEBUG"), calls to these methods, and the evaluation
 * of their arguments, are dropped unless DEBUG is defined.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace EVDAFEN
{
	public static class DebugUtility
	{
		[Conditional("DEBUG")]
		public static void AssertNotNull(object pObject, string pName)
		{
			if (pObject == null)
				throw new ArgumentNullException(pName);
		}

		[Conditional("DEBUG")]
		public static void Assert(bool pValue)
		{
			if (!pValue)
			{
				Debug.LogError("Assertion failed");
				// A failed assertion pauses the editor instead of throwing.
				Debug.Break();
			}
		}

	}
}
