namespace CU.Core
{
	/// <summary>
	/// Set of column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSetViewT<TKey>	
		:	ICoreDataColumnSetView
	{
		#region public methods
		/// <summary>
		/// Hides the base members to return columns typed by TKey.
		/// </summary>
		new ICoreDataColumnViewT<TKey> Get(string colName);
		new ICoreDataColumnViewT<TKey>	GetAt(int colIndex);
		#endregion
	}
}
