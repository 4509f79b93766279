namespace CU.Core
{
	/// <summary>
	/// Column of a key-value table.
	/// </summary>
	public interface	ICoreDataColumnView	: ICoreMapView 
	{
		#region public properties
		/// <summary>
		/// Column name as used for lookups in the set.
		/// </summary>
		string Name { get; }
		#endregion
	}
}
