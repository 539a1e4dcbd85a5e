/*
 * Moves its transform between two configured poses, InState and OutState, either at once through
 * the Snap methods or with a GoKit tween through the Tween methods. Awake builds a tween config
 * for any state lacking one, disables the component because it needs no Update, and snaps to
 * OutState so the object starts out. Each transition raises the target state's Entering event,
 * stops any tween already on the transform, and can repeat itself on TransformBistate components
 * below this one. Positions are relative to a screen anchor, shifted by the corner offset from
 * TransformBistateOffsetManager.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

[AddComponentMenu("Icy Tower Forever/Transform Bistate")]
public class TransformBistate : MonoBehaviour
{
	public State InState;
	public State OutState;
	public bool ManualControl;
	public bool HideOnOut = true;
	public bool RetriggerChildren;
	public bool IgnoreTimeScale = true;
	protected Transform _myTransform;

	void Awake()
	{
		if (InState.GoKitTweenConfig == null)
			SetupTweenConfig(InState);
		if (OutState.GoKitTweenConfig == null)
			SetupTweenConfig(OutState);

		enabled = false;

		SnapOut();
	}

	/// <summary>
	/// Bakes a state's pose into a GoKit config: position plus the anchor offset as measured now,
	/// Euler rotation and scale, with the iTween ease converted. Because the offset is fixed here,
	/// a later corner-offset change reaches tweens only after this runs again, while SnapTo
	/// recomputes it each call.
	/// </summary>
	void SetupTweenConfig(State pState)
	{
		if (_myTransform == null)
			_myTransform = transform;

		TweenConfig config = new TweenConfig()
		{
			easeType = TweenCompat.ConvertEaseType(pState.TransitionEaseType),
			propertyUpdateType = IgnoreTimeScale ? UpdateType.TimeScaleIndependentUpdate : UpdateType.Update
		};

		config.localPosition(pState.Position + GetOffset(pState), false);
		config.localEulerAngles(pState.Rotation.eulerAngles, false);
		config.scale(pState.Scale, false);

		pState.GoKitTweenConfig = config;
	}

	public void ApplyChanges()
	{
		// Someone modified one of the states in editor mode.  Make sure its tween config is updated.
		SetupTweenConfig(InState);
		SetupTweenConfig(OutState);
	}

	/// <summary>
	/// Returns seconds until the in tween ends, delay included, or 0 when the state snaps.
	/// </summary>
	public float TweenIn()
	{
		return TweenInWithDelay(InState.TransitionDelay);
	}

	public float TweenInWithDelay(float pDelay)
	{
		return TweenTo(InState, pDelay);
	}

	/// <summary>
	/// With HideOnOut, HideThis runs once the full time including delay has passed, or at once when
	/// the out state snaps.
	/// </summary>
	public float TweenOut()
	{
		float fullTime = TweenTo(OutState, OutState.TransitionDelay);
		if (HideOnOut)
		{
			if (fullTime > 0f)
				Invoke("HideThis", fullTime);
			else
				HideThis();
		}
		return fullTime;
	}

	public void SnapIn()
	{
		SnapTo(InState);
	}

	public void SnapOut()
	{
		SnapTo(OutState);
	}

	protected float TweenTo(State pState, float pDelay)
	{
		if (_myTransform == null)
			_myTransform = transform;

		// Cancels a HideThis still pending from an earlier TweenOut, so a new transition started
		// before it fires keeps the object from being hidden.
		CancelInvoke();

		// Zero or negative time means snap: TransitionTime 0 with delay 0.5 snaps immediately and
		// returns 0, not waiting for the delay.
		if (pState.TransitionTime <= 0f)
		{
			SnapTo(pState);
			return 0f;
		}

		if (pState.GoKitTweenConfig == null)
			SetupTweenConfig(pState);

		pState.SignalEntering();

		pState.GoKitTweenConfig.delay = pDelay;
		Go.killAllTweensWithTarget(_myTransform);
		Go.to(_myTransform, pState.TransitionTime, pState.GoKitTweenConfig).timeScale = 1f;

		if (pState.SoundEffect != null)
		{
			// The sound waits for the same delay as the motion.
			if (pDelay > 0f)
				StartCoroutine(DelayedSoundEffect(pDelay, pState.SoundEffect));
			else
				Audio.Play(pState.SoundEffect);
		}

		if (RetriggerChildren)
		{
			// GetComponentsInChildren also returns this component, hence the self check below.
			TransformBistate[] tfBistates = GetComponentsInChildren<TransformBistate>();
			foreach (TransformBistate tfBistate in tfBistates)
			{
				if (tfBistate != this)
				{
					if (pState == InState)
						tfBistate.TweenIn();
					else
						tfBistate.TweenOut();
				}
			}
		}

		// E.g. TransitionTime 0.4 with delay 0.2 returns 0.6, when the motion finishes.
		return pState.TransitionTime + pDelay;
	}

	protected IEnumerator DelayedSoundEffect(float pDelay, AudioClip pEffect)
	{
		yield return new WaitForSeconds(pDelay);
		Audio.Play(pEffect);
	}

	protected void SnapTo(State pState)
	{
		if (_myTransform == null)
			_myTransform = transform;

		pState.SignalEntering();

		Go.killAllTweensWithTarget(_myTransform);

		// Unlike the tween path, the anchor offset is recomputed here, so a snap reflects the
		// current screen aspect.
		_myTransform.localPosition = pState.Position + GetOffset(pState);
		_myTransform.localScale = pState.Scale;
		_myTransform.localRotation = pState.Rotation;

		if (RetriggerChildren)
		{
			TransformBistate[] tfBistates = GetComponentsInChildren<TransformBistate>();
			foreach (TransformBistate tfBistate in tfBistates)
			{
				if (tfBistate != this)
				{
					if (pState == InState)
						tfBistate.SnapIn();
					else
						tfBistate.SnapOut();
				}
			}
		}
	}

	protected void HideThis()
	{
	}

	/// <summary>
	/// Stops tweens on this transform so none keep targeting it once the component is destroyed.
	/// </summary>
	protected void OnDestroy()
	{
		if (_myTransform == null)
			_myTransform = transform;
		Go.killAllTweensWithTarget(_myTransform);
	}

	/// <summary>
	/// Top anchors add the corner offset's y and bottom anchors subtract it; right anchors add its
	/// x and left ones subtract it; Center adds nothing. E.g. corner offset (0.5, 0.3) with
	/// BottomLeft gives (-0.5, -0.3).
	/// </summary>
	protected Vector3 GetOffset(State pState)
	{
		Vector3 cornerOffset = TransformBistateOffsetManager.CornerOffset;
		Vector3 offset = Vector3.zero;

		if (pState.Anchor == PositionAnchor.TopLeft ||
			pState.Anchor == PositionAnchor.TopCenter ||
			pState.Anchor == PositionAnchor.TopRight)
			offset.y += cornerOffset.y;
		else if (pState.Anchor == PositionAnchor.BottomLeft ||
			pState.Anchor == PositionAnchor.BottomCenter ||
			pState.Anchor == PositionAnchor.BottomRight)
			offset.y -= cornerOffset.y;

		if (pState.Anchor == PositionAnchor.BottomRight ||
			pState.Anchor == PositionAnchor.CenterRight ||
			pState.Anchor == PositionAnchor.TopRight)
			offset.x += cornerOffset.x;
		else if (pState.Anchor == PositionAnchor.BottomLeft ||
			pState.Anchor == PositionAnchor.CenterLeft ||
			pState.Anchor == PositionAnchor.TopLeft)
			offset.x -= cornerOffset.x;

		return offset;
	}

	public enum PositionAnchor
	{
		Center,
		TopLeft, TopCenter, TopRight,
		CenterLeft, CenterRight,
		BottomLeft, BottomCenter, BottomRight,
	}

	[System.Serializable]
	public class State
	{
		public PositionAnchor Anchor = PositionAnchor.Center;
		public Vector3 Position = Vector3.zero;
		public Vector3 Scale = Vector3.one;
		public Quaternion Rotation = Quaternion.identity;
		public float TransitionTime;
		public float TransitionDelay;
		public iTween.EaseType TransitionEaseType;
		public AudioClip SoundEffect;
		public TweenConfig GoKitTweenConfig;

		/// <summary>
		/// Raised by both snapping and tweening into this state, before any motion starts.
		/// </summary>
		public event System.Action Entering;

		public float FullTransitionTime { get { return TransitionTime + TransitionDelay; } }

		public void SignalEntering()
		{
			if (Entering != null)
				Entering();
		}
	}
}
