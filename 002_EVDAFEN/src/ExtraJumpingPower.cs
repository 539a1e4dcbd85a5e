/// <summary>
/// The cartwheel: boosts the player's next jumps. Declared here with the members its callers use;
/// its behaviour comes with [powers].
/// </summary>
public class ExtraJumpingPower : Power
{
	public void SwitchOn(Player pPlayer, CartwheelUpgradeData pData)
	{
	}
}
