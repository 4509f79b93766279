namespace CU.Core
{
	/// <summary>
	/// Column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnBuilder :	ICoreMapBuilder
	{
		#region public properties
		/// <summary>
		/// Name by which the column set finds this column.
		/// </summary>
		string Name { get; }
		#endregion
	}
}
