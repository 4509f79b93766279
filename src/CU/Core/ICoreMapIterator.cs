/*
 * Iterators over dictionary-like containers at three typing levels. The first has untyped entries
 * with a boxed key and value, the second has typed keys, and the third has typed keys and typed
 * values. Each level re-declares Clone with new, so a copy keeps the caller's level. Find
 * positions the iterator by key using a comparison mode that defaults to EQ.
 */
namespace CU.Core
{
	/// <summary>
	/// Iterator on a dictionary-like container.
	/// </summary>
	public	interface	ICoreMapIterator 
		: ICoreIteratorT<ICoreKeyValue> 
	{
		#region public properties
		object CurrentObjKey { get; }
		object CurrentObjValue { get; }
		#endregion

		#region public methods
		System.Type GetKeyType();
		System.Type GetValueType();
		bool	Find(object key, ECoreCompare cc = ECoreCompare.EQ);
		new ICoreMapIterator	Clone();
		#endregion
	}

	/// <summary>
	/// Iterator on a dictionary-like container.
	/// </summary>
	public	interface	ICoreMapIteratorT<TKey>	
		:	ICoreMapIterator, 
			ICoreIteratorT<ICoreKeyValueT<TKey>>
	{
		#region public properties
		TKey CurrentKey { get; }
		#endregion

		#region public methods
		bool	Find(TKey key, ECoreCompare cc = ECoreCompare.EQ);
		new ICoreMapIteratorT<TKey>	Clone();
		#endregion
	}

	/// <summary>
	/// Iterator on a dictionary-like container.
	/// </summary>
	public	interface	ICoreMapIteratorTT<TKey, TValue>	
		: ICoreMapIteratorT<TKey>, 
		  ICoreIteratorT<ICoreKeyValueTT<TKey,TValue>>
	{
		#region public properties
		TValue	CurrentValue	{ get; }
		#endregion

		#region public methods
		new ICoreMapIteratorTT<TKey,TValue>	Clone();
		#endregion
	}

}
