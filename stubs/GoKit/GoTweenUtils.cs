// Stand-in for GoKit's GoTweenUtils: the ease functions, each f(time, begin, change, duration) giving
// the value at that time of a change from begin to begin + change over duration.
using System;

/// <summary>
/// Maps each ease type to its function, with Linear for any value the switch does not name. Unlike
/// GoKit, whose circular eases take the square root without a guard and give NaN once the time runs
/// outside the duration, the three Circ functions here clamp the root's argument at zero and so
/// stay finite.
/// </summary>
public static class GoTweenUtils
{
	private const float BackOvershoot = 1.70158f;

	public static Func<float, float, float, float, float> easeFunctionForType(EaseType easeType)
	{
		switch (easeType)
		{
			case EaseType.SineIn: return SineIn;
			case EaseType.SineOut: return SineOut;
			case EaseType.SineInOut: return SineInOut;
			case EaseType.QuadIn: return QuadIn;
			case EaseType.QuadOut: return QuadOut;
			case EaseType.QuadInOut: return QuadInOut;
			case EaseType.CubicIn: return CubicIn;
			case EaseType.CubicOut: return CubicOut;
			case EaseType.CubicInOut: return CubicInOut;
			case EaseType.CircIn: return CircIn;
			case EaseType.CircOut: return CircOut;
			case EaseType.CircInOut: return CircInOut;
			case EaseType.BackIn: return BackIn;
			case EaseType.BackOut: return BackOut;
			case EaseType.BackInOut: return BackInOut;
			case EaseType.BounceIn: return BounceIn;
			case EaseType.BounceOut: return BounceOut;
			case EaseType.BounceInOut: return BounceInOut;
			default: return Linear;
		}
	}

	private static float Linear(float pTime, float pBegin, float pChange, float pDuration)
	{
		return pChange * pTime / pDuration + pBegin;
	}

	private static float SineIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		return pChange - pChange * (float)Math.Cos(pTime / pDuration * Math.PI / 2.0) + pBegin;
	}

	private static float SineOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		return pChange * (float)Math.Sin(pTime / pDuration * Math.PI / 2.0) + pBegin;
	}

	private static float SineInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		return -pChange / 2f * ((float)Math.Cos(Math.PI * pTime / pDuration) - 1f) + pBegin;
	}

	private static float QuadIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		return pChange * s * s + pBegin;
	}

	private static float QuadOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		return -pChange * s * (s - 2f) + pBegin;
	}

	private static float QuadInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / (pDuration / 2f);
		if (s < 1f)
		{
			return pChange / 2f * s * s + pBegin;
		}
		s -= 1f;
		return -pChange / 2f * (s * (s - 2f) - 1f) + pBegin;
	}

	private static float CubicIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		return pChange * s * s * s + pBegin;
	}

	private static float CubicOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration - 1f;
		return pChange * (s * s * s + 1f) + pBegin;
	}

	private static float CubicInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / (pDuration / 2f);
		if (s < 1f)
		{
			return pChange / 2f * s * s * s + pBegin;
		}
		s -= 2f;
		return pChange / 2f * (s * s * s + 2f) + pBegin;
	}

	private static float CircIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		return -pChange * ((float)Math.Sqrt(Math.Max(0f, 1f - s * s)) - 1f) + pBegin;
	}

	private static float CircOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration - 1f;
		return pChange * (float)Math.Sqrt(Math.Max(0f, 1f - s * s)) + pBegin;
	}

	private static float CircInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / (pDuration / 2f);
		if (s < 1f)
		{
			return -pChange / 2f * ((float)Math.Sqrt(Math.Max(0f, 1f - s * s)) - 1f) + pBegin;
		}
		s -= 2f;
		return pChange / 2f * ((float)Math.Sqrt(Math.Max(0f, 1f - s * s)) + 1f) + pBegin;
	}

	private static float BackIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		return pChange * s * s * ((BackOvershoot + 1f) * s - BackOvershoot) + pBegin;
	}

	private static float BackOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration - 1f;
		return pChange * (s * s * ((BackOvershoot + 1f) * s + BackOvershoot) + 1f) + pBegin;
	}

	private static float BackInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float overshoot = BackOvershoot * 1.525f;
		float s = pTime / (pDuration / 2f);
		if (s < 1f)
		{
			return pChange / 2f * (s * s * ((overshoot + 1f) * s - overshoot)) + pBegin;
		}
		s -= 2f;
		return pChange / 2f * (s * s * ((overshoot + 1f) * s + overshoot) + 2f) + pBegin;
	}

	private static float BounceOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		float s = pTime / pDuration;
		if (s < 1f / 2.75f)
		{
			return pChange * (7.5625f * s * s) + pBegin;
		}
		if (s < 2f / 2.75f)
		{
			s -= 1.5f / 2.75f;
			return pChange * (7.5625f * s * s + 0.75f) + pBegin;
		}
		if (s < 2.5f / 2.75f)
		{
			s -= 2.25f / 2.75f;
			return pChange * (7.5625f * s * s + 0.9375f) + pBegin;
		}
		s -= 2.625f / 2.75f;
		return pChange * (7.5625f * s * s + 0.984375f) + pBegin;
	}

	private static float BounceIn(float pTime, float pBegin, float pChange, float pDuration)
	{
		return pChange - BounceOut(pDuration - pTime, 0f, pChange, pDuration) + pBegin;
	}

	private static float BounceInOut(float pTime, float pBegin, float pChange, float pDuration)
	{
		if (pTime < pDuration / 2f)
		{
			return BounceIn(pTime * 2f, 0f, pChange, pDuration) * 0.5f + pBegin;
		}
		return BounceOut(pTime * 2f - pDuration, 0f, pChange, pDuration) * 0.5f + pChange * 0.5f + pBegin;
	}
}
