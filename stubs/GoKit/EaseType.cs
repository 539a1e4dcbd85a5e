// Stand-in for GoKit's EaseType (the tween library's ease curves): the eases the game names, plus the
// counterparts of the iTween ease names that TweenCompat maps onto them.
public enum EaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadIn,
	QuadOut,
	QuadInOut,
	CubicIn,
	CubicOut,
	CubicInOut,
	CircIn,
	CircOut,
	CircInOut,
	BackIn,
	BackOut,
	BackInOut,
	BounceIn,
	BounceOut,
	BounceInOut
}
