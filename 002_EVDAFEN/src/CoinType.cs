/// <summary>
/// The kinds of coin, named after the value they are worth: x1 is worth one coin, x3 three.
/// </summary>
public enum CoinType
{
	x1,
	x2,
	x3
}
