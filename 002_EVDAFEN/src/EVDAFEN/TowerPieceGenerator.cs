/*
 * Supplies background and floor pieces for one tower skin, reusing instances through per-prefab
 * pools. Floor requests go straight to a PoolingFloorGenerator built from the manifest's floors.
 * Backgrounds are picked by weight from the common entries plus the skin's own. Most are either
 * one full piece, randomly mirrored, or a pair of half pieces in which the right half is a
 * mirrored child of the left. Halves used in one pair are held back from the next pair, and
 * RecycleBackground returns both halves of a pair to their pools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public class TowerPieceGenerator : IBackgroundGenerator, IFloorGenerator
    {
        protected TowerPieceStaticAssets _staticAssets;
        protected TowerSkinManifest _skinManifest;

        protected IFloorGenerator _floorGenerator;

        protected Dictionary<Transform, Pool<BackgroundPiece>> _backgroundPools = new Dictionary<Transform, Pool<BackgroundPiece>>();
        /// <summary>
        /// Used as a set of the half-piece entries that are free to be picked; the values are
        /// always null.
        /// </summary>
        protected Dictionary<TowerSkinManifest.BackgroundEntry, object> _availableHalfPieces = new Dictionary<TowerSkinManifest.BackgroundEntry, object>();

        /// <summary>
        /// Holds the two halves used by the latest pair; they are put back into the available set
        /// at the start of the next pair.
        /// </summary>
        protected List<TowerSkinManifest.BackgroundEntry> _halfPiecesPendingReinsert = new List<TowerSkinManifest.BackgroundEntry>();

        protected List<TowerSkinManifest.BackgroundEntry> _allBackgrounds = new List<TowerSkinManifest.BackgroundEntry>();

        /// <summary>
        /// A countdown in calls. A full background sets it to 2, so the next call takes the pair
        /// path whenever enough halves are available, and later calls take it with 80% chance.
        /// </summary>
        protected int _timeUntilFullBackgroundAvailable;

        public TowerPieceGenerator(TowerPieceStaticAssets pStaticAssets, TowerSkinManifest pManifest)
        {
            if (pManifest == null)
            {
                throw new ArgumentNullException("pManifest");
            }

            _staticAssets = pStaticAssets;
            _skinManifest = pManifest;

            _floorGenerator = new PoolingFloorGenerator(pStaticAssets, pManifest.Floors);

            // Needs _staticAssets and _skinManifest assigned above. An entry present in both the
            // common half list and the skin's half list makes Dictionary.Add throw.
            ResetAvailableHalfPieces();

            foreach (var entry in pStaticAssets.CommonBackgrounds.Backgrounds)
            {
                _allBackgrounds.Add(entry);
            }

            foreach (var entry in _skinManifest.Backgrounds)
            {
                _allBackgrounds.Add(entry);
            }

            PregenerateBackgrounds();
        }

        /// <summary>
        /// Creates three instances of each full background and recycles them at once, so the first
        /// picks reuse pooled items instead of instantiating. Half and transition entries are not
        /// prewarmed.
        /// </summary>
        private void PregenerateBackgrounds()
        {
            foreach (var background in _allBackgrounds)
            {
                for (int i = 0; i < 3; ++i)
                    RecycleBackground(CreateBackground(background));
    
            }
        }

        public FloorSkin FloorSkin
        {
            get { return _floorGenerator.FloorSkin; }
        }

        public Floor GenerateFloor(int pSegmentWidth, string pLabel)
        {
            return _floorGenerator.GenerateFloor(pSegmentWidth, pLabel);
        }

        public void RecycleFloor(Floor pFloor)
        {
            _floorGenerator.RecycleFloor(pFloor);
        }

        protected void ResetAvailableHalfPieces()
        {
            _availableHalfPieces.Clear();
            foreach (var pieceSkin in _staticAssets.CommonBackgrounds.BackgroundsHalf)
            {
                _availableHalfPieces.Add(pieceSkin, null);
            }
            foreach (var pieceSkin in _skinManifest.BackgroundsHalf)
            {
                _availableHalfPieces.Add(pieceSkin, null);
            }
        }

        /// <summary>
        /// Starting from 0, the first call decrements to -1 and picks a pair with 80% chance. After
        /// a full piece resets the counter to 2, the next call sees 1 and takes the pair, and the
        /// call after that sees 0 and goes back to the 80% roll.
        /// </summary>
        public BackgroundPiece GenerateBackground()
        {
            _timeUntilFullBackgroundAvailable--;
            // The two-piece path is only tried while two half pieces remain available.
            if (_availableHalfPieces.Count > 1 && (_timeUntilFullBackgroundAvailable > 0 || UnityEngine.Random.value <= 0.8f))
            {
                // Pick two random pieces
                return GenerateTwoPieceBackground();
            }
            else
            {
                // Pick one random piece
                _timeUntilFullBackgroundAvailable = 2;
                BackgroundPiece piece = GenerateBackgroundFromList(_allBackgrounds);
                if (piece != null)
                {
                    piece.Type = BackgroundPiece.BackgroundType.Normal;
                    // Also randomly mirror the graphic
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        piece.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else
                    {
                        piece.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                }
                return piece;
            }
        }

        /// <summary>
        /// The left half is removed before the right is picked, so the right can never equal the
        /// left. The previous pair is returned only afterwards, so it cannot reappear in this pair.
        /// For example, with halves A to E, picking A and B leaves C, D and E; the next call picks
        /// from those and then returns A and B.
        /// </summary>
        protected BackgroundPiece GenerateTwoPieceBackground()
        {
            TowerSkinManifest.BackgroundEntry pickedLeft = SelectBackground(_availableHalfPieces.Keys);
            _availableHalfPieces.Remove(pickedLeft);

            TowerSkinManifest.BackgroundEntry pickedRight = SelectBackground(_availableHalfPieces.Keys);
            _availableHalfPieces.Remove(pickedRight);

            foreach (var backgroundReinsert in _halfPiecesPendingReinsert)
            {
                _availableHalfPieces.Add(backgroundReinsert, null);
            }

            _halfPiecesPendingReinsert.Clear();
            _halfPiecesPendingReinsert.Add(pickedLeft);
            _halfPiecesPendingReinsert.Add(pickedRight);

            BackgroundPiece left = this.GenerateBackgroundFromEntry(pickedLeft);
            BackgroundPiece right = this.GenerateBackgroundFromEntry(pickedRight);
            left.Type = BackgroundPiece.BackgroundType.TwoPiece;
            right.Type = BackgroundPiece.BackgroundType.TwoPiece;
            // A pooled piece may still carry a -1 mirror from an earlier full use, so the left
            // scale is reset.
            left.transform.localScale = new Vector3(1f, 1f, 1f);
            // The right half sits on the left's position as its child, mirrored, so moving or
            // recycling the returned left piece carries both halves.
            right.transform.parent = left.transform;
            right.transform.localPosition = Vector3.zero;
            right.transform.localScale = new Vector3(-1f, 1f, 1f);
            return left;
        }

        public BackgroundPiece GenerateBackgroundTransitionUp()
        {
            BackgroundPiece piece = GenerateBackgroundFromList(_skinManifest.BackgroundsTop);
            if (piece != null)
            {
                piece.Type = BackgroundPiece.BackgroundType.TransitionUpwards;
            }
            return piece;
        }

        public BackgroundPiece GenerateBackgroundTransitionDown()
        {
            BackgroundPiece piece = GenerateBackgroundFromList(_skinManifest.BackgroundsBottom);
            if (piece != null)
            {
                piece.Type = BackgroundPiece.BackgroundType.TransitionDownwards;
            }
            return piece;
        }

        /// <summary>
        /// Makes a weighted pick. With weights 1 and 3 the sum is 4, and Random.value 0.5 gives
        /// pick 2; subtracting 1 leaves 1, subtracting 3 leaves -1, so the second entry is chosen.
        /// An empty sequence gives null. The sequence is enumerated twice, so it must yield the
        /// same entries both times.
        /// </summary>
        protected TowerSkinManifest.BackgroundEntry SelectBackground(IEnumerable<TowerSkinManifest.BackgroundEntry> pEntries)
        {
            float weightSum = 0f;
            foreach (TowerSkinManifest.BackgroundEntry entry in pEntries)
            {
                weightSum += entry.Weight;
            }

            float pick = UnityEngine.Random.value * weightSum;
            foreach (TowerSkinManifest.BackgroundEntry entry in pEntries)
            {
                pick -= entry.Weight;
                if (pick <= 0f)
                {
                    return entry;
                }
            }

            return null;
        }

        protected BackgroundPiece GenerateBackgroundFromList(IEnumerable<TowerSkinManifest.BackgroundEntry> pEntries)
        {
            return GenerateBackgroundFromEntry(SelectBackground(pEntries));
        }

        /// <summary>
        /// Reuses a pooled instance of the entry's prefab when one is available and re-enables its
        /// renderer, which RecycleBackground turned off. Otherwise it instantiates a new copy. A
        /// null entry, which is what an empty list yields, returns null.
        /// </summary>
        public BackgroundPiece GenerateBackgroundFromEntry(TowerSkinManifest.BackgroundEntry pEntry)
        {
            if (pEntry == null)
            {
                return null;
            }

            BackgroundPiece piece = null;
            Pool<BackgroundPiece> pool;
            if (_backgroundPools.TryGetValue(pEntry.Prefab, out pool) && pool.CanTake)
            {
                piece = pool.Take();
                piece.renderer.enabled = true;
            }
            else
            {
                piece = CreateBackground(pEntry);
            }
            return piece;
        }

        protected BackgroundPiece CreateBackground(TowerSkinManifest.BackgroundEntry pEntry)
        {
            // OriginalPrefab records the pool key that RecycleBackground needs for this instance.
            Transform newPiece = (Transform)MonoBehaviour.Instantiate(pEntry.Prefab);
            BackgroundPiece piece = newPiece.gameObject.AddComponent<BackgroundPiece>();
            piece.OriginalPrefab = pEntry.Prefab;
            return piece;
        }

        /// <summary>
        /// GetComponentsInChildren includes the object itself and, for a pair, the mirrored right
        /// half, so each half is detached and pooled under its own prefab.
        /// </summary>
        public void RecycleBackground(BackgroundPiece pBackgroundObject)
        {
            if (pBackgroundObject == null)
            {
                throw new ArgumentNullException("pBackgroundObject");
            }
            foreach (BackgroundPiece piece in pBackgroundObject.GetComponentsInChildren<BackgroundPiece>())
            {
                piece.transform.parent = null;
                // Parks the piece at x 100 with its renderer off until it is reused.
                piece.transform.localPosition = new Vector3(100f, 0f, 0f);
                piece.renderer.enabled = false;
                Pool<BackgroundPiece> pool;
                if (!_backgroundPools.TryGetValue(piece.OriginalPrefab, out pool))
                {
                    // Pools are created lazily on the first recycle of a prefab. Their factory
                    // returns null, so they only hand out pieces that were recycled into them.
                    pool = new Pool<BackgroundPiece>(() => null, 0, false);
                    _backgroundPools.Add(piece.OriginalPrefab, pool);
                }
                pool.Recycle(piece);
            }
        }

        public void ClearFloors()
        {
            _floorGenerator.ClearFloors();
        }

        /// <summary>
        /// Destroys only pooled pieces. Pieces currently in use survive and, when recycled, start
        /// new pools.
        /// </summary>
        public void ClearBackgrounds()
        {
            Debug.LogWarning("BACKGROUNDS WERE CLEARED.");
            foreach (var pool in _backgroundPools)
            {
                while (!pool.Value.IsEmpty)
                {
                    UnityEngine.Object.Destroy(pool.Value.Take().gameObject);
                }
            }
            _backgroundPools.Clear();
        }

        public TowerSkinManifest Skin
        {
            get
            {
                return _skinManifest;
            }
        }
    }
}
