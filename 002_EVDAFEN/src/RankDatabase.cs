/*
 * Asset holding rank levels, each with a rank text id, an XP requirement and a coin reward, looked
 * up by level index. Levels past the end of the table reuse the last entry's text id and reward,
 * while the XP requirement is extrapolated.
 */
using EVDAFEN;
using System;
using UnityEngine;

public class RankDatabase : ScriptableObject
{
    
    [Serializable]
    public class Level
    {
        public string RankStringId;
        public int AccumulatedXpRequirement;
        public int CoinReward;
    }

    public Level[] Levels;
    
    
    public string GetLevelRankStringId(int pLevel)
    {
        if (pLevel >= Levels.Length) return this.GetLevelRankStringId(Levels.Length-1);
        return Levels[pLevel].RankStringId;
    }

    public int GetXpToLevelUpFromLevel(int pLevel)
    {
        if (pLevel >= Levels.Length)
        {
            // Continues the last step linearly. If the last two requirements are 900 and 1000 and
            // there are 10 levels, level 10 gives 1100 and level 12 gives 1300; this needs at
            // least two levels.
            return Levels[Levels.Length-1].AccumulatedXpRequirement + (Levels[Levels.Length-1].AccumulatedXpRequirement-Levels[Levels.Length-2].AccumulatedXpRequirement)*(pLevel-Levels.Length+1);
        }
        return Levels[pLevel].AccumulatedXpRequirement;
    }

    public int GetCoinReward(int pLevel)
    {
        if (pLevel >= Levels.Length) return GetCoinReward(Levels.Length - 1);
        return Levels[pLevel].CoinReward;
    }
}
