// Stand-in for GoKit's Tween: moves its Transform target's properties from where they are when the
// delay ends to the config's end values over the duration, eased, then calls its completion handlers.
using System;
using UnityEngine;

public class Tween : AbstractTween
{
	private readonly object _target;
	private readonly float _duration;
	private readonly float _delay;
	private readonly TweenConfig.Property[] _properties;
	private readonly Func<float, float, float, float, float> _ease;
	private readonly UpdateType _updateType;
	private readonly Action<AbstractTween> _configOnComplete;
	private readonly Action<AbstractTween> _onComplete;
	private Vector3[] _startValues;
	private Vector3[] _endValues;

	public Tween(object target, float duration, TweenConfig config, Action<AbstractTween> onComplete)
	{
		_target = target;
		_duration = duration;
		_delay = config.delay;
		_properties = config.Properties.ToArray();
		_ease = GoTweenUtils.easeFunctionForType(config.easeType);
		_updateType = config.propertyUpdateType;
		_configOnComplete = config.OnCompleteHandler;
		_onComplete = onComplete;
	}

	public object target
	{
		get { return _target; }
	}

	internal override UpdateType UpdateKind
	{
		get { return _updateType; }
	}

	internal override float Delay
	{
		get { return _delay; }
	}

	protected override bool GoTo(float pTime)
	{
		if (pTime < _delay)
		{
			return false;
		}
		// A target that is not a Transform gives null here, so the tween only runs out its time
		// and changes nothing; GoKit's own tweens can also change properties of targets that are
		// not Transforms.
		Transform transform = _target as Transform;
		if (_startValues == null)
		{
			TakeStartValues(transform);
		}
		float t = _duration > 0f ? Mathf.Clamp01((pTime - _delay) / _duration) : 1f;
		float eased = _ease(t, 0f, 1f, 1f);
		for (int i = 0; i < _properties.Length; i++)
		{
			Apply(transform, _properties[i], _startValues[i], _endValues[i], eased);
		}
		return t >= 1f;
	}

	private void TakeStartValues(Transform pTransform)
	{
		_startValues = new Vector3[_properties.Length];
		_endValues = new Vector3[_properties.Length];
		for (int i = 0; i < _properties.Length; i++)
		{
			TweenConfig.Property property = _properties[i];
			Vector3 start = Vector3.zero;
			if (pTransform != null)
			{
				switch (property.Kind)
				{
					case TweenConfig.PropertyKind.Scale: start = pTransform.localScale; break;
					case TweenConfig.PropertyKind.LocalPosition: start = pTransform.localPosition; break;
					case TweenConfig.PropertyKind.LocalEulerAngles: start = pTransform.localRotation.eulerAngles; break;
					case TweenConfig.PropertyKind.PositionPath: start = pTransform.position; break;
				}
			}
			Vector3 end = property.IsRelative ? start + property.EndValue : property.EndValue;
			if (property.Kind == TweenConfig.PropertyKind.LocalEulerAngles && !property.IsRelative)
			{
				// Turn the short way round to an absolute angle, e.g. from 350 to 10 through 0.
				start = new Vector3(NearAngle(start.x, end.x), NearAngle(start.y, end.y), NearAngle(start.z, end.z));
			}
			_startValues[i] = start;
			_endValues[i] = end;
		}
	}

	private static float NearAngle(float pAngle, float pReference)
	{
		float difference = (pAngle - pReference) % 360f;
		if (difference > 180f)
		{
			difference -= 360f;
		}
		else if (difference < -180f)
		{
			difference += 360f;
		}
		return pReference + difference;
	}

	private static void Apply(Transform pTransform, TweenConfig.Property pProperty, Vector3 pStart, Vector3 pEnd, float pEased)
	{
		if (pTransform == null)
		{
			return;
		}
		// Not clamped: eases such as BackOut overshoot the end value.
		Vector3 value = pStart + (pEnd - pStart) * pEased;
		switch (pProperty.Kind)
		{
			case TweenConfig.PropertyKind.Scale:
				pTransform.localScale = value;
				break;
			case TweenConfig.PropertyKind.LocalPosition:
				pTransform.localPosition = value;
				break;
			case TweenConfig.PropertyKind.LocalEulerAngles:
				pTransform.localEulerAngles = value;
				break;
			case TweenConfig.PropertyKind.PositionPath:
				Vector3 point = pProperty.Path.GetPoint(pEased);
				if (pProperty.IsRelative)
				{
					point = pStart + point - pProperty.Path.GetPoint(0f);
				}
				pTransform.position = point;
				break;
		}
	}

	protected override void Reset()
	{
		_startValues = null;
		_endValues = null;
	}

	protected override void Complete()
	{
		if (_configOnComplete != null)
		{
			_configOnComplete(this);
		}
		if (_onComplete != null)
		{
			_onComplete(this);
		}
	}

	internal override bool HasTarget(object pTarget)
	{
		return ReferenceEquals(_target, pTarget);
	}

	internal override bool HasDestroyedTarget()
	{
		UnityEngine.Object unityObject = _target as UnityEngine.Object;
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}
}
