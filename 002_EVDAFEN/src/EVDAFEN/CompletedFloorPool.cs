/*
 * Keeps finished floors grouped by segment count, each group in its own RandomizedPool, so a floor
 * of a requested width can be reused whole. A width with no group or an empty group yields null.
 * Clear destroys every pooled floor but keeps the groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	public class CompletedFloorPool
	{
		protected const int MinimumFloorsToAllowTaking = 1;
		protected Dictionary<int, RandomizedPool<Floor>> _pools = new Dictionary<int, RandomizedPool<Floor>>();

		public CompletedFloorPool()
		{
		}

		public void PoolFloor(Floor pFloor)
		{
			int segmentCount = pFloor.SegmentMetadata.Count;
			RandomizedPool<Floor> pool = null;
			if (!_pools.TryGetValue (segmentCount, out pool)) {
				pool = new RandomizedPool<Floor>();
				_pools.Add (segmentCount, pool);
			}

			pool.Recycle (pFloor);
		}

		public Floor GetFloor(int pSegmentWidth)
		{
			RandomizedPool<Floor> pool;
			if (!_pools.TryGetValue (pSegmentWidth, out pool)) {
				return null;
			}

			if (pool.Count < MinimumFloorsToAllowTaking) {
				return null;
			}

			return pool.Take();
		}

		public void Clear()
		{
			foreach (var pair in _pools) {
				while (!pair.Value.IsEmpty) {
					UnityEngine.Object.Destroy(pair.Value.Take());
				}
			}
		}
	}
}
