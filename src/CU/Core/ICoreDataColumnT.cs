namespace CU.Core
{
	/// <summary>
	/// Column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnT<TKey>	
		:	ICoreDataColumn,	
			ICoreDataColumnBuilderT<TKey>,
			ICoreMapT<TKey>
	{
		#region public methods
		/// <summary>
		/// Typed view on the same column.
		/// </summary>
		new ICoreDataColumnViewT<TKey> GetView();	
		#endregion
	}

}
