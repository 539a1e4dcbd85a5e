/*
 * Completes after NumberOfJumps consecutive landings at or above MinimumFloorLevel that each climb
 * exactly FloorInterval levels from the previous landing. Any other landing resets the streak but
 * still becomes the new reference level.
 */
using EVDAFEN;
using UnityEngine;

public class ComboJumpStunt : Stunt
{
    public int FloorInterval;
    public int NumberOfJumps;
    public int MinimumFloorLevel;

    protected int _lastLevel;
    protected int _streakLength;

    protected override void OnGameStarted()
    {
        _lastLevel = 0;
        _streakLength = 0;
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    private void OnLandedOnFloor(Floor pFloor)
    {
        if(!IsCompleted)
        {
            // E.g. interval 2: landings on 2, 4, 6 give a streak of 3; landing on 7 then resets
            // it, and 9 starts a new streak of 1.
            if(pFloor.OriginalLevel >= MinimumFloorLevel && (pFloor.OriginalLevel - _lastLevel) == FloorInterval)
            {
                _streakLength++;

                if(_streakLength >= NumberOfJumps)
                {
                    Complete();
                }
            }
            else
            {
                _streakLength = 0;
            }

            // Starts at 0 each game, so the first landing counts only if its level equals the
            // interval.
            _lastLevel = pFloor.OriginalLevel;
        }
    }
}
