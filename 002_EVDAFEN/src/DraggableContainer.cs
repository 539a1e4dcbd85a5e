using System;
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Scrolls its children vertically: a touch drag, or <see cref="SlideBy"/>, moves the container up
/// by an offset between 0 and <see cref="MaximumOffset"/> (in its parent's units), and reaching the
/// maximum raises <see cref="HitMaximumOffset"/>. Dragging works only while the component is enabled.
/// </summary>
public class DraggableContainer : MonoBehaviour
{
	/// <summary>
	/// Camera the touches are read through; when unset, the first camera that draws this object.
	/// </summary>
	public Camera ViewCamera;

	/// <summary>
	/// Seconds a <see cref="SlideBy"/> takes.
	/// </summary>
	public float SlideTime = 0.3f;

	public event Action HitMaximumOffset;

	private float _offset;
	private float _maximumOffset;
	private bool _isAtMaximum;

	private int _dragFingerId = -1;
	private float _lastDragY;

	private bool _isSliding;
	private float _slideFrom;
	private float _slideTo;
	private float _slideTime;

	/// <summary>
	/// How far the content can be moved up. Only the size counts: a negative value gives the same
	/// range as a positive one.
	/// </summary>
	public float MaximumOffset
	{
		get { return _maximumOffset; }
		set
		{
			_maximumOffset = Mathf.Abs(value);
			SetOffset(_offset);
		}
	}

	public float Offset
	{
		get { return _offset; }
		set
		{
			_isSliding = false;
			SetOffset(value);
		}
	}

	public void ResetOffset()
	{
		Offset = 0f;
	}

	/// <summary>
	/// Slides the content by <paramref name="pAmount"/> over <see cref="SlideTime"/>, stopping at
	/// either end.
	/// </summary>
	public void SlideBy(float pAmount)
	{
		_slideFrom = _offset;
		_slideTo = Mathf.Clamp((_isSliding ? _slideTo : _offset) + pAmount, 0f, _maximumOffset);
		_slideTime = 0f;
		_isSliding = true;
	}

	protected void Update()
	{
		if (_isSliding)
		{
			_slideTime += Time.deltaTime;
			float lProgress = SlideTime > 0f ? Mathf.Clamp01(_slideTime / SlideTime) : 1f;
			_isSliding = lProgress < 1f;
			SetOffset(Mathf.Lerp(_slideFrom, _slideTo, lProgress));
		}
		UpdateDrag();
	}

	private void UpdateDrag()
	{
		if (Input.touchCount == 0)
		{
			_dragFingerId = -1;
			return;
		}
		Camera lCamera = ViewCamera != null ? ViewCamera : CameraUtility.GetFirstCameraFor(gameObject);
		if (lCamera == null)
		{
			return;
		}
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch lTouch = Input.GetTouch(i);
			if (_dragFingerId < 0 && lTouch.phase == TouchPhase.Began)
			{
				_dragFingerId = lTouch.fingerId;
				_lastDragY = GetWorldY(lCamera, lTouch.position);
				_isSliding = false;
			}
			else if (lTouch.fingerId == _dragFingerId)
			{
				float lY = GetWorldY(lCamera, lTouch.position);
				float lScale = transform.parent != null ? transform.parent.lossyScale.y : 1f;
				if (lScale != 0f)
				{
					SetOffset(_offset + (lY - _lastDragY) / lScale);
				}
				_lastDragY = lY;
				if (lTouch.phase == TouchPhase.Ended || lTouch.phase == TouchPhase.Canceled)
				{
					_dragFingerId = -1;
				}
			}
		}
	}

	private static float GetWorldY(Camera pCamera, Vector2 pScreenPosition)
	{
		return pCamera.ScreenToWorldPoint(new Vector3(pScreenPosition.x, pScreenPosition.y, 0f)).y;
	}

	private void SetOffset(float pOffset)
	{
		float lOldOffset = _offset;
		_offset = Mathf.Clamp(pOffset, 0f, _maximumOffset);
		transform.localPosition += new Vector3(0f, _offset - lOldOffset, 0f);

		bool lIsAtMaximum = _maximumOffset > 0f && _offset >= _maximumOffset;
		bool lHit = lIsAtMaximum && !_isAtMaximum;
		_isAtMaximum = lIsAtMaximum;
		if (lHit && HitMaximumOffset != null)
		{
			HitMaximumOffset();
		}
	}
}
