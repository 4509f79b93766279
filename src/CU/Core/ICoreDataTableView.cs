namespace CU.Core
{
	/// <summary>
	/// Set of table of a key-value table.
	/// </summary>
	public interface ICoreDataTableView
	{
		#region public properties
		string Name { get; }
		/// <summary>
		/// Keys are kept sorted and shared by the columns of the table.
		/// </summary>
		ICoreSortedArrayView Keys { get; }
		ICoreDataColumnSetView Columns { get; }
		#endregion
	}
}
