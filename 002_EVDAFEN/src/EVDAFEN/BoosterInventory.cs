/*
 * Tracks how many of each booster the player holds, as two counts per id: ordinary owned boosters
 * and forced-use boosters. GetCount adds both counts, and RemoveBoosters drains the forced-use
 * count before the owned one. Serialize and Deserialize round-trip both maps through one JSON
 * object, with owned counts as top-level keys and forced-use counts nested under the reserved
 * "_force_use" key.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
    public class BoosterInventory
    {
        public void Reset()
        {
            _ownedBoosters.Clear();
            _forceUseBoosters.Clear();
        }

        public bool HasAnyBoosters
        {
            get
            {
                // Only ids listed in the booster database are checked, so counts held for ids
                // missing from the database never make this true.
                foreach(BoosterMetadata metadata in BoosterDatabase.Instance.BoosterMetadata)
                {
                    if(this.GetCount(metadata.Id) > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public int GetCount(string pBoosterId)
        {
            int count;
            // TryGetValue leaves count at 0 for an unknown id, so an id never given returns 0 plus
            // its forced-use count.
            _ownedBoosters.TryGetValue(pBoosterId, out count);

            return count + this.GetForcedUseCount(pBoosterId);
        }

        public int GetForcedUseCount(string pBoosterId)
        {
            int count;
            _forceUseBoosters.TryGetValue(pBoosterId, out count);

            return count;
        }

        public void GiveBoosters(string pBoosterId, int pCount)
        {
            if(pCount <= 0)
            {
                throw new ArgumentOutOfRangeException("pCount");
            }

            // Adds to any existing count; for example, giving 2 and then 3 of the same id stores
            // 5.
            if(!_ownedBoosters.ContainsKey(pBoosterId))
            {
                _ownedBoosters.Add(pBoosterId, pCount);
            }
            else
            {
                _ownedBoosters[pBoosterId] += pCount;
            }
        }

        public void GiveForcedUseBoosters(string pBoosterId, int pCount)
        {
            if(pCount <= 0)
            {
                throw new ArgumentOutOfRangeException("pCount");
            }

            if(!_forceUseBoosters.ContainsKey(pBoosterId))
            {
                _forceUseBoosters.Add(pBoosterId, pCount);
            }
            else
            {
                _forceUseBoosters[pBoosterId] += pCount;
            }
        }

        public void RemoveBoosters(string pBoosterId, int pCount)
        {
            if(pCount <= 0)
            {
                throw new ArgumentOutOfRangeException("pCount");
            }

            int boostersLeft;

            // Forced-use boosters are spent first. For example, with forced 2, owned 5 and a
            // removal of 3, the forced entry is removed and pCount drops to 1, then owned goes
            // from 5 to 4.
            if(_forceUseBoosters.TryGetValue(pBoosterId, out boostersLeft))
            {
                if(boostersLeft > pCount)
                {
                    _forceUseBoosters[pBoosterId] -= pCount;
                    pCount = 0;
                }
                else
                {
                    _forceUseBoosters.Remove(pBoosterId);
                    pCount -= boostersLeft;
                }
            }

            if(_ownedBoosters.TryGetValue(pBoosterId, out boostersLeft))
            {
                // A count equal to or below pCount removes the entry rather than storing zero or a
                // negative, so removing more than is held just empties it without an error.
                if(boostersLeft > pCount)
                {
                    _ownedBoosters[pBoosterId] -= pCount;
                }
                else
                {
                    _ownedBoosters.Remove(pBoosterId);
                }
            }
        }

        public JSON.JValue Serialize()
        {
            JSON.JValue saveData = JSON.JValue.EmptyObject;

            foreach(KeyValuePair<string, int> entry in _ownedBoosters)
            {
                saveData[entry.Key] = entry.Value;
            }

            JSON.JValue forced = JSON.JValue.EmptyObject;
            foreach(KeyValuePair<string, int> entry in _forceUseBoosters)
            {
                forced[entry.Key] = entry.Value;
            }

            // Forced-use counts are nested under this key so they share one object with the owned
            // counts.
            saveData["_force_use"] = forced;

            return saveData;
        }

        public void Deserialize(JSON.JValue pJson)
        {
            _ownedBoosters.Clear();
            _forceUseBoosters.Clear();

            if(!pJson.IsNull)
            {
                foreach(KeyValuePair<string, JSON.JValue> entry in pJson.KeyValuePairs)
                {
                    // Every key other than this one is read as an owned count, so this key cannot
                    // also serve as a booster id.
                    if(entry.Key == "_force_use")
                    {
                        foreach(KeyValuePair<string, JSON.JValue> forceEntry in entry.Value.KeyValuePairs)
                        {
                            _forceUseBoosters[forceEntry.Key] = (int)forceEntry.Value;
                        }
                    }
                    else
                    {
                        _ownedBoosters[entry.Key] = (int)entry.Value;
                    }
                }
            }
        }




        protected Dictionary<string, int> _ownedBoosters = new Dictionary<string, int>();
        protected Dictionary<string, int> _forceUseBoosters = new Dictionary<string, int>();
    }
}
