// Stand-in for the iTween tween library: only its ease names, the type of a serialized field
// (TransformBistate.State.TransitionEaseType) that TweenCompat maps onto GoKit's EaseType.
public class iTween
{
	public enum EaseType
	{
		linear,
		spring,
		punch,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce
	}
}
