using System;

namespace CU.Core
{
	/// <summary>
	/// Dictionary of (no strongly typed) objets with no ref-counting.
	/// </summary>
	public interface ICoreMapBuilder
	{
		#region public methods
		Type GetKeyType();
		Type GetValueType();
		/// <summary>
		/// Add and Replace return false when they do not change the map.
		/// </summary>
		bool Add(object objKey, object objValue);
		bool Replace(object objKey, object objValue);
		/// <summary>
		/// Returns false when no entry has that key.
		/// </summary>
		bool Remove(object objKey);
		void Clear();
		#endregion
	}

	/// <summary>
	/// Dictionary of (strongly typed) objets with no ref-counting.
	/// </summary>
	public interface ICoreMapBuilderTT<TKey,TValue>	
		: ICoreMapBuilderT<TKey>, ICoreMapBuilder
	{
		#region public methods
		/// <summary>
		/// Typed overloads of Add and Replace.
		/// </summary>
		bool Add(TKey key, TValue value);
		bool Replace(TKey key, TValue value);
		#endregion
	}

	/// <summary>
	/// Dictionary of strongly typed keys with no ref-counting.
	/// </summary>
	public interface ICoreMapBuilderT<TKey> 
		: ICoreMapBuilder
	{
		#region public methods
		/// <summary>
		/// Typed key with an untyped value.
		/// </summary>
		bool Add(TKey key, object objValue);
		bool Replace(TKey key, object objValue);
		bool Remove(TKey key);
		#endregion
	}


}
