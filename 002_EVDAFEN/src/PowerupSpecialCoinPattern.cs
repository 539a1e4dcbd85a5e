/// <summary>
/// Coin patterns that a power switches on for a stretch of the tower. The values index arrays
/// and bits of a mask, so they stay small and start at 0.
/// </summary>
public enum PowerupSpecialCoinPattern
{
	WallWalking,
	ShortcutFinder
}
