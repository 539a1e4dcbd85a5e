/// <summary>
/// Per-level magnet settings passed to the coin magnet when it starts.
/// </summary>
[System.Serializable]
public class MagnetUpgradeData
{
    public bool DoubleCoin;
    public bool SuperStrong;
    public float AttractRadius = 4.0f;
    public float Duration = 10.0f;
}
