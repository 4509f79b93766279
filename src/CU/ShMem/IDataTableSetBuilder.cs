/*
 * Disposable builder that merges single cells, rows or columns into named tables under its
 * KeyMerge mode. GetHandle then hands out a FlatHandle, optionally adding a reference.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
	public interface IDataTableSetBuilder<TKey, TKeyView, TXKey> : IDisposable 
    {
        EKeyMerge KeyMerge { get; }

        bool MergeCell(string tableName, string columName, TXKey key, object value);
        /// <summary>
        /// Column names and values come as two separate sequences for one key.
        /// </summary>
        bool MergeRow(string tableName, IEnumerable<string> columnNames, TXKey key, IEnumerable<object> values);
        bool MergeCol(string tableName, string fieldName, IEnumerable<TXKey> keys, IEnumerable<object> values);
        FlatHandle GetHandle(bool addRef);
    }
}
