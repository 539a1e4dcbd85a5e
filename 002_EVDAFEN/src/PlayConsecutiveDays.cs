/*
 * At game start, completes if the profile's consecutive-days count already reaches DaysToPlay.
 */
using UnityEngine;
 
public class PlayConsecutiveDays : Stunt
{
    public int DaysToPlay;

    protected override void OnGameStarted()
    {
        if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.ConsecutiveDaysPlayed >= DaysToPlay)
        {
            Complete();
        }
    }
    
    protected override void OnGameEnded()
    {
    }
}
