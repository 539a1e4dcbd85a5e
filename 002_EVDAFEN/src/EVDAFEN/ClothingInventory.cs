/*
 * Records which clothing options the player has unlocked: shirt, pants and skin colours by index,
 * and hats by string id, each in its own set. The Has methods answer from the sets but grant some
 * options unconditionally, the Give methods add to them, and Serialize and Deserialize round-trip
 * all four sets as JSON arrays under fixed keys.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    public class ClothingInventory
    {
        public void Reset()
        {
            _ownedShirtColors.Clear();
            _ownedPantsColors.Clear();
            _ownedSkinColors.Clear();
            _ownedHats.Clear();
        }

        public bool HasShirtColor(int pColorIndex)
        {
            // Colour index 0 counts as owned without being given, so it needs no entry in the set.
            if(pColorIndex == 0)
            {
                return true;
            }

            return _ownedShirtColors.Contains(pColorIndex);
        }

        public bool HasPantsColor(int pColorIndex)
        {
            if(pColorIndex == 0)
            {
                return true;
            }

            return _ownedPantsColors.Contains(pColorIndex);
        }

        public bool HasSkinColor(int pColorIndex)
        {
            // Returns true for every index without reading _ownedSkinColors, so colours given
            // through GiveSkinColor do not change the answer.
            return true;
        }

        public bool HasHat(string pHatId)
        {
            // The default hat is always owned without being given.
            return pHatId == PlayerProfile.DefaultHat || _ownedHats.Contains(pHatId);
        }

        public void GiveShirtColor(int pColorIndex)
        {
            // Negative indices are rejected and all others are stored, including 0, which
            // HasShirtColor already treats as owned.
            if(pColorIndex < 0)
            {
                throw new ArgumentOutOfRangeException("pColorIndex");
            }

            if(!_ownedShirtColors.Contains(pColorIndex))
            {
                _ownedShirtColors.Add(pColorIndex);
            }
        }

        public void GivePantsColor(int pColorIndex)
        {
            if(pColorIndex < 0)
            {
                throw new ArgumentOutOfRangeException("pColorIndex");
            }

            if(!_ownedPantsColors.Contains(pColorIndex))
            {
                _ownedPantsColors.Add(pColorIndex);
            }
        }

        public void GiveSkinColor(int pColorIndex)
        {
            if(pColorIndex < 0)
            {
                throw new ArgumentOutOfRangeException("pColorIndex");
            }

            if(!_ownedSkinColors.Contains(pColorIndex))
            {
                _ownedSkinColors.Add(pColorIndex);
            }
        }

        public void GiveHat(string pHatId)
        {
            // Any string id is accepted as it is; giving the same id twice leaves a single entry.
            if(!_ownedHats.Contains(pHatId))
            {
                _ownedHats.Add(pHatId);
            }
        }

        public JSON.JValue Serialize()
        {
            JSON.JValue json = JSON.JValue.EmptyObject;

            // These keys must match the ones Deserialize reads back; set enumeration order is not
            // defined, so array order can differ between saves.
            json["shirts"] = JSON.JValue.FromEnumerable(_ownedShirtColors);
            json["pants"] = JSON.JValue.FromEnumerable(_ownedPantsColors);
            json["skins"] = JSON.JValue.FromEnumerable(_ownedSkinColors);
            json["hats"] = JSON.JValue.FromEnumerable(_ownedHats);

            return json;
        }

        /// <summary>
        /// Reads back what Serialize writes; a null value leaves every set empty.
        /// </summary>
        public void Deserialize(JSON.JValue pJson)
        {
            // Reset clears all four sets first, so a load replaces what was held rather than
            // merging with it.
            Reset();

            if(!pJson.IsNull)
            {
                foreach(JSON.JValue shirt in pJson["shirts"].AsList)
                {
                    _ownedShirtColors.Add(shirt);
                }
                foreach(JSON.JValue pants in pJson["pants"].AsList)
                {
                    _ownedPantsColors.Add(pants);
                }
                foreach(JSON.JValue skin in pJson["skins"].AsList)
                {
                    _ownedSkinColors.Add(skin);
                }
                foreach(JSON.JValue hat in pJson["hats"].AsList)
                {
                    _ownedHats.Add(hat);
                }
            }
        }

        /// <summary>
        /// Hash sets keep each index or id at most once.
        /// </summary>
        protected HashSet<int> _ownedShirtColors = new HashSet<int>();
        protected HashSet<int> _ownedPantsColors = new HashSet<int>();
        protected HashSet<int> _ownedSkinColors = new HashSet<int>();
        protected HashSet<string> _ownedHats = new HashSet<string>();
    }
}
