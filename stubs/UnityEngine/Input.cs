// Stand-in for the Unity engine's Input: the accelerometer, touches, axes, keys and mouse, all set by
// the host (EngineHost.SetAxis/SetKey/SetMouseButton/SetTouches). A key or mouse button is "down" only
// in the first frame it is held.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Input
	{
		private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		private static readonly Dictionary<KeyCode, int> _keyPressFrames = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<int, int> _buttonPressFrames = new Dictionary<int, int>();
		private static Touch[] _touches = new Touch[0];

		public static Vector3 acceleration { get; set; }

		/// <summary>Screen pixels.</summary>
		public static Vector3 mousePosition { get; set; }

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			return _keyPressFrames.ContainsKey(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			int pressFrame;
			return _keyPressFrames.TryGetValue(key, out pressFrame) && pressFrame == EngineHost.FrameCount;
		}

		public static bool GetMouseButton(int button)
		{
			return _buttonPressFrames.ContainsKey(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			int pressFrame;
			return _buttonPressFrames.TryGetValue(button, out pressFrame) && pressFrame == EngineHost.FrameCount;
		}

		internal static void SetAxis(string pName, float pValue)
		{
			_axes[pName] = pValue;
		}

		/// <summary>A newly held key counts as pressed in the coming frame (or the current one, during a frame).</summary>
		internal static void SetKey(KeyCode pKey, bool pDown)
		{
			if (!pDown)
			{
				_keyPressFrames.Remove(pKey);
			}
			else if (!_keyPressFrames.ContainsKey(pKey))
			{
				_keyPressFrames[pKey] = EngineHost.InFrame ? EngineHost.FrameCount : EngineHost.FrameCount + 1;
			}
		}

		/// <summary>A newly held button counts as pressed in the coming frame (or the current one, during a frame).</summary>
		internal static void SetMouseButton(int pButton, bool pDown)
		{
			if (!pDown)
			{
				_buttonPressFrames.Remove(pButton);
			}
			else if (!_buttonPressFrames.ContainsKey(pButton))
			{
				_buttonPressFrames[pButton] = EngineHost.InFrame ? EngineHost.FrameCount : EngineHost.FrameCount + 1;
			}
		}

		internal static void SetTouches(Touch[] pTouches)
		{
			_touches = pTouches == null ? new Touch[0] : (Touch[])pTouches.Clone();
		}

		internal static void Reset()
		{
			_axes.Clear();
			_keyPressFrames.Clear();
			_buttonPressFrames.Clear();
			_touches = new Touch[0];
			acceleration = Vector3.zero;
			mousePosition = Vector3.zero;
		}
	}
}
