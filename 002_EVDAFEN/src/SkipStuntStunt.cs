/*
 * Completes when OnSkippedStunt reports a skip of any stunt other than this one.
 */
using EVDAFEN;

public class SkipStuntStunt : Stunt 
{
    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
    }

    public override void OnSkippedStunt(Stunt pStunt)
    {
        if(!IsCompleted && pStunt != this)
        {
            Complete();
        }
    }
}
