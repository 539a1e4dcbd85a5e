/// <summary>
/// The class a power belongs to; a new power switches off the active powers of its class.
/// </summary>
public enum PowerType
{
	/// <summary>
	/// Powers that move the player themselves (umbrella, wall walking, cartwheel, shortcut).
	/// </summary>
	Movement,

	/// <summary>
	/// Powers that pull coins to the player.
	/// </summary>
	Magnet,

	/// <summary>
	/// Powers that raise the value of the coins collected.
	/// </summary>
	CoinMultiplier
}
