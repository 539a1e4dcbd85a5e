namespace EVDAFEN
{
	/// <summary>
	/// Boosters that share a combination value cannot be selected together; selecting one
	/// deselects the others.
	/// </summary>
	public enum BoosterCombination
	{
		/// <summary>
		/// Combines with any other booster.
		/// </summary>
		None,

		/// <summary>
		/// The shortcut boosters, which launch the player up the tower; one per game.
		/// </summary>
		Shortcut
	}
}
