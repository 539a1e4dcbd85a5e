// Part of the Android plugin stand-ins (not a plugin class itself): a device plugin answers on a later frame
// on the main thread. The stand-ins queue their answers here; a hidden object's Update delivers each one on
// the frame after it was queued (by unscaled time, so a paused game still gets them).
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginAnswerPump : MonoBehaviour
{
	private struct Answer
	{
		public float QueuedAt;
		public Action Deliver;
	}

	private static readonly List<Answer> _answers = new List<Answer>();
	private static PluginAnswerPump _pump;

	public static void Queue(Action pDeliver)
	{
		if (_pump == null)
		{
			// Answers still queued when the old pump was destroyed (EngineHost.Reset) belong to that world.
			_answers.Clear();
			GameObject pumpObject = new GameObject("PluginAnswerPump");
			UnityEngine.Object.DontDestroyOnLoad(pumpObject);
			_pump = pumpObject.AddComponent<PluginAnswerPump>();
		}
		_answers.Add(new Answer { QueuedAt = Time.realtimeSinceStartup, Deliver = pDeliver });
	}

	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		List<Answer> due = _answers.FindAll(a => a.QueuedAt < now);
		_answers.RemoveAll(a => a.QueuedAt < now);
		foreach (Answer answer in due)
		{
			answer.Deliver();
		}
	}
}
