using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// A fixed number of copies of a prefab, made at once. Copies in the pool are inactive; a copy
/// taken out is active until it is recycled.
/// </summary>
public class PrefabPool : IPool<Component>
{
	/// <summary>
	/// What Take does when every copy is in use.
	/// </summary>
	public enum RecyclingStrategy
	{
		/// <summary>
		/// The copy taken out longest ago is taken back and handed out again.
		/// </summary>
		RecycleOldest,
		/// <summary>
		/// Nothing is handed out (null); copies come back last in, first out.
		/// </summary>
		Stack
	}

	private RecyclingStrategy _strategy;
	private Stack<Component> _free = new Stack<Component>();
	/// <summary>
	/// The copies in use, in the order they were taken.
	/// </summary>
	private LinkedList<Component> _inUse = new LinkedList<Component>();

	public PrefabPool(Component pPrefab, int pSize, RecyclingStrategy pStrategy)
	{
		if (pPrefab == null)
		{
			throw new ArgumentNullException("pPrefab");
		}

		_strategy = pStrategy;

		for (int i = 0; i < pSize; ++i)
		{
			Component copy = (Component)UnityEngine.Object.Instantiate(pPrefab);
			copy.gameObject.SetActive(false);
			_free.Push(copy);
		}
	}

	public bool IsEmpty
	{
		get { return _free.Count == 0; }
	}

	public bool CanTake
	{
		get { return !IsEmpty || (_strategy == RecyclingStrategy.RecycleOldest && _inUse.Count > 0); }
	}

	public Component Take()
	{
		Component item;

		if (!IsEmpty)
		{
			item = _free.Pop();
			item.gameObject.SetActive(true);
		}
		else if (_strategy == RecyclingStrategy.RecycleOldest && _inUse.Count > 0)
		{
			// The oldest copy is still in play; the caller places it anew.
			item = _inUse.First.Value;
			_inUse.RemoveFirst();
		}
		else
		{
			return null;
		}

		_inUse.AddLast(item);
		return item;
	}

	/// <summary>
	/// A copy that is already in the pool is left there, so recycling twice does no harm.
	/// </summary>
	public void Recycle(Component pItem)
	{
		if (pItem == null)
		{
			throw new ArgumentNullException("pItem");
		}

		if (_free.Contains(pItem))
		{
			return;
		}

		_inUse.Remove(pItem);
		pItem.gameObject.SetActive(false);
		_free.Push(pItem);
	}
}
