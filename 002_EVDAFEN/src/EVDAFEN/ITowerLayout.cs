namespace EVDAFEN
{
	/// <summary>
	/// The shape of a tower: where its floors are, how wide and of which kind, its skins and its
	/// coin formations.
	/// </summary>
	public interface ITowerLayout
	{
		/// <summary>
		/// The floor level the climb starts on, at height 0.
		/// </summary>
		int StartFloor { get; set; }

		/// <summary>
		/// Whether stunts run in a round on this tower.
		/// </summary>
		bool IsStuntManagerEnabled { get; }

		/// <summary>
		/// Floors apart of two milestone floors.
		/// </summary>
		int MilestoneFloorSpacing { get; }

		/// <summary>
		/// The height between two rows of coins.
		/// </summary>
		float CoinRowSpacing { get; }

		/// <summary>
		/// The number of segments that make up the full width of the tower.
		/// </summary>
		int FullWidthInSegments { get; }

		/// <summary>
		/// The width of one floor segment.
		/// </summary>
		float SegmentBaseWidth { get; }

		IFloorDescription GetFloorDescription(float pHeight, bool pFullWidthFloorEvery25th);

		float GetNextFloorHeight(float pPreviousFloorHeight);

		string GetSkinAtHeight(float pHeight);

		int GetFloorLevelAtHeight(float pHeight);

		/// <summary>
		/// The height of a floor level; with pIgnoreStartFloor the level is counted from the
		/// bottom of the tower instead of from the start floor.
		/// </summary>
		float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false);

		/// <summary>
		/// False when the floor gets no coins.
		/// </summary>
		bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation);
	}
}
