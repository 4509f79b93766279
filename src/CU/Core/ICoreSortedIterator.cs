namespace CU.Core
{
	/// <summary>
	/// Iterator on sorted array.
	/// </summary>
	public interface ICoreSortedIterator	: ICoreIterator
	{
		#region public methods
		/// <summary>
		/// Moves to the item matched with cc and returns false when none is found.
		/// </summary>
		bool	Find(object value, ECoreCompare cc = ECoreCompare.EQ);
		new ICoreSortedIterator	Clone();
		#endregion
	}

	/// <summary>
	/// Iterator on sorted array.
	/// </summary>
	public interface ICoreSortedIteratorT<T>	: ICoreIteratorT<T>, ICoreSortedIterator
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of Find on the sorted order.
		/// </summary>
		bool	Find(T value, ECoreCompare cc = ECoreCompare.EQ);
		new ICoreSortedIteratorT<T>	Clone();
		#endregion
	}
}
