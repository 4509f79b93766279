namespace CU.Core
{
	/// <summary>
	/// Column of a key-value table.
	/// </summary>
	public interface ICoreDataColumn
		:	ICoreDataColumnBuilder,	ICoreMap
	{
		#region public methods
		/// <summary>
		/// Read-only view on the same column.
		/// </summary>
		ICoreDataColumnView GetView();	
		#endregion
	}
}
