/*
 * Holds the start floor and collapse time for a run, copied from two tower upgrade entries each
 * time Update is called.
 */
namespace EVDAFEN
{
    public class GameplaySettings
    {
        public int      StartFloor;
        public float    CollapseTime;

        public void Update(TowerUpgradeDatabase pDB)
        {
            this.StartFloor = pDB.GetUpgradeData<IncreasedStartFloorUpgradeData>().StartFloor;
            this.CollapseTime = pDB.GetUpgradeData<SlowerCollapseUpgradeData>().Seconds;
        }
    }
}
