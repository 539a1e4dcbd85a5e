/*
 * Builds floors from a skin's segment prefabs, reusing inactive instances kept in per-kind pools.
 * The constructor fills those pools up front. GenerateFloor then draws a left end, a random mix of
 * one-, two- and three-wide middle pieces and a right end, passes each through the shared
 * FloorObjectBuilder, and optionally attaches a labelled sign. RecycleFloor undoes this by
 * returning each segment (by its position and width), the sign and the floor object to their pools
 * so later floors can reuse them. The floor pool is static and therefore shared by every generator
 * instance.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	// Creates floors using the tower piece pool and a floor skin object
	public class PoolingFloorGenerator : IFloorGenerator
	{
		protected const float ProbabilityOfThreeWideSegment = 0.2f;
		protected const float ProbabilityOfTwoWideSegment = 0.5f;
		/// <summary>
		/// A pool must hold at least this many pieces before pieces are taken from it; below that,
		/// fresh instances are made from the skin's prefabs.
		/// </summary>
		protected const float MinimumPiecesToRecycle = 4.0f;

		protected TowerPieceStaticAssets _staticAssets;
		protected FloorObjectBuilder _builder = new FloorObjectBuilder();

		// Handle to skin assets:
		protected FloorSkin _floorSkin;

		// Floors
		protected static IPool<Floor> _floorPool;

		// Recycling pools
		// Pooling segments:
		protected DefaultConstructedArray<RandomizedPool<GameObject>> _recycledSegments = new DefaultConstructedArray<RandomizedPool<GameObject>>(3);
		/// <summary>
		/// End pieces are pooled apart from middle pieces so that a recycled left end is only ever
		/// reused as a left end, and a right end only as a right end.
		/// </summary>
		protected RandomizedPool<GameObject> _recycledLeftSegments = new RandomizedPool<GameObject>();
		protected RandomizedPool<GameObject> _recycledRightSegments = new RandomizedPool<GameObject>();
		
		// Pooling signs:
		protected RandomizedPool<Transform> _recycledSigns = new RandomizedPool<Transform>();
		
		// Pooling completed floors:
		protected CompletedFloorPool _completedFloors = new CompletedFloorPool();

		public PoolingFloorGenerator(TowerPieceStaticAssets pStaticAssets, FloorSkin pSkinManifest)
		{
			if (pStaticAssets == null) {
				throw new System.ArgumentNullException("pStaticAssets");
			}

            if (pSkinManifest == null) {
				throw new System.ArgumentNullException("pSkinManifest");
            }

			_staticAssets = pStaticAssets;
			_floorSkin = pSkinManifest;
			// Only the first generator creates the static floor pool. Its factory makes an empty
			// GameObject named Floor with a Floor component, and later generators reuse that same
			// pool.
			if (_floorPool == null) {
				_floorPool = new Pool<Floor> (() => 
				                              new GameObject ("Floor").AddComponent<Floor> (),
				                              50, true);
			}
            PregenerateFloors();
		}
		
		public FloorSkin FloorSkin
		{
			get
			{
				return _floorSkin;
			}
		}

		private void PregenerateFloors()
		{
			// Sixteen signs are pre-made only when the skin has sign prefabs, and they are hidden
			// so they stay unseen while pooled.
			if (_floorSkin.Signs.Length > 0) {
				for(int i = 0; i < 16; i++) {
					Transform sign = UnityEngine.Object.Instantiate(_floorSkin.Signs.Choose()) as Transform;
					GameObjectUtility.SetVisibleRecursively(sign, false);

					_recycledSigns.Recycle(sign);
				}
 			}

			// Each prefab list is instanced repeatedly: 60 copies per one-wide prefab, 40 per
			// two-wide, 30 per three-wide and 50 per end prefab. A skin with two one-wide prefabs
			// therefore yields 120 pooled one-wide pieces.
			for(int i = 0; i < 60; i++) {
				foreach (Transform prefab in _floorSkin.OneWidthSegments) {
					_recycledSegments[0].Recycle(InstantiatePregeneratedSegment(prefab));
				}
			}

			for(int i = 0; i < 40; i++) {
				foreach (Transform prefab in _floorSkin.TwoWidthSegments) {
					_recycledSegments[1].Recycle(InstantiatePregeneratedSegment(prefab));
				}
			}

			for(int i = 0; i < 30; i++) {
				foreach (Transform prefab in _floorSkin.ThreeWidthSegments) {
					_recycledSegments[2].Recycle(InstantiatePregeneratedSegment(prefab));
				}
			}

			for(int i = 0; i < 50; i++) {
				foreach (Transform prefab in _floorSkin.LeftEndSegments) {
					_recycledLeftSegments.Recycle(InstantiatePregeneratedSegment(prefab));
				}
				
				foreach (Transform prefab in _floorSkin.RightEndSegments) {
					_recycledRightSegments.Recycle(InstantiatePregeneratedSegment(prefab));
				}
			}
		}
		
		private GameObject InstantiatePregeneratedSegment(Transform pPrefab)
		{
			if (pPrefab == null) {
				throw new System.ArgumentNullException ("pPrefab");
			}

			Transform segment = UnityEngine.Object.Instantiate(pPrefab) as Transform;

			// Get the segment out of the way for now
			segment.transform.localPosition = new Vector3(350, 0, 0);
			// The piece stays inactive until FloorObjectBuilder.Add repositions and reactivates
			// it.
			segment.gameObject.SetActive(false);

			return segment.gameObject;
		}
		
		public Floor GenerateFloor(int pSegmentWidth, string pLabel)
		{
			// Widths below 2 are raised to 2 because the two end pieces alone take two segments;
			// middleWidthLeft is the count left for middle pieces.
			if (pSegmentWidth < 2) {
				pSegmentWidth = 2;
			}
			
			int middleWidthLeft = pSegmentWidth - 2;
			
			// Create the floor object itself
			_builder.Begin(_floorPool.Take());
			
			// Choose a left-edge based on what the skin provides
			AddLeftEndSegment();
				
			// Start adding our pieces
			while(middleWidthLeft > 0) {
				// One roll picks the piece. A roll below 0.2 gives a three-wide piece if room and
				// prefabs allow; otherwise a roll below 0.5 gives a two-wide piece; anything else
				// gives a one-wide piece. Example: with 2 left and a roll of 0.1, the three-wide
				// test fails on room, so a two-wide piece is used.
				float chance = UnityEngine.Random.value;
				if (_floorSkin.ThreeWidthSegments.Length > 0 && middleWidthLeft >= 3 && chance < ProbabilityOfThreeWideSegment) {
					AddMiddleSegment (_floorSkin.ThreeWidthSegments, 3);
					middleWidthLeft -= 3;
				}
				else if (_floorSkin.TwoWidthSegments.Length > 0 && middleWidthLeft >= 2 && chance < ProbabilityOfTwoWideSegment) {
					AddMiddleSegment(_floorSkin.TwoWidthSegments, 2);
					middleWidthLeft -= 2;
				} else {
					AddMiddleSegment(_floorSkin.OneWidthSegments, 1);
					middleWidthLeft -= 1;
				}
			}
			
			// Add the right side
			AddRightEndSegment();
			
			// Create the new floor from those pieces
			Floor newFloor = _builder.End();
			// Floors recycled through RecycleFloor are inactive, so the built floor is switched on
			// here.
			newFloor.gameObject.SetActive(true);

			// Add the label part of this floor					
			if (!string.IsNullOrEmpty(pLabel)) {
				// Base label cards
				Transform sign = null;
				// Pooled signs are preferred. A new sign is instantiated from the skin only when
				// the pool is empty, and with no sign prefabs at all the label is set up with a
				// null sign.
				if (_recycledSigns.Count > 0) {
					sign = _recycledSigns.Take();
					sign.gameObject.SetActive(true);
				} else if (_floorSkin.Signs.Length > 0) {
					sign = UnityEngine.Object.Instantiate(_floorSkin.Signs.Choose()) as Transform;
				}

				if (sign != null) {
					GameObjectUtility.SetVisibleRecursively(sign, true);
				}

				// With a null sign, SetupFloorLabel creates no text mesh, but a label mesh made
				// during an earlier use of this pooled floor still receives the text.
				newFloor.SetupFloorLabel(sign, _staticAssets.FloorNumberFont.data);
				newFloor.LabelText = pLabel;
			}
			
			// Finish off setup
			newFloor.Generator = this;
			newFloor.JumpSounds = _floorSkin.JumpSounds;
			newFloor.SkinId = _floorSkin.Id;
			
			// Segments can carry hidden renderers from earlier use, for instance Floor.Setup hides
			// floors at or below zero height, so every segment is made visible again.
			foreach(Floor.SegmentMetadatum segment in newFloor.SegmentMetadata) {
				GameObjectUtility.SetVisibleRecursively(segment.Segment, true);
			}
			
			return newFloor;
		}
		
		private void AddMiddleSegment(Transform[] pNewFromList, int pWidth)
		{
			// Width w maps to pool index w - 1, so only widths 1 to 3 are valid here.
			RandomizedPool<GameObject> recyclePool = _recycledSegments[pWidth - 1];
			
			// We must have at least 4 objects in the pool to start taking them.  This way, we've got a chance for
			// lots of different looking pieces.
			if (recyclePool.Count >= MinimumPiecesToRecycle) {
				GameObject recycledPiece = _recycledSegments[pWidth -1].Take();
				_builder.Add(recycledPiece.transform, pWidth);
			} else {
				_builder.AddRandom(pNewFromList, pWidth);
			}
		}

		private void AddLeftEndSegment()
		{
			if (_recycledLeftSegments.Count >= MinimumPiecesToRecycle) {
				GameObject recycledPiece = _recycledLeftSegments.Take();
				_builder.Add(recycledPiece.transform, 1);
			} else {
				_builder.AddRandom(_floorSkin.LeftEndSegments, 1);
			}
		}
		
		private void AddRightEndSegment()
		{
			if (_recycledRightSegments.Count >= MinimumPiecesToRecycle) {
				GameObject recycledPiece = _recycledRightSegments.Take();
				_builder.Add(recycledPiece.transform, 1);
			} else {
				_builder.AddRandom(_floorSkin.RightEndSegments, 1);
			}
		}

		public void RecycleFloor(Floor pFloor)
		{
			if (pFloor == null) {
				throw new System.ArgumentNullException("pFloor");
			}

			// Position, not width, decides the pool: the first segment goes to the left-end pool,
			// the last to the right-end pool, and the rest by width. This matches GenerateFloor,
			// which places the end pieces first and last.
			for (int i = 0; i < pFloor.SegmentMetadata.Count; ++i) {
				Floor.SegmentMetadatum segment = pFloor.SegmentMetadata[i];
				
				if (i == 0) {
					_recycledLeftSegments.Recycle(segment.Segment);
				} else if (i == pFloor.SegmentMetadata.Count - 1) {
					_recycledRightSegments.Recycle(segment.Segment);
				} else {
					_recycledSegments[segment.Width - 1].Recycle(segment.Segment);
				}
				segment.Segment.SetActive(false);
			}

			// Clearing the list means the pooled floor no longer refers to segments that other
			// floors may now take.
			pFloor.ClearSegmentMetadata();

			Transform sign = pFloor.RecycleSign();
			if (sign != null) {
				sign.gameObject.SetActive(false);
				_recycledSigns.Recycle(sign);
			}

			// Cleanup stops any running fall coroutine before the floor is deactivated.
			pFloor.Cleanup();
			
			pFloor.gameObject.SetActive(false);

			// Special behaviours are removed so a reused floor does not keep breaking, bumping or
			// moving; Destroy takes effect at the end of the frame.
			foreach (var behavior in pFloor.GetComponents<SpecialFloorBehavior>()) {
				GameObject.Destroy(behavior);
			}

			_floorPool.Recycle(pFloor);
		}

		public void ClearFloors()
		{
			Debug.LogWarning("FLOORS WERE CLEARED.");

			// Because _floorPool is static, this also empties the floor pool that other generators
			// draw from.
			foreach (var segmentList in _recycledSegments) {
				while (!segmentList.IsEmpty) {
					GameObject.Destroy(segmentList.Take().gameObject);
				}
			}

			while (!_recycledLeftSegments.IsEmpty) {
				GameObject.Destroy(_recycledLeftSegments.Take().gameObject);
			}

			while (!_recycledRightSegments.IsEmpty) {
				GameObject.Destroy(_recycledRightSegments.Take().gameObject);
			}

			while (!_floorPool.IsEmpty) {
				GameObject.Destroy(_floorPool.Take().gameObject);
			}

			_completedFloors.Clear();
		}
	}
}
