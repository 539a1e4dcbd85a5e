using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// Implementation of a tower layout for arcade mode.
    /// </summary>
    public class ArcadeModeTowerLayout : ITowerLayout
    {
        /// <summary>
        /// Describes the distance between floors.
        /// </summary>
        private const float FloorSpacing = 4.71f;

        /// <summary>
        /// Describes the distance between coins in a formation.
        /// </summary>
        private const float CoinFormationSpacing = 0.9f;

        /// <summary>
        /// Describes coin formations for a level.
        /// </summary>
        private static readonly CoinFormation[] CoinFormations =
        {
            new CoinFormation(CoinFormationSpacing, new float[] { -1, 0, 1, 0, -1, 2, 1, 2 }),
            new CoinFormation(CoinFormationSpacing, new float[] { -2, 0, 0, 0, 2, 0 }),
            new CoinFormation(CoinFormationSpacing, new float[] { -2, 0, 0, 0, 2, 0, -2, 2, 0, 2, 2, 2 }),
            new CoinFormation(CoinFormationSpacing, new float[] { -2, 0, 0, 0, 2, 0, -1, 2, 1, 2 }),
            new CoinFormation(CoinFormationSpacing, new float[] { -1, 0, 1, 0, 0, 2 })
        };

        /// <summary>
        /// The list of all spawn gimmick data.
        /// </summary>
        private static readonly Dictionary<FloorType, GimmickSpawnData> GimmickSpawnDefinitions =
            new Dictionary<FloorType, GimmickSpawnData>
            {
                {
                    FloorType.Normal,
                    new GimmickSpawnData
                    {
                        MinSectionLength = 5,
                        MaxSectionLength = 25,
                        Weight = 20f
                    }
                },
                {
                    FloorType.HorizontalMoving,
                    new GimmickSpawnData
                    {
                        FloorType = FloorType.HorizontalMoving,
                        BeginAtFloor = 100,
                        MinSectionLength = 5,
                        MaxSectionLength = 30,
                        MaxSectionLengthAtFloor = 400,
                        Weight = 20f,
                        MinWidth = 4
                    }
                },
                {
                    FloorType.Bumper,
                    new GimmickSpawnData
                    {
                        FloorType = FloorType.Bumper,
                        BeginAtFloor = 200,
                        EndAtFloor = 600,
                        MinSectionLength = 5,
                        MaxSectionLength = 30,
                        MaxSectionLengthAtFloor = 500,
                        Weight = 20f
                    }
                },
                {
                    FloorType.Breakable,
                    new GimmickSpawnData
                    {
                        FloorType = FloorType.Breakable,
                        BeginAtFloor = 300,
                        MinSectionLength = 5,
                        MaxSectionLength = 30,
                        MaxSectionLengthAtFloor = 600,
                        Weight = 20f
                    }
                },
                {
                    FloorType.MovingBumper,
                    new GimmickSpawnData
                    {
                        FloorType = FloorType.MovingBumper,
                        BeginAtFloor = 400,
                        EndAtFloor = 1000,
                        MinSectionLength = 5,
                        MaxSectionLength = 30,
                        MaxSectionLengthAtFloor = 700,
                        Weight = 20f
                    }
                }, 
            };

        /// <summary>
        /// Seed for special floors.
        /// </summary>
        private float _specialFloorSeed;

        /// <summary>
        /// The floor section currently being generated.
        /// </summary>
        private FloorSection _currentFloorSection;

        #region ITowerLayout

        /// <summary>
        /// The first floor in the game.
        /// </summary>
        public int StartFloor { get; set; }

        /// <summary>
        /// Returns the skin for this height; skins change every 100 floors and repeat every 700 floors.
        /// </summary>
        public string GetSkinAtHeight(float pHeight)
        {
            // Skins cycle every 700 floors, so floor 750 gives 750 % 700 = 50, which is "Stone"
            // again.
            var floor = this.GetFloorLevelAtHeight(pHeight) % 700;

            if (floor < 100)
            {
                return "Stone";
            }
            if (floor < 200)
            {
                return "Snow";
            }
            if (floor < 300)
            {
                return "Metal";
            }
            if (floor < 400)
            {
                return "Awning";
            }
            if (floor < 500)
            {
                return "Laser";
            }
            if (floor < 600)
            {
                return "Mushroom";
            }

            return "Cake";
        }

        /// <summary>
        /// Returns the floor description based on the height of the floor.
        /// </summary>
        public IFloorDescription GetFloorDescription(float pHeight, bool pFullWidthFloorEvery25th)
        {
            var floorLevel = this.GetFloorLevelAtHeight(pHeight);
            var width = 1;

            // The two floors just above the start floor are always missing. The start floor itself
            // falls through to the full-width case below.
            if (floorLevel > StartFloor && floorLevel <= StartFloor + 2)
            {
                return MissingFloorDescription.StaticInstance;
            }
            // Milestone floors (every 50th) and the start floor span the full 20 segments.
            if (floorLevel % MilestoneFloorSpacing == 0 || floorLevel == StartFloor)
            {
                return new NormalFloorDescription(FullWidthInSegments);
            }
            if (pFullWidthFloorEvery25th && floorLevel % 25 == 0)
            {
                return new NormalFloorDescription(FullWidthInSegments);
            }
            // Only odd floors above 1000 can go missing, so two missing floors are never adjacent.
            // At floor 1251 the chance is (1251 - 1000) / 500 ≈ 0.5.
            if (floorLevel > 1000 && floorLevel % 2 == 1)
            {
                // Odd floors go missing with a chance rising from 0% at floor 1000 to 100% at floor 1500 and beyond.
                var probability = Mathf.Clamp01((float) (floorLevel - 1000) / 500f);

                if (Random.value <= probability)
                {
                    return MissingFloorDescription.StaticInstance;
                }
            }

            // Start wide and get narrower as you progress.
            int minWidth, maxWidth;

            // Each band lowers the range as the floor rises. At floor 25, maxWidth =
            // round(Lerp(15, 9, 0.5)) = 12, so the width is 7..12.
            if (floorLevel < 50)
            {
                minWidth = 7;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(15, 9, (float)floorLevel / 50f));
            }
            else if (floorLevel < 200)
            {
                minWidth = 6;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(13, 7, (float)(floorLevel - 50) / 150f));
            }
            else if (floorLevel < 300)
            {
                minWidth = 5;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(9, 6, (float)(floorLevel - 200) / 100f));
            }
            else if (floorLevel < 500)
            {
                minWidth = 4;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(7, 4, (float)(floorLevel - 300) / 200f));
            }
            else if (floorLevel < 750)
            {
                minWidth = 3;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(7, 4, (float) (floorLevel - 500)/250f));
            }
            else if (floorLevel < 1000)
            {
                minWidth = 3;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(6, 3, (float) (floorLevel - 750)/250f));
            }
            else if (floorLevel < 1500)
            {
                minWidth = 2;
                maxWidth = Mathf.RoundToInt(Mathf.Lerp(4, 2, (float)(floorLevel - 1000) / 500f));
            }
            else
            {
                minWidth = maxWidth = 2;
            }

            // The int Random.Range excludes its max, hence the + 1 so maxWidth itself can be
            // picked.
            width = Random.Range(minWidth, maxWidth + 1);

            return this.GetFloorAtLevel(floorLevel, width);
        }

        /// <summary>
        /// Finds an appropriate floor for the next level based on the current floor section and width.
        /// </summary>
        private IFloorDescription GetFloorAtLevel(int pLevel, int pWidth)
        {
            // A new 60-floor normal section starts when there is none yet, or when the level drops
            // below the current section, as on a new game.
            if (_currentFloorSection == null || pLevel < _currentFloorSection.StartFloor)
            {
                var gimmickData = GimmickSpawnDefinitions[FloorType.Normal];
                _currentFloorSection = new FloorSection(gimmickData.FloorType, pLevel, 60, gimmickData);
            }

            // The current section covers StartFloor .. StartFloor + Height - 1. Once the level
            // passes that, a new section begins at this level.
            if (_currentFloorSection.StartFloor + _currentFloorSection.Height - 1  < pLevel)
            {
                var floorType = FloorType.Normal;

                // Gimmick sections only follow normal sections.
                if (_currentFloorSection.FloorType == FloorType.Normal)
                {
                    floorType = GetRandomType(pLevel);
                }

                var gimmickData = GimmickSpawnDefinitions[floorType];

                int sectionLength;
                if (floorType != FloorType.Normal)
                {
                    // The section length cap grows linearly from BeginAtFloor to
                    // MaxSectionLengthAtFloor. For HorizontalMoving at floor 250: factor = 150 /
                    // 300 = 0.5, cap = (int)(5 + 0.5 * 25) = 17, length 5..16.
                    var factor = Mathf.Clamp01((float) (pLevel - gimmickData.BeginAtFloor) /
                                 (float) (gimmickData.MaxSectionLengthAtFloor - gimmickData.BeginAtFloor));
                    var maxSectionLength =
                        (int) (gimmickData.MinSectionLength +
                               (factor * (gimmickData.MaxSectionLength - gimmickData.MinSectionLength)));
                    // At BeginAtFloor the cap equals the min, and the int Random.Range then
                    // returns the min (5).
                    sectionLength = Random.Range(gimmickData.MinSectionLength, maxSectionLength);
                }
                else
                {
                    // Normal sections run 5..24 floors, since the int max is exclusive.
                    sectionLength = Random.Range(gimmickData.MinSectionLength, gimmickData.MaxSectionLength);
                }

                _currentFloorSection = new FloorSection(gimmickData.FloorType, pLevel, sectionLength, gimmickData);
            }

            if (_currentFloorSection.GetIsFloorActive(pLevel))
            {
                // The gimmick's MinWidth raises the width, so horizontal moving floors are at
                // least 4 segments wide.
                return this.CreateFloorDescription(GimmickSpawnDefinitions[_currentFloorSection.FloorType], pWidth);
            }

            return new NormalFloorDescription(pWidth);
        }

        /// <summary>
        /// Returns a random type of floor for this height.
        /// </summary>
        private FloorType GetRandomType(int pLevel)
        {
            // A gimmick is eligible when BeginAtFloor <= level <= EndAtFloor. For example, Bumper
            // is still eligible at 600 and not at 601.
            var availableGimmicks = new List<GimmickSpawnData>();

            var totalWeight = 0f;
            foreach (var entry in GimmickSpawnDefinitions.Values)
            {
                if (entry.FloorType == FloorType.Normal)
                {
                    continue;
                }
                if (entry.BeginAtFloor > pLevel)
                {
                    continue;
                }
                if (entry.EndAtFloor < pLevel)
                {
                    continue;
                }

                availableGimmicks.Add(entry);
                totalWeight += entry.Weight;
            }

            // Weighted pick over the eligible gimmicks. If none is eligible, totalWeight is 0 and
            // Normal is returned.
            var randomWeight = totalWeight * Random.value;
            var summedWeight = 0f;
            var lastGimmick = FloorType.Normal;
            foreach (var data in availableGimmicks)
            {
                summedWeight += data.Weight;
                if (randomWeight < summedWeight)
                {
                    return data.FloorType;
                }

                lastGimmick = data.FloorType;
            }

            // If weighting totals are 20, and randomWeight is 20 (e.g., Random.value was 1)
            // Then summedWeight may not exceed randomWeight just due to floating point errors
            // Thus, return the last gimmick or worst case just return normal
            return lastGimmick;
        }



        /// <summary>
        /// Called after a floor has been set up; nothing to do in arcade mode.
        /// </summary>
        public void PostSetupFloor(Floor pFloor)
        {
        }

        /// <summary>
        /// Returns the coin formation for this floor, if one exists.
        /// </summary>
        /// <param name="pFloor">The floor being generated.</param>
        /// <param name="pFormation">The coin formation to create.</param>
        /// <returns>True if there is a formation, false if there is no formation for this row.</returns>
        public bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation)
        {
            var floorLevel = this.GetFloorLevelAtHeight(pFloor.Height);

            // No coin formation on the first 10 floors after each milestone, e.g. floors 50..59.
            if (floorLevel % MilestoneFloorSpacing < 10)
            {
                pFormation = null;
                return false;
            }
            // No coins on the start floor or the two missing floors above it.
            if (floorLevel >= StartFloor && floorLevel <= StartFloor + 2)
            {
                pFormation = null;
                return false;
            }

            pFormation = CoinFormations.Choose();
            return pFormation != null;
        }

        public bool GetPowerupForFloor(Floor pFloor)
        {
            var floorLevel = GetFloorLevelAtHeight(pFloor.Height);
            // Only floors 22, 46, 70, ... (every 24th, offset 22) get a powerup.
            return floorLevel % 24 == 22;
        }

        /// <summary>
        /// Get the associated floor level at this height.
        /// </summary>
        /// <param name="pHeight">Height.</param>
        /// <returns>Floor level at this height.</returns>
        public int GetFloorLevelAtHeight(float pHeight)
        {
            // The 0.1 slack keeps a height that sits exactly on a floor from rounding down to the
            // floor below. For example, 47.1 → 47.2 / 4.71 ≈ 10.02 → floor 10 + StartFloor.
            return Mathf.FloorToInt((pHeight + 0.1f) / FloorSpacing) + StartFloor;
        }

        /// <summary>
        /// Get the height associated with this floor level.
        /// </summary>
        /// <param name="pFloorLevel">Floor level.</param>
        /// <param name="pIgnoreStartFloor">If true, the floor level includes the start floor. (Not typically done).</param>
        /// <returns>Height associated with that floor level.</returns>
        public float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false)
        {
            if (pIgnoreStartFloor)
            {
                return pFloorLevel * FloorSpacing;
            }

            // The inverse of GetFloorLevelAtHeight, leaving out the 0.1 slack.
            return (pFloorLevel - StartFloor) * FloorSpacing;
        }

        /// <summary>
        /// The next height for a new floor.
        /// </summary>
        public float GetNextFloorHeight(float pPreviousFloorHeight)
        {
            return pPreviousFloorHeight + FloorSpacing;
        }

        /// <summary>
        /// The width of one segment in the floor.
        /// </summary>
        public float SegmentBaseWidth
        {
            get { return 1f; }
        }

        /// <summary>
        /// The amount of segments that comprise the full width of the screen.
        /// </summary>
        public int FullWidthInSegments
        {
            get { return 20; }
        }

        /// <summary>
        /// Description of milestone floors.
        /// </summary>
        public int MilestoneFloorSpacing
        {
            get { return 50; }
        }

        /// <summary>
        /// The height between coin plats
        /// </summary>
        public float CoinRowSpacing
        {
            get { return FloorSpacing; }
        }

        /// <summary>
        /// Creates a new floor description.
        /// </summary>
        private IFloorDescription CreateFloorDescription(GimmickSpawnData pData, int pWidth)
        {
            // CreateFloorDescription never returns a floor narrower than the gimmick's MinWidth.
            pWidth = Mathf.Max(pData.MinWidth, pWidth);

            switch (pData.FloorType)
            {
                case FloorType.HorizontalMoving:
                    return new HorizontalMovingFloorDescription(pWidth);
                case FloorType.Bumper:
                    return new BumperFloorDescription(pWidth);
                case FloorType.Breakable:
                    return new BreakableFloorDescription(pWidth);
                case FloorType.MovingBumper:
                    return new MovingBumperFloorDescription(pWidth);
                default:
                    return new NormalFloorDescription(pWidth);
            }
        }

        public bool IsStuntManagerEnabled
        {
            get { return true; }
        }

        #endregion
    }

    /// <summary>
    /// Describes a section of floors at a height interval that will all maintain a structure.
    /// </summary>
    class FloorSection
    {
        /// <summary>
        /// The first floor of this section.
        /// </summary>
        public int StartFloor;

        /// <summary>
        /// The number of floors in this section.
        /// </summary>
        public int Height;

        /// <summary>
        /// The type of floor for this section.
        /// </summary>
        public FloorType FloorType;

        private bool[] _isFloorActive;

        /// <summary>
        /// Creates a new FloorSection object.
        /// </summary>
        public FloorSection(FloorType pFloorType, int pStartFloor, int pHeight, GimmickSpawnData pSpawnData)
        {
            this.FloorType = pFloorType;
            this.StartFloor = pStartFloor;
            this.Height = pHeight;
        }

        public bool GetIsFloorActive(int pLevel)
        {
            return true;
        }
    }

    /// <summary>
    /// Contains information about different gimmick floors.
    /// </summary>
    class GimmickSpawnData
    {
        public int MinSectionLength;
        public int MaxSectionLength;
        public int MaxSectionLengthAtFloor;
        public float Weight;
        public int BeginAtFloor;
        /// <summary>
        /// This large default means a gimmick has no upper floor limit unless one is set.
        /// </summary>
        public int EndAtFloor = 99999999;
        public FloorType FloorType;
        /// <summary>
        /// A MinWidth of 1 leaves the random width unchanged.
        /// </summary>
        public int MinWidth = 1;
    }
}
