namespace CU.Core
{
	/// <summary>
	/// Set of column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSet	: ICoreDataColumnSetBuilder, ICoreDataColumnFactory
	{
		#region public methods
		/// <summary>
		/// Read-only view on the same set of columns.
		/// </summary>
		ICoreDataColumnSetView GetView();	
		#endregion
	}
}
