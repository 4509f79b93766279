namespace CU.Core
{
	/// <summary>
	/// Set of table of a key-value table.
	/// </summary>
	public interface ICoreDataTableSetView
	{
		#region public properties
		int Count { get; }
		#endregion

		#region public methods
		/// <summary>
		/// Returns the position of tableName in the set.
		/// </summary>
		int IndexOf(string tableName);
		string GetNameAt(int tableIndex);
		bool Contains(string tableName);
		ICoreDataTableView Get(string tableName);
		/// <summary>
		/// Tables are reached by name or by position from 0 to Count - 1.
		/// </summary>
		ICoreDataTableView	GetAt(int tableIndex);
		#endregion
	}
}
