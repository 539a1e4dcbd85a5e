/*
 * Wraps a fixed-length array in which every slot holds a new T from construction, so no element
 * starts out null. It can be enumerated and indexed like the array it wraps.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVDAFEN
{
	public class DefaultConstructedArray<T> : IEnumerable<T> where T : new()
	{
		protected T[] _objects;
		
		public DefaultConstructedArray(int pSize)
		{
			if (pSize < 0)
				throw new ArgumentOutOfRangeException("pSize");

			_objects = new T[pSize];
			for (int i = 0; i < pSize; ++i)
				_objects[i] = new T();
		}
		
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return ((IEnumerable<T>)_objects).GetEnumerator();
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _objects.GetEnumerator();
		}
		
		public int Length { get { return _objects.Length; } }
		
		public T this[int pIndex]
		{
			get { return _objects[pIndex]; }
			// The setter can still replace an element, even with null, but the length never
			// changes.
			set { _objects[pIndex] = value; }
		}
		
	}
}
