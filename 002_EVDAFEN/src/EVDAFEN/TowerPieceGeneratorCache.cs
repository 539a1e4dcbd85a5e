/*
 * Keeps one TowerPieceGenerator per tower skin manifest and creates it with the shared static
 * assets on first request. Each skin's pools and prewarmed backgrounds are therefore built once
 * and then reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public class TowerPieceGeneratorCache
    {
        protected TowerPieceStaticAssets _staticAssets;
        protected Dictionary<TowerSkinManifest, TowerPieceGenerator> _cache = new Dictionary<TowerSkinManifest, TowerPieceGenerator>();

        public TowerPieceGeneratorCache(TowerPieceStaticAssets pStaticAssets)
        {
            if (pStaticAssets == null)
            {
                throw new ArgumentNullException("pStaticAssets");
            }

            _staticAssets = pStaticAssets;
        }

        /// <summary>
        /// Looks up the manifest instance in the dictionary; a null skin makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public TowerPieceGenerator Get(TowerSkinManifest pSkin)
        {
            TowerPieceGenerator generator = null;
            if (!_cache.TryGetValue(pSkin, out generator))
            {
                generator = new TowerPieceGenerator(_staticAssets, pSkin);
                _cache.Add(pSkin, generator);
            }
            return generator;
        }

        public TowerPieceGenerator Get(TowerSkinProxy pSkin)
        {
            return Get(pSkin.Manifest);
        }

        /// <summary>
        /// Only drops references; the pooled background objects of the dropped generators are not
        /// destroyed here.
        /// </summary>
        public void Purge()
        {
            _cache.Clear();
        }

        public IEnumerable<TowerPieceGenerator> CachedGenerators
        {
            get { return _cache.Values; }
        }
    }
}
