/// <summary>
/// Coins credited by one upgrade level of the big coin.
/// </summary>
[System.Serializable]
public class BigCoinUpgradeData
{
    public int Coins = 50;
}
