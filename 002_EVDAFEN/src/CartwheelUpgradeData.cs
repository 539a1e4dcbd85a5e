/// <summary>
/// Per-level settings handed to the extra-jumping power when it is switched on.
/// </summary>
[System.Serializable]
public class CartwheelUpgradeData
{
    public bool MediumMagnet;
    public int PowerJumpCount = 3;
    public int Floors = 3;
}
