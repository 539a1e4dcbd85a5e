/*
 * At game start, completes only if every id in BoosterIDs is among this game's enabled boosters,
 * which are copied into a list and searched with Contains; an empty BoosterIDs completes at once.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class PlayWithBoosterStunt : Stunt
{
    public string[] BoosterIDs;

    protected override void OnGameStarted()
    {
        List<string> enabledBoosters = new List<string>();

        foreach(var booster in _gameContext.CurrentGameParameters.EnabledBoosters)
        {
            enabledBoosters.Add(booster);
        }

        foreach(var booster in BoosterIDs)
        {
            if(!enabledBoosters.Contains(booster))
            {
                return;
            }
        }
		
        if(!IsCompleted)
        {
            Complete();
        }
    }
    
    protected override void OnGameEnded()
    {
    }
}
