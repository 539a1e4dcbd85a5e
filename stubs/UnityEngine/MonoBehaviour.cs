// Stand-in for the Unity engine's MonoBehaviour: the base of the game's scripts. The engine loop
// (EngineHost) sends it Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy by name;
// it can Invoke its methods later and run coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Coroutines running on this behaviour, in start order.</summary>
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		/// <summary>Calls the named method after that many seconds of scaled time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvokes(this, methodName);
		}

		/// <summary>Runs the routine at once up to its first yield, then on the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Begin(routine, null);
		}

		/// <summary>Starts the named IEnumerator method; only such coroutines can be stopped by name.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			catch (System.Exception exception)
			{
				Messages.LogException(exception);
				return null;
			}
			return Begin(routine, methodName);
		}

		private Coroutine Begin(IEnumerator pRoutine, string pName)
		{
			if (pRoutine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (_destroyed || (object)_gameObject == null || !_gameObject.activeInHierarchy || _gameObject._isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, pRoutine, pName);
			_coroutines.Add(coroutine);
			EngineHost.AddCoroutine(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		/// <summary>Stops every coroutine this behaviour started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in _coroutines.ToArray())
			{
				if (coroutine._name == methodName)
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			if (_coroutines.Count == 0)
			{
				return;
			}
			foreach (Coroutine coroutine in _coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}
	}
}
