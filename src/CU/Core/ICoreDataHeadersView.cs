/*
 * Read-only header texts, with group names, group sizes and group offsets for a data grid.
 */
namespace CU.Core
{
	/// <summary>
	/// Data headers fro datagrid.
	/// </summary>
	public	interface	ICoreDataHeadersView
	{
		#region public properties
		ICoreArrayViewT<string>	Headers	{ get; }
		ICoreArrayViewT<string>	Groups	{ get; }
		ICoreArrayViewT<int>	GroupSizes { get; }
		ICoreArrayViewT<int>	GroupOffsets { get; }
		#endregion
	}
}
