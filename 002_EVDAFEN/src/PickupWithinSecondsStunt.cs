/*
 * Completes when Pickups non-coin pickups are collected within Seconds of one another during one
 * game.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class PickupWithinSecondsStunt : Stunt
{
    public int Pickups;
    public float Seconds;

    private List<float> PickupTimes;


    protected override void OnGameStarted()
    {
        PickupTimes = new List<float>();
        _gameContext.Player.PickupCollector.CollectedPowerup += OnCollectedPickup;
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.PickupCollector.CollectedPowerup -= OnCollectedPickup;
    }
        
    private void OnCollectedPickup(Upgrades pPickup)
    {
        //Only time pickups
        if(pPickup == Upgrades.Coin)
        {
            return;
        }

        // The newest time goes first, so index Pickups - 1 holds the oldest of the latest Pickups
        // entries; e.g. with Pickups 3 and times 10, 12, 14, the elapsed time is 14 - 10 = 4
        // seconds.
        PickupTimes.Insert(0, Time.time);

        if(PickupTimes.Count < Pickups)
        {
            return;
        }

        float elapsed = Time.time - PickupTimes[Pickups - 1];

        if(!IsCompleted && elapsed <= Seconds)
        {
            Complete();
        }
    }
}
