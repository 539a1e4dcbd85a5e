/// <summary>
/// Multiplies the value of the coins the player collects by Factor while it is on.
/// </summary>
public class CoinMultiplierPower : Power
{
	public int Factor = 2;

	private PickupCollector _collector;

	protected void Awake()
	{
		PowerType = PowerType.CoinMultiplier;
	}

	public void SwitchOn(Player pPlayer)
	{
		SwitchOn(pPlayer.GameContext);
		_collector = pPlayer.PickupCollector;
		_collector.AddCoinValueFactor(Factor);
	}

	public override void SwitchOff()
	{
		if (_collector != null)
		{
			_collector.RemoveCoinValueFactor(Factor);
			_collector = null;
		}
		base.SwitchOff();
	}
}
