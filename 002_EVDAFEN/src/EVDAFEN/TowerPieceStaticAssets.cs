/*
 * Holds inspector-assigned assets shared by all tower skins. GetSpecialFloorSkin scans the special
 * floor skins in order and returns the first one whose Id matches, or null when none does.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
    [Serializable]
    public class TowerPieceStaticAssets
    {
        public tk2dFont FloorNumberFont;
        public FloorSkin[] SpecialFloorSkins;
        public TowerSkinManifest CommonBackgrounds;

        public TowerPieceStaticAssets()
        {

        }

        public FloorSkin GetSpecialFloorSkin(string pSkinId)
        {
            foreach (FloorSkin skin in SpecialFloorSkins)
            {
                if (skin.Id == pSkinId)
                {
                    return skin;
                }
            }
            return null;
        }
    }
}
