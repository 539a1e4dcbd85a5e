/*
 * Keeps the set of collectible ids the player owns and supports adding, querying, counting and
 * removing them, plus a JSON round-trip as a flat id array; each id is stored at most once.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    public class CollectibleInventory
    {
        public void GiveCollectible(string pId)
        {
            if(!this.HasCollectible(pId))
            {
                _ownedCollectibles.Add(pId);
            }
        }

        public bool HasCollectible(string pId)
        {
            return _ownedCollectibles.Contains(pId);
        }

        public List<string> GetList()
        {
            // The list follows HashSet enumeration order, which is not a defined order.
            return EnumerableExtensions.ToList(_ownedCollectibles);
        }
        public int GetCollectibleCount()
        {
            return _ownedCollectibles.Count;
        }

        public void RemoveAllCollectibles()
        {
            _ownedCollectibles.Clear();
        }

        public void Remove(string pId)
        {
            // Removing an id that is not held does nothing.
            _ownedCollectibles.Remove(pId);
        }

        public JSON.JValue Serialize()
        {
            // Written as a plain array, the same shape that Deserialize reads back with AsList.
            return JSON.JValue.FromEnumerable(_ownedCollectibles);
        }

        /// <summary>
        /// Reads back the id list that Serialize writes; a null value leaves the set empty.
        /// </summary>
        public void Deserialize(JSON.JValue pJson)
        {
            _ownedCollectibles.Clear();

            if(!pJson.IsNull)
            {
                foreach(JSON.JValue id in pJson.AsList)
                {
                    _ownedCollectibles.Add(id);
                }
            }
        }


        private HashSet<string> _ownedCollectibles = new HashSet<string>();
    }
}
