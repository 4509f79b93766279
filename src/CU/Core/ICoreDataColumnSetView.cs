namespace CU.Core
{
	/// <summary>
	/// Set of column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSetView
	{
		#region public properties
		int Count { get; }
		#endregion

		#region public methods
		/// <summary>
		/// Returns the position of colName in the set.
		/// </summary>
		int IndexOf(string colName);
		string GetNameAt(int colIndex);
		bool Contains(string colName);
		ICoreDataColumnView Get(string colName);
		/// <summary>
		/// Columns are reached by name or by position from 0 to Count - 1.
		/// </summary>
		ICoreDataColumnView	GetAt(int colIndex);
		#endregion
	}
}
