/*
 * A tower layout that describes no floors: floor queries return the shared missing-floor
 * description, no coins or powerups, level 0 and height 0. The next floor height is
 * float.MaxValue, a height no finite climb reaches. Fixed dimensions still give callers usable
 * numbers: 20 segments of width 1.0, so a full floor spans 20 units, milestones every 50 floors,
 * one coin type and coin rows 2.0 apart. Every height reports the "Stone" skin, and the stunt
 * manager reads as disabled.
 */
namespace EVDAFEN
{
    public class EmptyTowerLayout : ITowerLayout
    {
        TowerSkinProxy _skin;

        public EmptyTowerLayout()
        {
        }

        public int StartFloor
        {
            get;
            set;
        }
        public string GetSkinAtHeight (float pHeight)
        {
            return "Stone";
        }
        public IFloorDescription GetFloorDescription(float pHeight, bool pFullWidthFloorEvery25th)
        {
            return MissingFloorDescription.StaticInstance;
        }
        public bool GetCoinFormationForFloor (Floor pFloor, out CoinFormation pFormation)
        {
            pFormation = null;
            return false;
        }
        public bool GetPowerupForFloor (Floor pFloor)
        {
            return false;
        }
        public int GetFloorLevelAtHeight (float pHeight)
        {
            return 0;
        }
        public float GetNextFloorHeight (float pPreviousFloorHeight)
        {
            return float.MaxValue;
        }
        public float SegmentBaseWidth
        {
            get
            {
                return 1.0f;
            }
        }
        public int FullWidthInSegments
        {
            get
            {
                return 20;
            }
        }
        public int MilestoneFloorSpacing
        {
            get
            {
                return 50;
            }
        }
        public int GetCoinTypeCountForHeight (float pHeight)
        {
            return 1;
        }
        public float CoinRowSpacing
        {
            get
            {
                return 2.0f;
            }
        }
        public float GetHeightAtFloorLevel (int pFloorLevel, bool pIgnoreStartFloor = false)
        {
            return 0.0f;
        }
        public bool IsStuntManagerEnabled
        {
            get
            {
                return false;
            }
        }
    }
}
