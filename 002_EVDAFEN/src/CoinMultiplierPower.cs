/// <summary>
/// Raises the value of the coins the player collects while it is on. Declared here with the members
/// its callers use; its behaviour comes with [powers].
/// </summary>
public class CoinMultiplierPower : Power
{
	public void SwitchOn(Player pPlayer)
	{
	}
}
