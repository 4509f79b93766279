namespace CU.Core
{
	/// <summary>
	/// Set of table of a key-value table.
	/// </summary>
	public interface ICoreDataTableSetViewT<TKey>	
		:	ICoreDataTableSetView
	{
		#region public methods
		/// <summary>
		/// Hides the base members to return tables typed by TKey.
		/// </summary>
		new ICoreDataTableViewT<TKey> Get(string tableName);
		new ICoreDataTableViewT<TKey>	GetAt(int tableIndex);
		#endregion
	}
}
