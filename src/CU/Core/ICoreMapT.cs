namespace CU.Core
{
	/// <summary>
	/// Associative container holding a unique value per key.
	/// </summary>
	public	interface	ICoreMapT<TKey>	
		: ICoreMap, 
		  ICoreMapBuilderT<TKey>
	{
		#region public methods
		/// <summary>
		/// Hides the base members to return views and iterators typed by TKey.
		/// </summary>
		new ICoreMapViewT<TKey> GetView();
		new ICoreMapIteratorT<TKey> GetIterator();
		#endregion
	}

}
