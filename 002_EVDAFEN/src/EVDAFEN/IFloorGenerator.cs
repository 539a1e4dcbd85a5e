namespace EVDAFEN
{
	/// <summary>
	/// Builds floors in one skin and takes them back when they leave play.
	/// </summary>
	public interface IFloorGenerator
	{
		FloorSkin FloorSkin { get; }

		global::Floor GenerateFloor(int pSegmentWidth, string pLabel);

		void RecycleFloor(global::Floor pFloor);

		/// <summary>
		/// Destroys the floors kept for reuse.
		/// </summary>
		void ClearFloors();
	}
}
