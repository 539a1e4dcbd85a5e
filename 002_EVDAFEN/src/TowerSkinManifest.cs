using UnityEngine;

/// <summary>
/// Scriptable object that defines a bundle for a skin.
/// </summary>
public class TowerSkinManifest : ScriptableObject
{
    /// <summary>
    /// The ID of this skin bundle.
    /// </summary>
    public string Id;

    /// <summary>
    /// Skin settings for the floors.
    /// </summary>
    public FloorSkin Floors;

    /// <summary>
    /// The prefab(s) to load for backgrounds.
    /// </summary>
    public BackgroundEntry[] Backgrounds;

    /// <summary>
    /// The prefab to load for half-height backgrounds.
    /// </summary>
    public BackgroundEntry[] BackgroundsHalf;
    
    /// <summary>
    /// The prefab to load for topper backgrounds.
    /// </summary>
    public BackgroundEntry[] BackgroundsTop;

    /// <summary>
    /// The prefab to load for bottom backgrounds.
    /// </summary>
    public BackgroundEntry[] BackgroundsBottom;

    /// <summary>
    /// Height of each background in meters.
    /// </summary>
    public float BackgroundSegmentHeight = 1;

    /// <summary>
    /// Weighting of a background for being spawned at a random time.
    /// </summary>
    [System.Serializable]
    public class BackgroundEntry
    {
        /// <summary>
        /// The object to spawn.
        /// </summary>
        public Transform Prefab;
        /// <summary>
        /// The weighting of this object.
        /// </summary>
        public float Weight;
    }

    /// <summary>
    /// [NON SERIALIZED DATA MEMBER] Returns the width in meters of each base segment for the floor.
    /// </summary>
    public float FloorBaseSegmentWidth
    {
        // This is fixed at 1 and not serialized, so bundles can't change it. It matches the
        // layout's SegmentBaseWidth of 1. Floor segment prefabs in a skin are expected to be built
        // on this one-meter unit, with two- and three-width pieces spanning two and three units.
        get { return 1; }
    }
}
