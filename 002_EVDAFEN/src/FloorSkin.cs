using UnityEngine;

/// <summary>
/// The container of the floor model and its segments.
/// </summary>
[System.Serializable]
public class FloorSkin
{
    /// <summary>
    /// The id of the floor skin now.
    /// </summary>
    public string Id;

    /// <summary>
    /// Boring static segments.
    /// </summary>
    public Transform[] LeftEndSegments;

    /// <summary>
    /// Same.
    /// </summary>
    public Transform[] RightEndSegments;
    
    /// <summary>
    /// Prefabs for spawning.
    /// </summary>
    public Transform[] OneWidthSegments;

    /// <summary>
    /// Same.
    /// </summary>
    public Transform[] TwoWidthSegments;

    /// <summary>
    /// Same.
    /// </summary>
    public Transform[] ThreeWidthSegments;
    
    /// <summary>
    /// Used to spruce up the floors.
    /// </summary>
    public Transform[] Signs;

    /// <summary>
    /// Plays on a jump.
    /// </summary>
    public AudioClip[] JumpSounds;

    /// <summary>
    /// These are the particles that are spawned when a breakable floor breaks.
    /// </summary>
    public ParticleSystem DisintegrateParticles;

    /// <summary>
    /// Particles that play when a floor shakes.
    /// </summary>
    public ParticleSystem ShakeParticles;
}
