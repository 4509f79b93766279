/*
 * Re-declares the lookup and append members of the column set builder with new. Callers then get
 * columns keyed by TKey, and the generic variants also return columns typed by TValue.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Set of column building of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSetBuilderT<TKey> 
		: ICoreDataColumnSetBuilder	, ICoreDataColumnFactoryT<TKey>
	{
		#region public methods
		new ICoreDataColumnT<TKey> Get(string colName);
		new ICoreDataColumnT<TKey>	GetAt(int colIndex);
		new ICoreDataColumnT<TKey>	Append(string name, Type valueType);
		new ICoreDataColumnTT<TKey,TValue>	AppendT<TValue>(string name);
		new ICoreDataColumnT<TKey>	GetOrAppend(string name, Type valueType);
		new ICoreDataColumnTT<TKey,TValue>	GetOrAppendT<TValue>(string name);
		#endregion
	}
}
