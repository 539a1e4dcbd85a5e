namespace EVDAFEN
{
	/// <summary>
	/// The kinds of floor a section of the tower is made of. Normal is the default value.
	/// </summary>
	public enum FloorType
	{
		Normal,
		HorizontalMoving,
		Bumper,
		Breakable,
		MovingBumper
	}
}
