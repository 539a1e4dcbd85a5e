/*
 * Lazily created singleton that loads the booster manifest asset from Resources once and serves
 * its metadata array. Instance builds the object on first access, the constructor does the load,
 * and every later lookup reads that same manifest. When the asset is missing or is not a
 * BoosterDatabaseManifest, _manifest stays null, so callers get an empty array and null lookups
 * instead of exceptions.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
    public class BoosterDatabase
    {
        public BoosterMetadata[] BoosterMetadata
        {
            // A null manifest yields a new zero-length array on each read, so loops over it simply
            // do nothing.
            get { return _manifest != null ? _manifest.Boosters : new BoosterMetadata[0]; }
        }

        public BoosterMetadata FindBooster(string pId)
        {
            // Linear scan in which the first entry whose Id equals pId wins, so a duplicate id
            // hides any later entry with the same id.
            foreach(BoosterMetadata data in this.BoosterMetadata)
            {
                if(data.Id == pId)
                {
                    return data;
                }
            }

            return null;
        }

        public static BoosterDatabase Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new BoosterDatabase();
                }
                return _instance;
            }
        }



        protected BoosterDatabase()
        {
            UnityEngine.Object manifestResource = UnityEngine.Resources.Load("Booster Database");
            if(manifestResource == null)
            {
                UnityEngine.Debug.LogWarning("Could not load booster database");
            }
            else
            {
                // The as cast returns null for an asset of another type, which leaves _manifest
                // null without the warning above.
                _manifest = manifestResource as BoosterDatabaseManifest;
            }
        }

        protected BoosterDatabaseManifest _manifest;
        protected static BoosterDatabase _instance;
    }

    [System.Serializable]
    public class BoosterMetadata
    {
        public string Id;
        public string InternalReadableName;
        public string ReadableNameStringId;
        public string DescriptionStringId;

        public string PackageDealReadableNameStringId;
        public string PackageDealDescriptionStringId;

        public tk2dSpriteCollectionData IconCollection;
        public string IconBaseName;
        public string IconSmallName;
        public string InventoryIconName;

        public bool AvailableInShop;

        public int CoinCost;

        public int PackageDealCoinCost;
        public int PackageDealCount;

        public BoosterGameplayEffect IngameEffect;

        public BoosterCombination Combination;
    }
}
