// Stand-in for GoKit's AbstractTween: the common part of a tween and a flow of tweens. Go advances it
// each frame by the time its UpdateType follows, times its timeScale.
public abstract class AbstractTween
{
	public bool autoRemoveOnComplete = true;
	public float timeScale = 1f;

	private bool _isPaused;
	private bool _isComplete;
	private float _elapsed;

	internal bool IsComplete
	{
		get { return _isComplete; }
	}

	internal virtual UpdateType UpdateKind
	{
		get { return UpdateType.Update; }
	}

	/// <summary>Seconds before the tween starts moving (skipped by restart(true)).</summary>
	internal virtual float Delay
	{
		get { return 0f; }
	}

	public void pause()
	{
		_isPaused = true;
	}

	/// <summary>Starts again from the beginning (after the delay, if skipDelay) and plays.</summary>
	public void restart(bool skipDelay)
	{
		_isPaused = false;
		_isComplete = false;
		_elapsed = skipDelay ? Delay : 0f;
		Reset();
	}

	internal void Advance(float pDeltaTime)
	{
		if (_isPaused || _isComplete)
		{
			return;
		}
		_elapsed += pDeltaTime * timeScale;
		RunTo(_elapsed);
	}

	/// <summary>Shows the state at pTime seconds from the start; completes when the end is reached.</summary>
	internal void RunTo(float pTime)
	{
		if (_isComplete)
		{
			return;
		}
		if (GoTo(pTime))
		{
			_isComplete = true;
			Complete();
		}
	}

	/// <summary>Applies the state at pTime and says whether the end is reached.</summary>
	protected abstract bool GoTo(float pTime);

	/// <summary>Forgets the start values so the next run takes them afresh.</summary>
	protected abstract void Reset();

	protected abstract void Complete();

	internal abstract bool HasTarget(object pTarget);

	internal abstract bool HasDestroyedTarget();
}
