namespace EVDAFEN
{
	/// <summary>
	/// The pickups and the upgrades the player can buy for them and for the tower. The names are
	/// part of text ids and saved profiles, so they must not change.
	/// </summary>
	public enum Upgrades
	{
		/// <summary>
		/// A plain coin pickup; it has no upgrade of its own.
		/// </summary>
		Coin,
		/// <summary>
		/// Chance of coins worth two or three.
		/// </summary>
		CoinValue,
		BigCoin,
		Umbrella,
		WallWalking,
		Cartwheel,
		Magnet,
		/// <summary>
		/// Tower upgrade: start higher up the tower.
		/// </summary>
		IncreasedStartFloor,
		/// <summary>
		/// Tower upgrade: the floors collapse more slowly.
		/// </summary>
		SlowerCollapse,
		/// <summary>
		/// A heading in the upgrade list, not an upgrade.
		/// </summary>
		SubHeader
	}
}
