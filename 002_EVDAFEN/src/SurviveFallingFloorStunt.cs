/*
 * Counts landings on falling floors, but checks the count only on the next landing on a
 * non-falling floor, so a run must end on solid ground to count. With Consecutive, each solid
 * landing resets the count; otherwise falling floors add up over the game.
 */
using EVDAFEN;

public class SurviveFallingFloorStunt : Stunt 
{
    public int FallingFloorsToJumpOn;
    public bool Consecutive;
    
    private int _currentFallingFloorCount;
	
	protected override void OnGameStarted()
	{
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
		
		_currentFallingFloorCount = 0;
	}
	
	protected override void OnGameEnded()
	{
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
	}
	
	protected void OnLanded(Floor pFloor)
	{
		if(pFloor.IsFalling)
		{
			_currentFallingFloorCount++;
		}
		else
		{
            if(!IsCompleted && _currentFallingFloorCount >= FallingFloorsToJumpOn)
            {
                Complete();
            }
			
			if(Consecutive)
			{				
				_currentFallingFloorCount = 0;
			}
		}
	}
}
