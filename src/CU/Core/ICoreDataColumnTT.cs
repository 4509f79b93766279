namespace CU.Core
{
	/// <summary>
	/// Typed column of a key-value table.
	/// </summary>
	public interface ICoreDataColumnTT<TKey, TValue>	
		:	ICoreDataColumnT<TKey>,
			ICoreDataColumnBuilderTT<TKey, TValue>,
			ICoreMapTT<TKey,TValue>
	{
		#region public methods
		/// <summary>
		/// View typed by key and value.
		/// </summary>
		new ICoreDataColumnViewTT<TKey,TValue> GetView();	
		#endregion
	}
}
