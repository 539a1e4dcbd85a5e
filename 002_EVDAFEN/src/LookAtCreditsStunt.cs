/*
 * Offered only until it has been completed once. At game start it completes if the stunt's
 * recorded start time is earlier than the profile's last credits-screen time, meaning the credits
 * were seen after the stunt began.
 */
using System;
using EVDAFEN;
using UnityEngine;

public class LookAtCreditsStunt : Stunt
{
    public override bool IsAvailable
    {
        get 
        { 
            return PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetCompleteCount(Id) == 0; 
        }
    }

    protected override void OnGameStarted()
    {
        DateTime? started = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetStarted(Id);

        if(started.HasValue)
        {
            if(started.Value < PlayerProfileRegistry.Instance.ActiveProfile.LastTimeSeenCreditsScreen)
            {
                Complete();
            }
        }
    }
    
    protected override void OnGameEnded()
    {
    }
}
