/*
 * Shows a number on a text mesh and pops the object in or out by tweening its scale between zero
 * and one. Setting Number redraws the text, and setting IsVisible starts a tween only when the
 * value actually changes.
 */
using UnityEngine;
using EVDAFEN;

public class NotificationBall : MonoBehaviour
{
	public tk2dTextMesh NumberTextMesh;

	protected int _number;
	protected bool _isVisible;

	private static TweenConfig _tweenInConfig = new TweenConfig { easeType = EaseType.BackOut }
			.scale(Vector3.one);

	private static TweenConfig _tweenOutConfig = new TweenConfig { easeType = EaseType.BackOut }
			.scale(Vector3.zero);

	public int Number
	{
		get
		{
			return _number;
		}
		set
		{
			_number = value;
			Refresh();
		}
	}

	public bool IsVisible
	{
		get
		{
			return _isVisible;
		}
		set
		{
			if (_isVisible != value)
			{
				_isVisible = value;

				if (_isVisible)
					TweenIn();

				if (!_isVisible)
					TweenOut();
			}
		}
	}

	protected void Start()
	{
		transform.localScale = Vector3.zero;
	}

	protected void Update()
	{
	}

	/// <summary>
	/// Running tweens are killed before the scale is zeroed, so a pending tween-in cannot grow the
	/// ball back after it has been hidden.
	/// </summary>
	public void ForceHide()
	{
		_isVisible = false;
		Go.killAllTweensWithTarget(transform);
		transform.localScale = Vector3.zero;
	}

	protected void TweenIn()
	{
		transform.localScale = Vector3.zero;
		Go.to(transform, 0.4f, _tweenInConfig);
	}

	protected void TweenOut()
	{
		transform.localScale = Vector3.one;
		Go.to(transform, 0.4f, _tweenOutConfig);
	}

	protected void Refresh()
	{
		NumberTextMesh.text = _number.ToString();
		NumberTextMesh.Commit();
	}
}
