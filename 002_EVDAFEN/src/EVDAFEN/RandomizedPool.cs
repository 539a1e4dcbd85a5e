using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// A pool where items are got in random order.
	/// Balance is still kept track of.
	/// </summary>
	public class RandomizedPool<T> : IPool<T> where T : class
	{
		private List<T> _storage=new List<T>();
		private int _balanceCounter=0;

		#region Implementation of IPool
		/// <summary>
		/// Gets the balance of this pool. This shows how many objects were taken out.
		/// </summary>
		public int Balance { get { return _balanceCounter; } }
		/// <summary>
		/// Gets the count.
		/// </summary>
		public int Count { get { return _storage.Count; } }
		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		public bool IsEmpty { get { return Count==0; } }
		/// <summary>
		/// Gets a value indicating whether this instance can take.
		/// </summary>
		public bool CanTake { get { return !IsEmpty; } }

		/// <summary>
		/// Take this instance.
		/// </summary>
		public T Take()
		{
			// An empty pool returns null, and the balance is not changed.
			if (IsEmpty) return null;
			var index=Random.Range(0,_storage.Count);
			var item=_storage[index];
			// Swaps with the last item and then removes from the end, giving O(1) removal; the
			// order of the remaining items is not kept.
			_storage[index]=_storage[_storage.Count-1];
			_storage.RemoveAt(_storage.Count-1);
			_balanceCounter++;
			return item;
		}

		/// <summary>
		/// Recycle the specified object.
		/// </summary>
		/// <param name="pObject">Object.</param>
		public void Recycle(T pObject)
		{
			if (pObject==null)
				throw new System.ArgumentNullException("pObject");
			// Balance counts taken minus returned, so recycling objects that were never taken can
			// make it negative.
			_balanceCounter--;
			_storage.Add(pObject);
		}
		#endregion
	}
}
