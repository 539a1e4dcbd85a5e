// Stand-in for GoKit's TweenFlow: a timeline of tweens, each started at its own time; it completes
// when the last one has.
using System.Collections.Generic;

public class TweenFlow : AbstractTween
{
	private readonly List<float> _startTimes = new List<float>();
	private readonly List<AbstractTween> _tweens = new List<AbstractTween>();

	public TweenFlow insert(float startTime, AbstractTween tween)
	{
		_startTimes.Add(startTime);
		_tweens.Add(tween);
		return this;
	}

	protected override bool GoTo(float pTime)
	{
		bool allComplete = true;
		for (int i = 0; i < _tweens.Count; i++)
		{
			float localTime = pTime - _startTimes[i];
			if (localTime >= 0f)
			{
				_tweens[i].RunTo(localTime);
			}
			allComplete &= _tweens[i].IsComplete;
		}
		return allComplete;
	}

	protected override void Reset()
	{
		foreach (AbstractTween tween in _tweens)
		{
			tween.restart(false);
		}
	}

	/// <summary>
	/// Empty in this stub: the flow has no completion handler of its own, while a GoKit flow's
	/// config can set one.
	/// </summary>
	protected override void Complete()
	{
	}

	internal override bool HasTarget(object pTarget)
	{
		foreach (AbstractTween tween in _tweens)
		{
			if (tween.HasTarget(pTarget))
			{
				return true;
			}
		}
		return false;
	}

	internal override bool HasDestroyedTarget()
	{
		foreach (AbstractTween tween in _tweens)
		{
			if (tween.HasDestroyedTarget())
			{
				return true;
			}
		}
		return false;
	}
}
