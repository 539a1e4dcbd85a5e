/*
 * At game start, completes if at least a full day of local time has passed since this stunt's
 * recorded start; until a start time exists, nothing happens.
 */
using System;
using EVDAFEN;
using UnityEngine;

public class PlayTomorrowStunt : Stunt
{
    protected override void OnGameStarted()
    {
        DateTime? started = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetStarted(Id);

        if(started.HasValue)
        {
            DateTime startedTime = started.Value;

            if((DateTime.Now - startedTime).TotalDays >= 1)
            {
                Complete();
            }
        }
    }
    
    protected override void OnGameEnded()
    {
    }
}
