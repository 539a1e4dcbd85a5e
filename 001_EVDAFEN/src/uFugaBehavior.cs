using System;
using System.Collections;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The component on the scene-spanning "uFuga" object (see uFuga.Instance). It passes the
	/// engine's pause and quit messages on as events, and runs delayed calls and HTTP requests as
	/// coroutines on its object.
	/// </summary>
	public class uFugaBehavior : MonoBehaviour
	{
		/// <summary>
		/// True when the application goes to the background, false when it comes back.
		/// </summary>
		public event Action<bool> onApplicationPause;

		public event Action onApplicationQuit;

		/// <summary>
		/// Calls pAction after pSeconds of real time, so it also runs while Time.timeScale is 0,
		/// as in the pause menu; never before the next frame.
		/// </summary>
		public void Delay(float pSeconds, Action pAction)
		{
			StartCoroutine(DelayRoutine(pSeconds, pAction));
		}

		/// <summary>
		/// Calls pAction in the next frame.
		/// </summary>
		public void DelayToNextFrame(Action pAction)
		{
			StartCoroutine(NextFrameRoutine(pAction));
		}

		/// <summary>
		/// Posts the form to pUrl and hands the finished request to pCallback.
		/// </summary>
		public void HTTPRequest(string pUrl, WWWForm pForm, Action<WWW> pCallback)
		{
			StartCoroutine(HTTPRequestRoutine(pUrl, pForm, pCallback));
		}

		void OnApplicationPause(bool pPaused)
		{
			if (onApplicationPause != null)
			{
				onApplicationPause(pPaused);
			}
		}

		void OnApplicationQuit()
		{
			if (onApplicationQuit != null)
			{
				onApplicationQuit();
			}
		}

		private IEnumerator DelayRoutine(float pSeconds, Action pAction)
		{
			float endTime = Time.realtimeSinceStartup + pSeconds;
			do
			{
				yield return null;
			}
			while (Time.realtimeSinceStartup < endTime);
			pAction();
		}

		private IEnumerator NextFrameRoutine(Action pAction)
		{
			yield return null;
			pAction();
		}

		private IEnumerator HTTPRequestRoutine(string pUrl, WWWForm pForm, Action<WWW> pCallback)
		{
			WWW request = new WWW(pUrl, pForm);
			yield return request;
			if (pCallback != null)
			{
				pCallback(request);
			}
		}
	}
}
