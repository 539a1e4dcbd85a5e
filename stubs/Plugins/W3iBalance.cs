// Stand-in for the W3i offer-wall plugin's W3iBalance: an amount of one currency credited to the user.
public class W3iBalance
{
	public string amount;
	public string externalCurrencyId;
}
