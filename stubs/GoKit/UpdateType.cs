// Stand-in for GoKit's UpdateType: whether a tween runs on scaled game time or on real time.
public enum UpdateType
{
	Update,
	TimeScaleIndependentUpdate
}
