using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
    /// <summary>
    /// Core implementation for the table set, a container of tables of the same type.
    /// </summary>
    public class TDataTableSet<TKey, TKeyView, TXKey> : TFlatObjectProxyT<TDataTableSetView<TKey, TKeyView, TXKey>>
        where TKey      : unmanaged
        where TKeyView  : unmanaged
    {
        /// <summary>
        /// The shared key timeline that every table's columns are indexed against.
        /// </summary>
        private TSortedArray<TKey, TKeyView, TXKey>            myKeys;
        private TIndexedStringArray                            myTableNames;
        private TFlatParent<TDataTable>                        myTables;
        /// <summary>
        /// Entry n, together with the same entry in myColumnIndexer, locates the table and column
        /// of flat column n in the whole set.
        /// </summary>
        private TFlatArray<Int32>                              myTableIndexer;     /// <see cref="TDataTableSetView{TKey,TKeyView,TXKey}.TableIndexer"/>
        private TFlatArray<Int32>                              myColumnIndexer;    /// <see cref="TDataTableSetView{TKey,TKeyView,TXKey}.ColumnIndexer"/>
        private TFlatParent                                    myResult;

        /// <summary>
        /// The constructor which initializes parent structures that hold data and linker arrays.
        /// </summary>
        public TDataTableSet() : base(null, false)
        {
            myKeys          = new TSortedArray<TKey, TKeyView, TXKey>();
            myTableNames    = new TIndexedStringArray();
            myTables        = new TFlatParent<TDataTable>();
            myTableIndexer  = new TFlatArray<Int32>();
            myColumnIndexer = new TFlatArray<Int32>();
            myResult = new TFlatParent();
            // The append order fixes the slot positions 0 to 4 that TDataTableSetView reads
            // through GetHandleAt; change both together.
            myResult.AppendList(new IFlatObject[] { myKeys, myTableNames, myTables, myTableIndexer, myColumnIndexer });

            SetInner(myResult, true);
        }
        /// <summary> Number of tables</summary>
        public UInt32 TableCount => myTableNames.Count;
        /// <summary> Reference to the shared key table.</summary>
        public TSortedArray<TKey, TKeyView, TXKey> Keys => myKeys;
        /// <summary>
        /// Reference to the list of table names - aka symbol list.
        /// </summary>
        public TIndexedStringArray TableNames => myTableNames;
        /// <summary>
        /// Check if this table set contains the table name.
        /// </summary>
        /// <param name="tableName"> The table name to check by</param>
        /// <returns> True, if found </returns>
        public bool Contains(string tableName)                         => myTableNames.Contains(tableName);
        /// <summary>
        /// Check if this table set contains the table name.
        /// </summary>
        /// <param name="tableName"> The table name to check by</param>
        /// <returns> True, if found</returns>
        public bool Contains(TStringView tableName)                    => myTableNames.Contains(tableName);
        /// <summary>
        /// Check if the specified table is in this table set.
        /// </summary>
        /// <param name="table">  The table object to check by</param>
        /// <returns> True, if found </returns>
        public bool Contains(TDataTable table)                        => myTableNames.Contains(table.NameView);
        /// <summary>
        /// Find the index by the table <see cref="TDataTable.Name"/>
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <returns> The index of the table in this table set. Use <see cref="TableNames"/> to retrieve the name</returns>
        public int  IndexOf(string tableName)                          => myTableNames.IndexOf(tableName);
        /// <summary>
        /// Find the index by the table <see cref="TDataTable.Name"/>
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <returns> The index of the table in this table set. Use <see cref="TableNames"/> to retrieve the name</returns>
        public int  IndexOf(TStringView tableName)                     => myTableNames.IndexOf(tableName);
        /// <summary>
        /// Find the index by the table <see cref="TDataTable.Name"/>
        /// </summary>
        /// <param name="table"> The table of the table</param>
        /// <returns> The index of the table in this table set. Use <see cref="TableNames"/> to retrieve the name</returns>
        public int  IndexOf(TDataTable table)                         => IndexOf(table.NameView);
        /// <summary>
        /// Find the name of the table at index
        /// </summary>
        /// <param name="index"> The index of the table </param>
        /// <returns> The name of the table at index, or empty string if the index is outside of range</returns>
        public string      GetNameAt(UInt32 index)                    => myTableNames.GetStringAt(index);
        /// <summary>
        /// Find the view of the table name at index
        /// </summary>
        /// <param name="index"> The index of the table </param>
        /// <returns> The view of the name of the table at index, or empty view if the index is outside of range</returns>
        public TStringView GetNameViewAt(UInt32 index)                 => myTableNames.GetStringViewAt(index);
        /// <summary>
        /// Acquire the table at the specified index
        /// </summary>
        /// <param name="index"> The index of the table </param>
        /// <returns> The table at index, and null if the index is outside of range</returns>
        public TDataTable GetTableAt(int index)
        {
            // Casting TableCount to int lets a negative index, such as -1 from a failed IndexOf,
            // fall into the null branch.
            if (index < 0 || index >= (int)TableCount)
                return null;
            return myTables[(uint)index];
        }
        /// <summary>
        /// Find the table by name
        /// </summary>
        /// <param name="name"> The name of the table.</param>
        /// <returns> The table if found in this set, null if not</returns>
        public TDataTable GetTable(string name) => GetTableAt(IndexOf(name));
        /// <summary>
        /// Find the table by name
        /// </summary>
        /// <param name="name"> The name of the table.</param>
        /// <returns> The table if found in this set, null if not</returns>
        public TDataTable GetTable(TStringView name) => GetTableAt(IndexOf(name));
        /// <summary>
        /// Find the table by name, or create it if not in this set.
        /// </summary>
        /// <param name="name"> The name of the table</param>
        /// <returns> The table with this name from this set, or a newly created table if not found</returns>
        public TDataTable GetOrCreateTable(string name)
        {
            var t = GetTable(name);
            if (t != null)
                return t;
            // Name and table are appended one right after the other so their positions stay
            // paired; IndexOf on the names must give the table's slot.
            t = new TDataTable(name);
            myTableNames.Append(name);
            myTables.Append(t);

            return t;
        }

        /// <summary>
        /// Dependent class to hold a table of data
        /// </summary>
        public class TDataTable : TDataTable<TKey, TKeyView, TXKey>
        {
            //---------------------------------------
            // Constructor
            public TDataTable(string name) : base(name)                                { }
            public TDataTable(TStringView name) : base(name)                            { }
        }
        /// <summary>
        /// Find the table by name, or create it if not in this set.
        /// </summary>
        /// <param name="name"> The name of the table</param>
        /// <returns> The table with this name from this set, or a newly created table if not found</returns>
        public TDataTable GetOrCreateTable(TStringView name)
        {
            var t = GetTable(name);
            if (t != null)
                return t;
            t = new TDataTable(name);
            myTableNames.Append(name);
            myTables.Append(t);

            return t;
        }

        /// <summary>
        /// Acquire the column data object at index in the table.
        /// </summary>
        /// <param name="table">  The data table</param>
        /// <param name="colIndex"> The index of the column in the table</param>
        /// <returns> The column data object if found, or null if the index is outside of range </returns>
        private IDataColumn getColumnAt(TDataTable table, int colIndex)
        {
            // A null table or a column index out of range returns null, so name lookups that miss
            // pass straight through.
            if (table == null || colIndex < 0 || colIndex >= (int)table.Columns.Count)
                return null;
            return table.Columns.GetAt((uint)colIndex);
        }
        /// <summary>
        /// Acquire the column data object by name in the table.
        /// </summary>
        /// <param name="table">   The data table</param>
        /// <param name="colName">  The name of the column</param>
        /// <returns> The column data object if found in this table, or null if not</returns>
        private IDataColumn getColumn(TDataTable table, string colName)
        {
            if (table == null)
                return null;
            return getColumnAt(table, table.Columns.IndexOf(colName));
            
        }
        /// <summary>
        /// Acquire the column data object by name in the table.
        /// </summary>
        /// <param name="table">   The data table</param>
        /// <param name="colName">  The name of the column</param>
        /// <returns> The column data object if found in this table, or null if not</returns>
        private IDataColumn getColumn(TDataTable table, TStringView colName)
        {
            if (table == null)
                return null;
            return getColumnAt(table, table.Columns.IndexOf(colName));
        }
        /// <summary>
        /// Acquire an index-based column data object.
        /// </summary>
        /// <param name="tableIndex">  The index of the table</param>
        /// <param name="columnIndex"> The index of the column in the specified table</param>
        /// <returns> The column data object if found, or null if not</returns>
        public IDataColumn GetColumnAt(int tableIndex, int columnIndex) => getColumnAt(GetTableAt(tableIndex), columnIndex);
        /// <summary>
        /// Acquire an index-based column data object.
        /// </summary>
        /// <param name="tableName">  The name of the table </param>
        /// <param name="columnIndex"> The index of the column in the specified table</param>
        /// <returns> The column data object if found in the specified table, or null if not </returns>
        public IDataColumn GetColumnAt(string tableName, int columnIndex) => getColumnAt(GetTable(tableName), columnIndex);
        /// <summary>
        /// Acquire an index-based column data object.
        /// </summary>
        /// <param name="tableName">  The name of the table </param>
        /// <param name="columnIndex"> The index of the column in the specified table</param>
        /// <returns> The column data object if found in the specified table, or null if not </returns>
        public IDataColumn GetColumnAt(TStringView tableName, int columnIndex)=> getColumnAt(GetTable(tableName), columnIndex);
        /// <summary>
        /// Acquire a name-based column data object
        /// </summary>
        /// <param name="tableIndex">  The index of the table</param>
        /// <param name="colName"> The name of the column in the table</param>
        /// <returns> The column requested if found in the table, or null if not</returns>
        public IDataColumn GetColumn(int tableIndex, string colName) => getColumn(GetTableAt(tableIndex), colName);
        /// <summary>
        /// Acquire a name-based column data object
        /// </summary>
        /// <param name="tableIndex">  The index of the table</param>
        /// <param name="colName"> The name of the column in the table</param>
        /// <returns> The column requested if found in the table, or null if not</returns>
        public IDataColumn GetColumn(int tableIndex, TStringView colName) => getColumn(GetTableAt(tableIndex), colName);
        /// <summary>
        /// Acquire a name-based column data object
        /// </summary>
        /// <param name="tableName">  The name of the table </param>
        /// <param name="colName"> The name of the column in the table</param>
        /// <returns> The column requested if found in the table, or null if not</returns>
        public IDataColumn GetColumn(string tableName, string colName) => getColumn(GetTable(tableName), colName);
        /// <summary>
        /// Acquire a name-based column data object
        /// </summary>
        /// <param name="tableName">  The name of the table </param>
        /// <param name="colName"> The name of the column in the table</param>
        /// <returns> The column requested if found in the table, or null if not</returns>
        public IDataColumn GetColumn(TStringView tableName, TStringView colName) => getColumn(GetTable(tableName), colName);

        /// <summary> The number of columns in the entire table set. To access the columns, use index-based accessor.</summary>
        public UInt32 ColumnCount => myColumnIndexer.Count;

        /// <summary>
        /// Acquire a index-based column data object, where index is w.r.t. the entire table set.
        /// </summary>
        /// <param name="index"> The index of the column in ths set</param>
        /// <returns> The data column object</returns>
        public IDataColumn GetColumnAt(int index)
        {
            if (index < 0 || index >= (int)ColumnCount)
                return null;
            // Both indexers are read at the same position; they are filled in step by
            // ReindexColumns.
            var tblIdx = myTableIndexer.GetAt((uint)index);
            var colIdx = myColumnIndexer.GetAt((uint)index);
            return GetTableAt(tblIdx).Columns.GetAt((uint)colIdx);
        }

        /// <summary>
        /// Sets the master timeline of the table set. The timeline is represented as a sorted array of keys.
        /// This timeline is used to set key index for each column of each table.
        /// If there is a number of tables with different sets of keys, then the master keys contains only the set of keys that
        /// are present in ALL tables, and are identical. If a table contains a key that is not present in the other tables, or present
        /// but at a different index, then such table will be flagged as contaminated and not usable for further indexing, until the keys for that
        /// table become identical to the master keys (in order and value).
        /// For example: if there are 3 tables, each with the set of 6 keys, and all tables have identical set and order of the keys, then all three tables
        /// will be used to create the master timeline. If key #3 is removed in the second table, or if keys 4 and 5 are swapped in the last table,
        /// then the key set for the second table is {1,2,4,5,6} and for the third table {1,2,3,4,6}.
        /// </summary>
        /// <param name="keys">    The enumerable set of keys.</param>
        /// <param name="count"> The count of the keys to take from the param <see cref="keys"/>, where -1 means take all.</param>
        /// <returns></returns>
        public bool SetMasterKey(IEnumerable<TXKey> keys, int count = -1) => Keys.SetX(keys, count);
        /// <summary>
        /// Sets the master timeline of the table set. The timeline is represented as a sorted array of keys <see cref="SetMasterKey(IEnumerable{TXKey},int)"/>
        /// </summary>
        /// <param name="keys">    The enumerable set of keys.</param>
        /// <returns></returns>
        public bool SetMasterKey(IList<TXKey> keys) => Keys.SetX(keys, keys.Count);
        /// <summary>
        /// Sets the master timeline of the table set. The timeline is represented as a sorted array of keys <see cref="SetMasterKey(IEnumerable{TXKey},int)"/>
        /// </summary>
        /// <param name="keys">    The enumerable set of keys.</param>
        /// <returns></returns>
        public bool SetMasterKey(TXKey[] keys) => Keys.SetX(keys, keys.Length);

        /// <summary>
        /// Create the master keys from the timeline of keys of the table. In this case, a primary table is used as a data set
        /// to create timeline (the first table in the entire set). The rest of the tables, if they have different keys, are
        /// flagged contaminated and don't get the key index assigned to the total key set. Only if one of
        /// tables has intersecting keys, those tables get the key index. For example, if table 1 has keys {1,2,3} and table 2
        /// has keys {2,3,4}, then the master keys are {1,2,3}, table 1 is valid without key merging, while table 2
        /// is valid with key merging.
        /// </summary>
        public void ReindexMasterKey_Leftmost()
        {
            // An empty set leaves the master keys as they were.
            if (myTables.Count > 0)
                Keys.Set(myTables[0].Keys);
        }

        /// <summary>
        /// Create the master keys from the set of the all unique keys from all keys in the table.
        /// The master keys will store the superset of all keys, and all tables that contain at least one of the keys will
        /// be indexed against it.
        /// </summary>
        public void ReindexMasterKey_Union()
        {
            // Starts from the first table's keys and widens them with each other table's keys.
            ReindexMasterKey_Leftmost();

            for (uint i = 1; i < myTables.Count; i++)
                Keys.Union(myTables[i].Keys);

        }

        public void ReindexMasterKey_Intersection()
        {
            // Starts from the first table's keys and narrows them to each other table's keys.
            ReindexMasterKey_Leftmost();

            for (uint i = 1; i < myTables.Count; i++)
                Keys.Intersection(myTables[i].Keys);

        }

        public void ReindexMasterKey(EKeyMerge keyMerge)
        {
            switch (keyMerge)
            {
                case EKeyMerge.Leftmost:
                    ReindexMasterKey_Leftmost();
                    break;
                case EKeyMerge.Union:
                    ReindexMasterKey_Union();
                    break;
                case EKeyMerge.Intersection:
                    ReindexMasterKey_Intersection();
                    break;
                // External keeps the master keys set through SetMasterKey unchanged.
                case EKeyMerge.External:
                    break;
            }

        }

        public void ReindexTables()
        {
            for(UInt32 i=0; i<myTables.Count; i++)
                myTables[i].Reindex();
        }

        /// <summary>
        /// Rebuilt from scratch: each column of each table, in table order, gets one flat position.
        /// E.g. tables with 2 and 3 columns give table indexes {0,0,1,1,1} and column indexes
        /// {0,1,0,1,2}.
        /// </summary>
        public void ReindexColumns()
        {
            myTableIndexer.RemoveAll();
            myColumnIndexer.RemoveAll();

            for (UInt32 i = 0; i < myTables.Count; i++)
            {
                var tbl = myTables[i].Columns;
                for (UInt32 j = 0; j < tbl.Count; j++)
                {
                    myTableIndexer.Append((Int32)i);
                    myColumnIndexer.Append((Int32)j);
                }
            }
        }

        /// <summary>
        /// Columns are indexed first, then each table, and only then are the master keys rebuilt
        /// from the reindexed tables.
        /// </summary>
        public void Reindex(EKeyMerge keyMerge)
        {
            ReindexColumns();
            ReindexTables();
            ReindexMasterKey(keyMerge);
        }

        /// <summary>
        /// All five parts are cleared together so names, tables and indexers never drift out of
        /// step.
        /// </summary>
        public void RemoveAll()
        {
            myKeys.RemoveAll();
            myTableNames.RemoveAll();
            myTables.RemoveAll();
            myTableIndexer.RemoveAll();
            myColumnIndexer.RemoveAll();
        }
    }

}
