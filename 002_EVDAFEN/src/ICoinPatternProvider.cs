/// <summary>
/// Places the coins of one special coin pattern while it is active, a row at a time as the
/// player climbs.
/// </summary>
public interface ICoinPatternProvider
{
	/// <summary>
	/// Height at which the pattern ends.
	/// </summary>
	float EndHeight { get; }

	/// <summary>
	/// Height the player must reach before the next row is placed.
	/// </summary>
	float NextGenerationAtHeight { get; }

	/// <summary>
	/// Starts the pattern at the given height.
	/// </summary>
	void Activate(float pHeight);

	/// <summary>
	/// Places the next row of coins.
	/// </summary>
	void GenerateCoins();
}
