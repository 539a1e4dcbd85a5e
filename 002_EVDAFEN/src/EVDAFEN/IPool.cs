namespace EVDAFEN
{
	/// <summary>
	/// Keeps objects for reuse instead of making new ones.
	/// </summary>
	public interface IPool<T>
	{
		/// <summary>
		/// True when the pool holds no object.
		/// </summary>
		bool IsEmpty { get; }

		/// <summary>
		/// True when Take would give an object.
		/// </summary>
		bool CanTake { get; }

		T Take();

		/// <summary>
		/// Gives an object back to the pool.
		/// </summary>
		void Recycle(T pItem);
	}
}
