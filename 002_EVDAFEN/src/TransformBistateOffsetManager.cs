/*
 * Supplies the world-space margin between a 2:3 play area and the screen edges, found through a
 * GameObject named TransformBistateOffsetManager and recomputed when the aspect ratio changes;
 * zero when no such object exists.
 */
using UnityEngine;

public class TransformBistateOffsetManager : MonoBehaviour
{
	private const float DesiredAspectRatio = 2.0f / 3.0f;

	public Camera UICamera;

	public static Vector3 CornerOffset
	{
		get {
			if (_instance == null)
			{
				GameObject go = GameObject.Find("TransformBistateOffsetManager");
				if (go != null)
				{
					_instance = go.GetComponent<TransformBistateOffsetManager>();
				}
			}

			if (_instance != null)
			{
				if(_instance._lastSeenAspectRatio != Screen.width / (float)Screen.height)
				{
					_instance.UpdateOffsets();
				}

				return _instance._cornerOffset;
			}

			return Vector3.zero;
		}
	}

	private static TransformBistateOffsetManager _instance;

	private Vector3 _cornerOffset = Vector3.zero;
	private float _lastSeenAspectRatio = -1.0f;

	private void UpdateOffsets()
	{
		if (UICamera != null)
		{
			_lastSeenAspectRatio = (float)Screen.width / (float)Screen.height;

			// Half-size of the camera view: the vector from viewport centre to top-right corner.
			_cornerOffset = UICamera.ViewportToWorldPoint(new Vector3(1, 1, 0))
				- UICamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));

			// A screen wider than 2:3 keeps only the extra half-width: aspect 0.75 and half-width
			// 4 give x = 4 - 4*(0.667/0.75) ≈ 0.44 and y = 0. Taller screens do the same for y; an
			// exact match gives zero.
			if (_lastSeenAspectRatio > DesiredAspectRatio)
			{
				_cornerOffset.x -= _cornerOffset.x * (DesiredAspectRatio / _lastSeenAspectRatio);
				_cornerOffset.y = 0;
			}
			else if (_lastSeenAspectRatio < DesiredAspectRatio)
			{
				_cornerOffset.x = 0;
				_cornerOffset.y -= _cornerOffset.y * (_lastSeenAspectRatio / DesiredAspectRatio);
			}
			else
				_cornerOffset.x = _cornerOffset.y = 0;
		}
	}
}
