namespace CU.Core
{
	/// <summary>
	/// Associative container holding a unique value per key.
	/// </summary>
	public	interface	ICoreMapTT<TKey, TValue>
		: ICoreMapT<TKey>,
		  ICoreMapBuilderTT<TKey,TValue>
	{
		#region public methods
		/// <summary>
		/// Hides the base members to return views and iterators typed by key and value.
		/// </summary>
		new ICoreMapViewTT<TKey,TValue> GetView();
		new ICoreMapIteratorTT<TKey,TValue> GetIterator();
		#endregion
	}

}
