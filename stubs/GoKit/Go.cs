// Stand-in for GoKit's Go: the tween runner. A component on a "GoKit" object (made on first use,
// kept across scene loads) that advances every running tween each frame by the game's scaled frame
// time, or by real time for TimeScaleIndependentUpdate tweens. Finished tweens are removed (unless
// autoRemoveOnComplete is off), and so are tweens whose target was destroyed.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go _instance;

	private readonly List<AbstractTween> _tweens = new List<AbstractTween>();
	private float _lastRealTime;

	private static Go Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject runner = new GameObject("GoKit");
				DontDestroyOnLoad(runner);
				_instance = runner.AddComponent<Go>();
				_instance._lastRealTime = Time.realtimeSinceStartup;
			}
			return _instance;
		}
	}

	public static Tween to(object target, float duration, TweenConfig config)
	{
		Tween tween = new Tween(target, duration, config, null);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractTween tween)
	{
		List<AbstractTween> tweens = Instance._tweens;
		if (!tweens.Contains(tween))
		{
			tweens.Add(tween);
		}
	}

	public static void killAllTweensWithTarget(object target)
	{
		if (_instance == null)
		{
			return;
		}
		_instance._tweens.RemoveAll(pTween => pTween.HasTarget(target));
	}

	private void Update()
	{
		float realTime = Time.realtimeSinceStartup;
		float realDeltaTime = realTime - _lastRealTime;
		_lastRealTime = realTime;
		float deltaTime = Time.deltaTime;
		// A snapshot: completion handlers may add or kill tweens while this runs.
		foreach (AbstractTween tween in _tweens.ToArray())
		{
			if (!_tweens.Contains(tween))
			{
				continue;
			}
			if (tween.HasDestroyedTarget())
			{
				_tweens.Remove(tween);
				continue;
			}
			tween.Advance(tween.UpdateKind == UpdateType.TimeScaleIndependentUpdate ? realDeltaTime : deltaTime);
			if (tween.IsComplete && tween.autoRemoveOnComplete)
			{
				_tweens.Remove(tween);
			}
		}
	}
}
