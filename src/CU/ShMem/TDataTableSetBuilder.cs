/*
 * Accumulates table-set contents cell by cell and hands out a flat handle to the result. Tables
 * and columns are created on demand by name. MergeCell writes or removes one value per key, while
 * MergeRow and MergeCol feed it pairs taken from two sequences. A cell merge that changes data
 * marks the builder dirty, and GetHandle then reindexes columns, tables and master keys under the
 * chosen EKeyMerge once before returning the handle.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
    public class TDataTableSetBuilder<TKey, TKeyView, TXKey> : IDataTableSetBuilder<TKey, TKeyView, TXKey> where TKey : unmanaged
                                                                                                             where TKeyView : unmanaged
    {
        private TDataTableSet<TKey, TKeyView, TXKey>   myTableSet = new TDataTableSet<TKey, TKeyView, TXKey>();
        private EKeyMerge                              myKeyMerge;
        /// <summary>
        /// Set only by MergeCell and cleared by GetHandle after it reindexes.
        /// </summary>
        private bool                                   myIsDirty;

        public TDataTableSetBuilder(EKeyMerge keyMerge = EKeyMerge.Leftmost)
        {
            myKeyMerge = keyMerge;
        }
        public void Dispose()
        {
            // Nulling the set makes a second Dispose call do nothing.
            if (myTableSet != null)
            {
                myTableSet.Dispose();
                myTableSet = null;
            }
        }

        public EKeyMerge KeyMerge => myKeyMerge;
        /// <summary>
        /// Returns false for a name already present instead of reusing the existing table.
        /// </summary>
        public bool AddTable(string tableName)
        {
            if (myTableSet.Contains(tableName))
                return false;

            return myTableSet.GetOrCreateTable(tableName) != null;
        }
        /// <summary>
        /// Creates the table if missing, but returns false if the column already exists.
        /// </summary>
        public bool AddColumn(string symbolName, string fieldName, Type itemType)
        {
            var tbl = myTableSet.GetOrCreateTable(symbolName); if (tbl == null) return false;
            if (tbl.Columns.Contains(fieldName))
                return false;

            return tbl.Columns.GetOrAppend(fieldName, itemType) != null;
        }

        public bool AddColumnT<T>(string symbolName, string fieldName)
        {
            return AddColumn(symbolName, fieldName, typeof(T));
        }

        public bool MergeCell(string symbolName, string fieldName, TXKey key, object value)
        {
            var tbl = myTableSet.GetOrCreateTable(symbolName); if (tbl == null) return false;
            // A null value removes the key. If the column does not exist there is nothing to
            // remove, so the call reports success without marking the builder dirty.
            if (value == null)
            {
                var idc = tbl.Columns.Get(fieldName) as IDataColumnT<TKey, TKeyView, TXKey>; if (idc == null) return true;
                idc.RemoveX(key);
            }
            else
            {
                // A new column takes the runtime type of the first non-null value merged into it.
                var idc = tbl.Columns.GetOrAppend(fieldName, value.GetType()) as IDataColumnT<TKey, TKeyView, TXKey>; if (idc == null) return false;
                idc.ReplaceXT(key, value);
            }
            myIsDirty = true;
            return true;
        }

        public bool MergeRow(string symbolName, IEnumerable<string> fieldNames, TXKey key, IEnumerable<object> values)
        {
            var success = true;
            IEnumerator<string> nameIt = fieldNames.GetEnumerator();
            IEnumerator<object> valIt = values.GetEnumerator();

            // Pairing stops at the shorter sequence and a failed cell does not stop the loop. For
            // example, names {a,b,c} with values {1,null} sets a, removes b and leaves c
            // untouched.
            while (nameIt.MoveNext() && valIt.MoveNext())
            {
                if (!MergeCell(symbolName, nameIt.Current, key, valIt.Current))
                    success = false;
            }

            return success;
        }

        public bool MergeCol(string symbolName, string fieldName, IEnumerable<TXKey> keys, IEnumerable<object> values)
        {
            var success = true;
            IEnumerator<TXKey> keyIt = keys.GetEnumerator();
            IEnumerator<object> valIt = values.GetEnumerator();

            while (keyIt.MoveNext() && valIt.MoveNext())
            {
                if (!MergeCell(symbolName, fieldName, keyIt.Current, valIt.Current))
                    success = false;
            }

            return success;
        }

        /// <summary>
        /// Does not mark the builder dirty. Under EKeyMerge.External the later reindex leaves these
        /// keys as set, while other modes rebuild them from the tables.
        /// </summary>
        public bool SetMasterKey(IEnumerable<TXKey> timeline, int count=-1)
            => myTableSet.SetMasterKey(timeline, count);


        public FlatHandle GetHandle(bool addRef)
        {
            // Make sure memory is allocated and offset pointers are initialized
            if (myIsDirty)
            {
                Reindex();
                myIsDirty = false;
            }
            return myTableSet.GetHandle(addRef);
        }

        private void Reindex()
            => myTableSet.Reindex(myKeyMerge);

    }
}
