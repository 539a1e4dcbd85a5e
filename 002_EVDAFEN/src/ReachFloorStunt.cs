/*
 * Completes when the player reaches FloorToReach under optional conditions: no non-coin powerups
 * or no coins below the target height, a required enabled booster, and a matching outfit. Game
 * start checks the booster and the outfit once and computes the target height. A forbidden pickup
 * below that height clears the prerequisites and drops the landing handler. Without Exactly,
 * completion happens on a landing; with Exactly, it is checked at game end against the exact
 * highest floor.
 */
using EVDAFEN;
using UnityEngine;
 
public class ReachFloorStunt : Stunt
{
    public int FloorToReach;
    public bool WithoutPowerups;
    public bool WithoutCoins;
    public bool Exactly;
    public string RequiredBooster;
    public bool RequireOutfit;
    public PlayerCustomizationSettings Outfit;

    protected float _targetHeight;
    protected bool _hasPrerequisites;

    public override bool IsAvailable
    {
        get
        {
            // Powerup-free and coin-free variants count floors relative to the start floor, so
            // they stay available whatever start floor the profile uses.
            return WithoutPowerups 
                || WithoutCoins
                || PlayerProfileRegistry.Instance.ActiveProfile.GameplaySettings.StartFloor < FloorToReach;
        }
    }

    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLanded;

        _hasPrerequisites = true;

        if(WithoutPowerups)
        {
            _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
        }

        if(WithoutCoins)
        {
            _gameContext.Player.PickupCollector.CollectedCoin += OnCollectedCoin;
        }

        if(!string.IsNullOrEmpty(RequiredBooster))
        {
            if(!_gameContext.CurrentGameParameters.HasEnabledBooster(RequiredBooster))
            {
                _hasPrerequisites = false;
            }
        }

        if(RequireOutfit)
        {
            PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;

            bool matches = true;

            // Each outfit field is a wildcard when empty or negative; e.g. an empty HatId and a
            // ShirtColorIndex of -1 leave only skin and pants to check.
            matches &= string.IsNullOrEmpty(Outfit.HatId) || (profile.EquippedHat == Outfit.HatId);
            matches &= Outfit.SkinColorIndex < 0 || (profile.EquippedSkinColorIndex == Outfit.SkinColorIndex);
            matches &= Outfit.ShirtColorIndex < 0 || (profile.EquippedShirtColorIndex == Outfit.ShirtColorIndex);
            matches &= Outfit.PantsColorIndex < 0 || (profile.EquippedPantsColorIndex == Outfit.PantsColorIndex);

            if(!matches)
            {
                Debug.Log("Outfit is unsuitable for completing stunt, canceling");
                _hasPrerequisites = false;
            }
        }

        if(WithoutCoins || WithoutPowerups)
        {
            // The layout is queried with true in the coin-free and powerup-free modes, the same
            // modes in which the level property below subtracts the start floor.
            _targetHeight = _gameContext.TowerLayout.GetHeightAtFloorLevel(FloorToReach, true);
        }
        else
        {
            _targetHeight = _gameContext.TowerLayout.GetHeightAtFloorLevel(FloorToReach, false);
        }
    }

    private void OnCollectedCoin(int pValue)
    {
        // Only collections below the target height disqualify; once the player is above it, coins
        // no longer matter.
        if(_gameContext.Player.Movement.Position.y < _targetHeight)
        {
            _hasPrerequisites = false;
            _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
        }
    }

    private void OnCollectedPickup(Upgrades pPickup)
    {
        if(pPickup == Upgrades.Coin)
        {
            return;
        }

        if(_gameContext.Player.Movement.Position.y < _targetHeight)
        {
            _hasPrerequisites = false;
            _gameContext.Player.Movement.LandedOnFloor -= OnLanded;
        }
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLanded;

        if(WithoutPowerups)
        {
            _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
        }

        if(WithoutCoins)
        {
            _gameContext.Player.PickupCollector.CollectedCoin -= OnCollectedCoin;
        }

        // Exactly is checked only here, so climbing past the target fails; e.g. target 20 with a
        // highest floor of 21 never completes.
        if(Exactly && _hasPrerequisites && HighestFloorLevelThisRound == FloorToReach)
        {
            Complete();
        }
    }

    /// <summary>
    /// Hides the context value: in coin-free or powerup-free modes it counts levels above the start
    /// floor, e.g. highest 15 with start 5 gives 10.
    /// </summary>
    protected int HighestFloorLevelThisRound
    {
        get
        {
            if(WithoutCoins || WithoutPowerups)
            {
                return _gameContext.HighestFloorLevelThisRound - _gameContext.TowerLayout.StartFloor;
            }
            else
            {
                return _gameContext.HighestFloorLevelThisRound;
            }
        }
    }
    
    protected void OnLanded(Floor pFloor)
    {
        if(!Exactly && _hasPrerequisites && !IsCompleted && HighestFloorLevelThisRound >= FloorToReach)
        {
            Complete();
        }
    }
}
