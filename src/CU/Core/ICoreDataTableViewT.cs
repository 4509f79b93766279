namespace CU.Core
{
	/// <summary>
	/// Set of table of a key-value table.
	/// </summary>
	public interface ICoreDataTableViewT<TKey>	
		:	ICoreDataTableView
	{
		#region public properties
		/// <summary>
		/// Typed keys and columns of the same table.
		/// </summary>
		new ICoreSortedArrayViewT<TKey> Keys { get; }
		new ICoreDataColumnSetViewT<TKey> Columns { get; }
		#endregion
	}
}
