namespace EVDAFEN
{
	/// <summary>
	/// What one floor of the tower is: its width, its special skin and the setup it needs.
	/// </summary>
	public interface IFloorDescription
	{
		/// <summary>
		/// 0 for a missing floor.
		/// </summary>
		int WidthInSegments { get; }

		/// <summary>
		/// Empty for the skin of the tower at that height, else the id of a special floor skin.
		/// </summary>
		string Skin { get; }

		/// <summary>
		/// Adds what the kind of floor needs to a floor just created from this description.
		/// </summary>
		void PostCreate(global::Floor pFloor);
	}
}
