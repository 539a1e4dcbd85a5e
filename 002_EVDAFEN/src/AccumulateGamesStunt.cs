/*
 * Counts finished games as persistent progress, adding one at each game end and completing once
 * the total reaches GamesToPlay.
 */
using UnityEngine;

public class AccumulateGamesStunt : Stunt
{
	public int GamesToPlay;
		
	protected override void OnGameStarted()
	{
	}
	
	protected override void OnGameEnded()
	{
        int newProgress = AddPersistentProgress(1);
		
        if(!IsCompleted && newProgress >= GamesToPlay)
        {
            Complete();
        }
	}

    public override int GetPersistentProgressGoal()
    {
        return GamesToPlay;
    }
}
