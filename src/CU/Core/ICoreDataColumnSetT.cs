namespace CU.Core
{
	/// <summary>
	/// Set of column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSetT<TKey>	
		: ICoreDataColumnSet, 
		 ICoreDataColumnSetBuilderT<TKey>
	{
		#region public methods
		/// <summary>
		/// Typed view whose columns share TKey.
		/// </summary>
		new ICoreDataColumnSetViewT<TKey> GetView();	
		#endregion
	}
}
