/// <summary>
/// The umbrella: lifts the player for a height at a speed. Declared here with the members its
/// callers use; its behaviour comes with [powers].
/// </summary>
public class UmbrellaPower : Power
{
	public void SwitchOn(Player pPlayer, float pHeight, float pSpeed, bool pMediumMagnet, bool pFlag)
	{
	}
}
