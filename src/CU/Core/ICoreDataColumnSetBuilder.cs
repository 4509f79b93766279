/*
 * Builds an ordered set of table columns that can be addressed by name or by index. Columns can be
 * looked up, checked for existence, appended from a builder, from a runtime type or from a generic
 * type, fetched or appended in one call, and removed all together.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Set of column building of a key-value table.
	/// </summary>
	public interface ICoreDataColumnSetBuilder		: ICoreDataColumnFactory
	{
		#region public properties
		int Count { get; }
		#endregion

		#region public methods
		int IndexOf(string colName);
		bool Contains(string colName);
		ICoreDataColumn Get(string colName);
		ICoreDataColumn	GetAt(int colIndex);
		ICoreDataColumn Append(ICoreDataColumnBuilder col);
		ICoreDataColumn Append(string name, Type valueType);
		ICoreDataColumn AppendT<TValue>(string name);
		ICoreDataColumn GetOrAppend(string name, Type valueType);
		ICoreDataColumn GetOrAppendT<TValue>(string name);
		void		RemoveAll();
		#endregion
	}

}
