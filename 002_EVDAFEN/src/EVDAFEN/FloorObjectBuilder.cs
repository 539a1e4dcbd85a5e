/*
 * Assembles a floor from segment transforms laid out left to right. Begin takes a pooled Floor and
 * resets its segment list and rotations. Each Add parents a segment under the floor's model and
 * advances a running offset by its width. End recentres the row around x = 0 and hands back the
 * floor. Calls must run Begin, then the Adds, then End.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public class FloorObjectBuilder
	{
		public float SegmentWidthInWorldUnits = 1.0f;
		float _leftOffset;
		GameObject _buildingObject;
		Floor _buildingFloor;
		Transform _segmentParent;

		public FloorObjectBuilder()
		{
		}

		public void Begin(Floor pRecycledFloor)
		{
			_buildingObject = pRecycledFloor.gameObject;
			_buildingFloor = pRecycledFloor;
			_buildingFloor.ClearSegmentMetadata();
			_segmentParent = pRecycledFloor.ModelParent;
			_buildingObject.transform.localRotation = Quaternion.identity;
			_segmentParent.transform.localRotation = Quaternion.identity;
			_leftOffset = 0.0f;
		}

		public void AddRandom(Transform[] pChoices, int pSegmentWidth)
		{
			if (pChoices == null) {
                throw new ArgumentNullException("pChoices");
            }
			if (pChoices.Length < 1) {
				throw new ArgumentException("Must supply at least one choice of segment");
			}

			if (_buildingObject == null) {
				throw new InvalidOperationException("Begin has not been called");
			}

			// Choose one of our existing segment options
			int choice = Mathf.Min((int)(UnityEngine.Random.value * pChoices.Length), pChoices.Length - 1);
			// The Min guards against Random.value returning exactly 1, which would otherwise index
			// one past the last choice.
			Add (UnityEngine.Object.Instantiate(pChoices[choice]) as Transform, pSegmentWidth);
		}

		public void Add(Transform pSegment, int pSegmentWidth)
		{
			if (pSegment == null) {
				throw new ArgumentNullException("pSegment");
			}

			// Rotate to get ready for placement
			pSegment.localRotation = Quaternion.identity;
			
			// Parent it to us and position it
			pSegment.parent = _segmentParent;
			pSegment.localPosition = new Vector3(_leftOffset, 0.0f);
			pSegment.gameObject.SetActive (true);
			
			// Update our width for the next piece we attach
			_leftOffset += pSegmentWidth * SegmentWidthInWorldUnits;

			_buildingFloor.AddSegment (pSegment.gameObject, pSegmentWidth);
		}

		public Floor End()
		{
			if (_buildingObject == null) {
				throw new InvalidOperationException("Begin has not been called");
			}

			// Correct the offset so the floor is centered on it's 0 x position
			float offset = 0.0f;
			foreach (var segment in _buildingFloor.SegmentMetadata) {
				// Example: widths 1, 2 and 1 give _leftOffset 4, so the segments land at -2, -1
				// and 1, centring the 4-unit row on zero.
				segment.Segment.transform.localPosition = new Vector3(-_leftOffset / 2.0f + offset, 0.0f, 0.0f);

				offset += segment.Width * SegmentWidthInWorldUnits;
			}

			Floor floor = _buildingFloor;
			// Clearing these makes a later AddRandom or End throw until Begin runs again.
			_buildingObject = null;
			_buildingFloor = null;
			return floor;
		}
	}
}
