/*
 * When OnLeftMyStuff is called, completes if the equipped hat id differs from one fixed id string;
 * a null hat also counts as different.
 */
using EVDAFEN;

public class BuyNonDefaultHatStunt : Stunt 
{
    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
    }

    public override void OnLeftMyStuff()
    {
        if(IsCompleted)
        {
            return;
        }

        if(PlayerProfileRegistry.Instance.ActiveProfile.EquippedHat != "haroldcap")
        {
            Complete();
        }
    }
}
