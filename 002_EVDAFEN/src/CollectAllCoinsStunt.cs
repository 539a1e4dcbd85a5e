/*
 * Completes if no untaken coins remain below the target floor's height once the player lands at or
 * above it. If a coin below that height is recycled untaken, or the first qualifying landing is
 * more than 40 units above it, both handlers are unsubscribed and the stunt cannot finish this
 * round.
 */
using EVDAFEN;
using UnityEngine;

public class CollectAllCoinsStunt: Stunt
{
    public int UpToFloor;
    private float _heightOfFloor;

    protected override void OnGameStarted()
    {
        _heightOfFloor = _gameContext.TowerLayout.GetHeightAtFloorLevel(UpToFloor, true);

        _gameContext.PickupGenerator.RecycleUntakenCoin += OnCoinRecycled;
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
    }

    private void Deactivate()
    {
        _gameContext.PickupGenerator.RecycleUntakenCoin -= OnCoinRecycled;
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    private void OnLandedOnFloor(Floor pFloor)
    {
        if(IsCompleted)
        {
            return;
        }

        if(pFloor.Height >= _heightOfFloor)
        {
            //We also passed the floor, so if there are no untaken coins etc anymore at this floor, we did it
            if(pFloor.Height > _heightOfFloor + 40)
            {
                Debug.LogWarning("Stunt deactivated! Too high up to ever complete this stunt");
                Deactivate();
                return;
            }

            // The check starts at height zero, so every coin below the target counts, not only
            // those near it.
            if(_gameContext.PickupGenerator.HasUntakenCoinsBetween(0f, _heightOfFloor))
            {
                return;
            }
            
            Complete();
        }
    }

    protected void OnCoinRecycled(float pHeight)
    {
        if(pHeight < _heightOfFloor)
        {
            Debug.LogWarning("Stunt deactivated! A coin we needed to pickup was recycled!");
            Deactivate();
        }
    }

    protected override void OnGameEnded()
    {
        Deactivate();
    }
}
