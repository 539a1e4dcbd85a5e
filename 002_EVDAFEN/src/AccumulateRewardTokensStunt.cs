/*
 * Counts cashed reward tokens as persistent progress, driven by the OnCashedRewardToken override
 * rather than by game events, so game start and end do nothing.
 */
using UnityEngine;

public class AccumulateRewardTokensStunt : Stunt
{
	public int RewardTokenCount;

    private int _currentCount;
	
	protected override void OnGameStarted()
	{
	}
	
	protected override void OnGameEnded()
	{
	}

    public override int GetPersistentProgressGoal()
    {
        return RewardTokenCount;
    }

    public override void OnCashedRewardToken()
    {
        if(!IsCompleted)
        {
            // Rereads the saved count on each call, so the field stays in step with stored
            // progress.
            _currentCount = StuntsProgress.GetStuntProgress(Id);

            _currentCount++;

            StuntsProgress.SetStuntProgress(Id, _currentCount);

            if(_currentCount >= RewardTokenCount)
            {
                Complete();
            }
        }
    }
}
