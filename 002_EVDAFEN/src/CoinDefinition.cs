/*
 * Value, sounds and animation clip name for one coin type.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinDefinition
{
    public CoinType Type;
    public int Value;
    public AudioClip[] PickupSounds;
    
    public string Clip = "Idle";
}
