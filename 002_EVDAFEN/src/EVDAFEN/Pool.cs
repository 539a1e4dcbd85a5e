using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// A pool that hands back the object recycled last. It can be filled and grown by a factory.
	/// </summary>
	public class Pool<T> : IPool<T>
	{
		private Stack<T> _storage = new Stack<T>();
		private Func<T> _factory;
		private bool _createWhenEmpty;

		/// <param name="pFactory">Makes a new object.</param>
		/// <param name="pInitialSize">The number of objects made at once.</param>
		/// <param name="pCreateWhenEmpty">If true, taking from an empty pool makes a new object;
		/// if false, it gives the type's default.</param>
		public Pool(Func<T> pFactory, int pInitialSize, bool pCreateWhenEmpty)
		{
			if (pFactory == null)
			{
				throw new ArgumentNullException("pFactory");
			}

			_factory = pFactory;
			_createWhenEmpty = pCreateWhenEmpty;

			for (int i = 0; i < pInitialSize; ++i)
			{
				_storage.Push(_factory());
			}
		}

		public bool IsEmpty
		{
			get { return _storage.Count == 0; }
		}

		public bool CanTake
		{
			get { return !IsEmpty || _createWhenEmpty; }
		}

		public T Take()
		{
			if (!IsEmpty)
			{
				return _storage.Pop();
			}

			return _createWhenEmpty ? _factory() : default(T);
		}

		public void Recycle(T pItem)
		{
			if (pItem == null)
			{
				throw new ArgumentNullException("pItem");
			}

			_storage.Push(pItem);
		}
	}
}
