/// <summary>
/// The power classes by name. Each value is spelled exactly as its class, because stunts compare
/// the value's name with the type name of a power.
/// </summary>
public enum PowerEnum
{
	UmbrellaPower,
	WallWalkingPower,
	ExtraJumpingPower,
	PowerupCoinMagnet,
	CoinMagnet,
	CoinMultiplierPower,
	ShortcutPower
}
