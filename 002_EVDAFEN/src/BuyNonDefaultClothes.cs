/*
 * When OnLeftMyStuff is called, completes if the equipped colour index for the chosen slot, shirt
 * or pants, is anything other than zero.
 */
using EVDAFEN;

public class BuyNonDefaultClothes : Stunt 
{
    public ClothingSlot Slot;

    protected override void OnGameStarted()
    {
    }

    protected override void OnGameEnded()
    {
    }

    public enum ClothingSlot { Pants, Shirt }

    public override void OnLeftMyStuff()
    {
        if(Slot == ClothingSlot.Shirt)
        {
            if(PlayerProfileRegistry.Instance.ActiveProfile.EquippedShirtColorIndex != 0)
            {
                Complete();
            }
        }
        else if(Slot == ClothingSlot.Pants)
        {
            if(PlayerProfileRegistry.Instance.ActiveProfile.EquippedPantsColorIndex != 0)
            {
                Complete();
            }
        }
    }
}
