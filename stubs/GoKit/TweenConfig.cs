// Stand-in for GoKit's TweenConfig: what a tween changes on its Transform target (each property with
// its end value, absolute or relative), its ease, delay, time base and completion handler. A tween
// copies these when it is made, so one config can be reused with different delays.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenConfig
{
	public EaseType easeType = EaseType.Linear;
	public float delay;
	public UpdateType propertyUpdateType = UpdateType.Update;

	private readonly List<Property> _properties = new List<Property>();
	private Action<AbstractTween> _onComplete;

	internal List<Property> Properties
	{
		get { return _properties; }
	}

	internal Action<AbstractTween> OnCompleteHandler
	{
		get { return _onComplete; }
	}

	public TweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		_properties.Add(new Property(PropertyKind.Scale, endValue, null, isRelative));
		return this;
	}

	public TweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public TweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		_properties.Add(new Property(PropertyKind.LocalPosition, endValue, null, isRelative));
		return this;
	}

	public TweenConfig localEulerAngles(Vector3 endValue, bool isRelative)
	{
		_properties.Add(new Property(PropertyKind.LocalEulerAngles, endValue, null, isRelative));
		return this;
	}

	/// <summary>Moves the world position along the path (relative: the path is shifted to start where the target is).</summary>
	public TweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		_properties.Add(new Property(PropertyKind.PositionPath, Vector3.zero, path, isRelative));
		return this;
	}

	public TweenConfig setEaseType(EaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractTween> onComplete)
	{
		_onComplete = onComplete;
		return this;
	}

	internal enum PropertyKind
	{
		Scale,
		LocalPosition,
		LocalEulerAngles,
		PositionPath
	}

	/// <summary>One tweened property of a Transform.</summary>
	internal sealed class Property
	{
		public readonly PropertyKind Kind;
		public readonly Vector3 EndValue;
		public readonly GoSpline Path;
		public readonly bool IsRelative;

		public Property(PropertyKind pKind, Vector3 pEndValue, GoSpline pPath, bool pIsRelative)
		{
			Kind = pKind;
			EndValue = pEndValue;
			Path = pPath;
			IsRelative = pIsRelative;
		}
	}
}
