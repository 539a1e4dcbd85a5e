/*
 * Unity asset holding the booster metadata array that BoosterDatabase loads; GetBooster scans
 * entries in order and returns the first with a matching Id, else null.
 */
using UnityEngine;

public class BoosterDatabaseManifest : ScriptableObject
{
    public EVDAFEN.BoosterMetadata[]    Boosters;

    public EVDAFEN.BoosterMetadata GetBooster(string pId)
    {
        foreach(EVDAFEN.BoosterMetadata booster in Boosters)
        {
            if(booster.Id == pId)
            {
                return booster;
            }
        }

        return null;
    }

}
