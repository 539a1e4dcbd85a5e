/// <summary>
/// Pulls nearby coins to the player. Declared here with the members its callers use; its behaviour
/// comes with [powers].
/// </summary>
public class CoinMagnet : Power
{
	public static CoinMagnet Activate(Player pPlayer, CoinMagnet pPrefab)
	{
		return null;
	}
}
