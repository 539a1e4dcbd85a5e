// Stand-in for the Unity engine's AnimationCurve: keys joined by cubic Hermite segments using each
// key's tangents; before the first key and after the last the curve holds the end value.
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		private Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>The keys sorted by time (a copy, as the engine hands out).</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])_keys.Clone(); }
			set
			{
				_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(_keys, (pA, pB) => pA.time.CompareTo(pB.time));
			}
		}

		/// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		/// <summary>An S-curve from (timeStart, valueStart) to (timeEnd, valueEnd), flat at both ends.</summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public float Evaluate(float time)
		{
			if (_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			Keyframe last = _keys[_keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int index = 1;
			while (_keys[index].time < time)
			{
				index++;
			}
			Keyframe from = _keys[index - 1];
			Keyframe to = _keys[index];
			float span = to.time - from.time;
			if (span <= 0f)
			{
				return to.value;
			}
			float s = (time - from.time) / span;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * from.value
				+ (s3 - 2f * s2 + s) * from.outTangent * span
				+ (-2f * s3 + 3f * s2) * to.value
				+ (s3 - s2) * to.inTangent * span;
		}
	}
}
