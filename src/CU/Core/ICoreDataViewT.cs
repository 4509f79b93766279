namespace CU.Core
{
	/// <summary>
	/// Strongly typed Key-value table.
	/// </summary>
	public	interface	ICoreDataViewT<TKey>
		: ICoreDataView
	{
		#region public properties
		/// <summary>
		/// Typed keys and columns of the same table.
		/// </summary>
		new ICoreArrayViewT<TKey>   Keys	   { get; }
		new ICoreArrayViewT<ICoreMapViewT<TKey>>   Columns	   { get; }
		#endregion
	}
}
