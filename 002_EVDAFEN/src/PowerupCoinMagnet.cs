/// <summary>
/// The magnet powerup: a timed coin magnet with upgrade options. Declared here with the members its
/// callers use; its behaviour comes with [powers].
/// </summary>
public class PowerupCoinMagnet : Power
{
	public void SwitchOn(Player pPlayer, MagnetUpgradeData pData, float pValue)
	{
	}
}
