/*
 * Completes on landing on a floor whose original level beats the profile's all-time highest floor,
 * read once at game start so the bar stays fixed during the round.
 */
using UnityEngine;
 
public class BreakFloorRecordStunt : Stunt
{
    private int _record;

    protected override void OnGameStarted()
    {
        _record = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.AlltimeHighestFloor;

        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }
    
    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    protected void OnLandedOnFloor(Floor pFloor)
    {
        if(pFloor.OriginalLevel > _record)
        {
            Complete();
        }
    }
}
