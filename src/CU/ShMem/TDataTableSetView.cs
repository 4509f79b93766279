using System;
using CU.Core;


namespace CU.ShMem
{
    /// <summary>
    /// Flat view implementation for the flat table set <see cref="TDataTableSet{TKey,TKeyView,TXKey}"/> .
    /// </summary>
    public struct TDataTableSetView<TKey, TKeyView, TXKey> : ICoreDataTableSetViewT<TXKey> where TKey  : unmanaged
                                                                                           where TKeyView : unmanaged
    {
        /// <summary>
        /// Definition of the null table view object.
        /// </summary>
        public static TDataTableSetView<TKey, TKeyView, TXKey> Null => new TDataTableSetView<TKey, TKeyView, TXKey>(FlatPtr.Null);

        /// <summary>
        /// Holds the five slots in the order TDataTableSet appends them: keys, names, tables, table
        /// indexer, column indexer.
        /// </summary>
        private TVarArrayView                       myResult;

        /// <summary>
        /// Constructor - initializes the start pointer to the table set.
        /// </summary>
        /// <param name="ptr">  The pointer to the start of the table set flat buffer.</param>
        public TDataTableSetView(FlatPtr ptr)
        {
            myResult = new TVarArrayView(ptr);
        }

        public TDataTableSetView(FlatHandle h)
        {
            myResult = new TVarArrayView(h);
        }

        public FlatPtr    FlatPtr        => myResult.FlatPtr;
        public FlatHandle FlatHandle     => myResult.FlatHandle;

        /// <summary> Check if the view is referencing the valid object.</summary>
        public bool IsNull               => myResult.IsNull;

        //-------------------------
        // Dependent types        
        /// <summary>  The number of tables in this table set </summary>
        public UInt32 TableCount         => Tables.Count;
        /// <summary>  The number of columns in the entire table set </summary>
        public UInt32 ColumnCount        => ColumnIndexer.Count;
        /// <summary> The number of rows in the double-entry table timeline</summary>
        public UInt32 RowCount           => Keys.Count;
        /// <summary>
        /// Check if this set contains the table with this name
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <returns> True, if the table is found</returns>
        public bool ContainsTable(string tableName)                   => TableNames.Contains(tableName);
        /// <summary>
        /// Find the index of the table by the table's name. 
        /// Use <see cref="TableNames"/> to get an index of the name by the index of the table.
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <returns> The index of the table with this name</returns>
        public int  IndexOfTable(string tableName)                    => TableNames.IndexOf(tableName);
        /// <summary>
        /// Acquire the data table by its index.
        /// </summary>
        /// <param name="index"> The index of the table in the set</param>
        /// <returns> The data table object or null if the index is outside of range</returns>
        public TDataTableView<TKey, TKeyView, TXKey> GetTableAt(UInt32 index)                     => Tables.GetAt(index);
        /// <summary>
        /// Acquire the data table by its name.
        /// </summary>
        /// <param name="tableName">The name of the table</param>
        /// <returns> The data table object or null if the index is outside of range</returns>
        public TDataTableView<TKey, TKeyView, TXKey> GetTable(string tableName)     => GetTableAt((UInt32)IndexOfTable(tableName));

        /// <summary>
        /// Check if the table with the column name exists
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <param name="columnName"> The name of the column</param>
        /// <returns> True, if the </returns>
        public bool ContainsColumn(string tableName, string columnName) { return ContainsTable(tableName) ? GetTable(tableName).Columns.Contains(columnName) : false; }
        /// <summary>
        /// Acquire the column of the table by names
        /// </summary>
        /// <param name="tableName"> The name of the table</param>
        /// <param name="columnName"> The name of the column</param>
        /// <returns> The column data object if found; otherwise, null</returns>
        public DataColumnViewT<TKey, TKeyView, TXKey> GetColumn(string tableName, string columnName)              => GetTable(tableName).Columns.Get(columnName);
        /// <summary>
        /// Acquire the column by the absolute index in the entire table set
        /// </summary>
        /// <param name="index"> The index of the column in the table set</param>
        /// <returns> The data column object or null if index is outside of range</returns>
        public DataColumnViewT<TKey, TKeyView, TXKey> GetColumnAt(UInt32 index)
        {
            // Out of range returns a default view rather than throwing.
            if (index >= ColumnCount)
                return default;

            var table = GetColumnParentTable(index);
            var col = ColumnIndexer.GetAt(index);
            return table.Columns.GetAt((UInt32)col);
        }

        /// <summary> Acquire the full name of the column, given its index. </summary>
        /// <param name="index"> The index of the column</param>
        /// <returns> A tuple of 2 strings: first is the table name, second is the column name</returns>
        public (string tableName, string columnName) GetColumnNameAt(UInt32 index)
        {
            if(index >= ColumnCount)
                return (null, null);

            var tableV = GetColumnParentTable(index);
            var col    = ColumnIndexer.GetAt(index);
            DataColumnViewT<TKey, TKeyView, TXKey> colV = tableV.Columns.GetAt((UInt32)col);
            (string tableName, string colName) = (tableV.Name.GetString(), colV.Name.GetString());
            return (tableName, colName);
        }
        /// <summary>
        /// INTENT: Acquire the parent table of the column by the absolute column index in the entire table set.
        /// </summary>
        /// <param name="columnIndex"> The index of the column w.r.t. the entire table set.</param>
        /// <returns> The parent table view</returns>
        private TDataTableView<TKey, TKeyView, TXKey> GetColumnParentTable(UInt32 columnIndex)
        {
            // The table indexer maps a set-wide column index to the position of its owning table.
            var iTable = TableIndexer.GetAt(columnIndex);
            return Tables.GetAt((UInt32)iTable);
        }

        /// <summary>
        /// INTENT: Acquire a variant view object for the cell's data.
        /// </summary>
        /// <param name="key">       The key for the cell (<see cref="GetCellVarView(TXKey,string,string)"/>)</param>
        /// <param name="tableName"> The name of the  table</param>
        /// <param name="colName">   The name of the column</param>
        /// <returns></returns>
        public TVarView GetCellVarView(TXKey key, string tableName, string colName)                                  => GetColumn(tableName, colName).Map.GetValueVarView(key);
        /// <summary>
        /// INTENT: Acquire a variant view object for the cell's data
        /// </summary>
        /// <param name="key">     The key for the cell </param>
        /// <param name="colIndex"> The index of the column. The column view will need to be acquired first and the column name will be used to get the value.</param>
        /// <returns> Variant value object. If the cell is variant, than this view's type represents the type for the variant value.</returns>
        public TVarView GetCellVarView(TXKey key, UInt32 colIndex)                                             => GetColumnAt(colIndex).Map.GetValueVarView(key);
        /// <summary>
        /// INTENT: Acquire a variant view object for the cell's data
        /// </summary>
        /// <param name="rowIndex">  The index of the row w.r.t. entire table set.</param>
        /// <param name="tableName"> The name of the  table</param>
        /// <param name="colName">   The name of the column</param>
        /// <returns></returns>
        public TVarView GetCellVarViewAt(UInt32 rowIndex, string tableName, string colName)
        {
            // Row indexes count master keys, so a row is resolved to a key before the column is
            // looked up.
            if (rowIndex >= RowCount)
                return TVarView.Null;

            var key = Keys.GetAtX(rowIndex);
            var view = GetColumn(tableName, colName);
            return view.Map.GetValueVarView(key);
        }
        /// <summary>
        /// INTENT: Acquire a variant view object for the cell's data
        /// </summary>
        /// <param name="rowIndex">  The index of the row w.r.t. entire table set.</param>
        /// <param name="colIndex">  The index of the column w.r.t. entire table set.</param>
        /// <returns></returns>
        public TVarView GetCellVarViewAt(UInt32 rowIndex, UInt32 colIndex)
        {
            if (rowIndex >= RowCount)
                return TVarView.Null;

            var key   = Keys.GetAtX(rowIndex);
            var view  = GetColumnAt(colIndex);
            return view.Map.GetValueVarView(key);
        }

        private static void clearRecordData(TVarView[] recordData)
        {
            if (recordData != null)
                for (int i = 0; i < recordData.Length; i++)
                    recordData[i] = TVarView.Null;
        }
        private static void clearRecordData(object[] recordData)
        {
            if (recordData != null)
                for (int i = 0; i < recordData.Length; i++)
                    recordData[i] = null;
        }
        /// <summary>
        /// INTENT: Acquire the values for the row cell's data for each column of each table for a given key. 
        /// </summary>
        /// <param name="key">          The key for the cell (<see cref="GetRecordData(TXKey,TVarView[])"/>)</param>
        /// <param name="recordData"> The list of values for the record, each value representing one column of one table.</param>
        public bool GetRecordData(TXKey key, TVarView[] recordData)
        {
            // A missing or too short buffer is cleared and rejected; the buffer is laid out by
            // set-wide column index.
            if (recordData == null || recordData.Length < ColumnCount)
            {
                clearRecordData(recordData);
                return false;
            }

            // idx is advanced by each table as it writes, so the tables fill consecutive slots in
            // table order, matching the column indexers.
            UInt32 idx = 0;
            for(UInt32 i=0; i<TableCount; i++)
                if (!GetTableAt(i).GetRecordData(key, recordData, ref idx))
                    return false;

            return true;
        }

        public bool GetRecordData(TXKey key, object[] recordData)
        {
            if (recordData == null || recordData.Length < ColumnCount)
            {
                clearRecordData(recordData);
                return false;
            }

            UInt32 idx = 0;
            for (UInt32 i = 0; i < TableCount; i++)
                if (!GetTableAt(i).GetRecordData(key, recordData, ref idx))
                    return false;

            return true;
        }
        /// <summary>
        /// INTENT: Acquire a list of variant views for all cell's for each column of each
        ///         table for a given key index (row index, where the row index is with respect to the keys set)
        /// </summary>
        /// <param name="rowIndex">    The row index, which represents the index of the key</param>
        /// <param name="recordData"> The list of views for each data cell </param>
        /// <returns> True, if success; otherwise, false</returns>
        public bool GetRecordDataAt(UInt32 rowIndex, TVarView[] recordData)
        {
            // Out of range rows clear the buffer so callers never read leftovers from an earlier
            // row.
            if (Keys.Count <= rowIndex)
            {
                clearRecordData(recordData);
                return false;
            }

            var key = Keys.GetAtX(rowIndex);
            return GetRecordData(key, recordData);
        }
        public bool GetRecordDataAt(UInt32 rowIndex, object[] recordData)
        {
            if (Keys.Count <= rowIndex)
            {
                clearRecordData(recordData);
                return false;
            }

            var key = Keys.GetAtX(rowIndex);
            return GetRecordData(key, recordData);
        }

        //-------------------------
        public TSortedArrayView   <TKey, TKeyView, TXKey>   Keys            => new TSortedArrayView<TKey, TKeyView, TXKey>(myResult.GetHandleAt(0));
        public TIndexedStringArrayView                      TableNames      => new TIndexedStringArrayView                (myResult.GetHandleAt(1));
        public TVarArrayViewT<TDataTableView<TKey, TKeyView, TXKey>>
                                                            Tables          => new TVarArrayViewT<TDataTableView<TKey, TKeyView, TXKey>>(myResult.GetHandleAt(2));
        public TFlatArrayView<int, int, int>                TableIndexer    => new TFlatArrayView<int, int, int>          (myResult.GetHandleAt(3));
        public TFlatArrayView<int, int, int>                ColumnIndexer   => new TFlatArrayView<int, int, int>          (myResult.GetHandleAt(4));

        /// <summary>
        /// The reader is built over the same flat memory as this view.
        /// </summary>
        public TDataTableSetReader<TKey, TKeyView, TXKey>   GetReader() => new TDataTableSetReader<TKey, TKeyView, TXKey>(myResult.FlatPtr);


        // ICoreDataTableSetView
        int ICoreDataTableSetView.                      Count                                           => (int)TableCount;
        int ICoreDataTableSetView.                      IndexOf(string tableName)                       => IndexOfTable(tableName);
        string ICoreDataTableSetView.                   GetNameAt(int tableIndex)                       => TableNames.GetStringAt((UInt32)tableIndex);
        bool ICoreDataTableSetView.                     Contains(string tableName)                      => TableNames.Contains(tableName);
        ICoreDataTableView ICoreDataTableSetView.       Get(string tableName)                           => GetTable(tableName);
        ICoreDataTableView ICoreDataTableSetView.       GetAt(int tableIndex)                           => GetTableAt((UInt32)tableIndex);
        // ICoreDataTableSetViewT
        ICoreDataTableViewT<TXKey> ICoreDataTableSetViewT<TXKey>.   Get(string tableName)               => (ICoreDataTableViewT<TXKey>)GetTable(tableName);
        ICoreDataTableViewT<TXKey> ICoreDataTableSetViewT<TXKey>.   GetAt(int tableIndex)               => (ICoreDataTableViewT<TXKey>)GetTableAt((UInt32)tableIndex);
    }

}
