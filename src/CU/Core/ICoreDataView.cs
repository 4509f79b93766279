/*
 * Key-value table view: an untyped key array, one map view per column, and the column headers.
 */
namespace CU.Core
{
	/// <summary>
	/// Key-value table.
	/// </summary>
	public interface ICoreDataView
	{
		#region public properties
		ICoreArrayView Keys { get; }
		ICoreArrayViewT<ICoreMapView> Columns { get; }
		ICoreDataHeadersView ColumnHeaders { get; }
		#endregion
	}
}
