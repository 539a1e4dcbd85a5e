// Part of the Unity engine stand-in (no engine counterpart): finds and calls the message methods of
// scripts by name (Awake, Update, SendMessage targets, Invoke targets...), public or private,
// declared in the script class or a base class, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The instance method of that name and parameter count, searched from the class up to MonoBehaviour.</summary>
		internal static MethodInfo Find(Type pType, string pName, int pParameterCount)
		{
			var key = (pType, pName, pParameterCount);
			MethodInfo found;
			if (_cache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type type = pType; type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == pName && method.GetParameters().Length == pParameterCount && !method.IsGenericMethodDefinition)
					{
						found = method;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			_cache[key] = found;
			return found;
		}

		/// <summary>Calls the method if the script has it; an exception it throws is logged, as the engine does.</summary>
		internal static bool TryCall(Component pTarget, string pName, object[] pArguments, out object pResult)
		{
			pResult = null;
			MethodInfo method = Find(pTarget.GetType(), pName, pArguments == null ? 0 : pArguments.Length);
			if (method == null)
			{
				return false;
			}
			try
			{
				pResult = method.Invoke(pTarget, BindingFlags.DoNotWrapExceptions, null, pArguments, null);
			}
			catch (Exception exception)
			{
				LogException(exception);
			}
			return true;
		}

		/// <summary>Sends an engine message to a script (other components get none).</summary>
		internal static void Send(Component pTarget, string pName, params object[] pArguments)
		{
			if (pTarget is MonoBehaviour)
			{
				TryCall(pTarget, pName, pArguments.Length == 0 ? null : pArguments, out object _);
			}
		}

		internal static void LogException(Exception pException)
		{
			Debug.LogError(pException.ToString());
		}
	}
}
