/*
 * Collects time-and-sales data per symbol and field, with each column keyed by bar time, into a
 * table set. The table set sits with a property record inside a variable array, which the
 * constructor hands to the base proxy as its inner object. Merge and delete methods update the
 * columns and set a dirty flag. applyInnerChanges reindexes the table set with the current
 * key-merge mode only while that flag is set, then clears it. Null or NaN values passed to
 * MergeCell delete the cell instead of storing it. Column builders write into a single column and
 * share the parent's dirty flag.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;

namespace DORLABEX.Base.TimeAndSales
{
    public class TTimeAndSalesReplyBuilder : TFlatObjectProxyT<TTimeAndSalesReplyView>, ITimeAndSalesReplyBuilder, IDisposable
    {
        #region private members
        /// <summary>
        /// Mode handed to Reindex: Union for the parameterless constructor, and switched to None
        /// once an external timeline is set.
        /// </summary>
        private EKeyMerge myKeyMerge;
        /// <summary>
        /// Set by successful changes to the table set and cleared after reindexing, so unchanged
        /// data is not reindexed again.
        /// </summary>
        private bool myIsTableSetDirty;
        private readonly TDataTableSet<DateTime, DateTime, DateTime> myData = new TDataTableSet<DateTime, DateTime, DateTime>();
        private readonly TVarRecord myProperties = new TVarRecord();
        private readonly VarArrayBuilder myResult = new VarArrayBuilder();
        #endregion
        #region public constructors
        public TTimeAndSalesReplyBuilder(EKeyMerge keyMerge) : base(null, false) 
        {
            myKeyMerge = keyMerge;
            // Data goes in slot 0 and properties in slot 1, and the reply view reads them back by
            // those positions, so the order of these appends must stay.
            myResult.Append(myData);
            myResult.Append(myProperties);
            SetInner(myResult, true);
        }

        public TTimeAndSalesReplyBuilder() : this(EKeyMerge.Union) {}

        #endregion
        #region public methods

        public EKeyMerge KeyMerge => myKeyMerge;
        
        /// <summary>
        /// Only null and a boxed double NaN count as undefined; any other value is stored as given.
        /// </summary>
        private static bool IsUndefined(object value)
        {
            if (value == null) return true;
            if (value is double d)
                return double.IsNaN(d);
            return false;
        }

        /// <summary>
        /// Removes the cell at barTime from one field column. Returns false when the column is
        /// missing or is not keyed by DateTime. Unlike the DeleteCells overloads, it looks the
        /// table up with GetOrCreateTable.
        /// </summary>
        public bool DeleteCell(string symbolName, string fieldName, DateTime barTime)
        {
            var tSymbolTable = myData.GetOrCreateTable(symbolName);
            if (tSymbolTable == null)
                return false;
            var tColumn = tSymbolTable.Columns.Get(fieldName) as IDataColumnT<DateTime, DateTime, DateTime>;
            if (tColumn == null)
                return false;
            tColumn.RemoveX(barTime);
            myIsTableSetDirty = true;
            return true;;
        }

        /// <summary>
        /// Empties one field column but keeps the column in the table. Returns false if the symbol
        /// or the field is absent.
        /// </summary>
        public bool DeleteCells(string symbolName, string fieldName) 
        {
            var tSymbolTable = myData.GetTable(symbolName);
            if (tSymbolTable == null)
                return false;
            var tColumn = tSymbolTable.Columns.Get(fieldName) as IDataColumnT<DateTime, DateTime, DateTime>;
            if (tColumn == null) 
                return false;
            tColumn.RemoveAll();
            myIsTableSetDirty = true;
            return true;
        }

        public bool DeleteCells(string symbolName)
        {
            var tSymbolTable = myData.GetTable(symbolName);
            if (tSymbolTable == null)
                return false;
            // Columns not typed with DateTime keys are skipped. The result is true whenever the
            // table exists, even if nothing was cleared.
            for (uint i = 0; i < tSymbolTable.Columns.Count; ++i)
            {
                var tColumn = tSymbolTable.Columns.GetAt(i) as IDataColumnT<DateTime, DateTime, DateTime>;
                if (tColumn != null)
                {
                    tColumn.RemoveAll();
                    myIsTableSetDirty = true;
                }
            }
            return true;
        }

        public void DeleteAllCells()
        {
            // Clears every column of every symbol table but leaves the tables and columns
            // themselves in place.
            for (uint i = 0; i < myData.TableCount; i++)
            {
                var tSymbolName = myData.TableNames.GetStringAt(i);
                DeleteCells(tSymbolName);
            }
        }

        /// <summary>
        /// A field type given here creates the column at once. Without one, the column is created
        /// from the runtime type of the first non-null value merged.
        /// </summary>
        public ITimeAndSalesColumnBuilder GetColumnBuilder(string symbolName, string fieldName, Type fieldType = null)
        {
            return new TColumnBuilder(this, symbolName, fieldName, fieldType);
        }

        public bool MergeCell(string symbolName, string fieldName, DateTime barTime, object value)
        {
            // Null or NaN removes any existing cell at barTime rather than storing a gap.
            if (IsUndefined(value))
                return DeleteCell(symbolName, fieldName, barTime);
            var tSymbolTable = myData.GetOrCreateTable(symbolName);
            if (tSymbolTable == null)
                return false;
            // A column that does not exist yet is appended with the runtime type of this value.
            var tColumn = tSymbolTable.Columns.GetOrAppend(fieldName, value.GetType()) as IDataColumnT<DateTime, DateTime, DateTime>;
            if (tColumn == null)
                return false;
            if (!tColumn.TryMerge(barTime, value))
                return false;
            myIsTableSetDirty = true;
            return true;
        }

        public bool MergeRow(string symbolName, IEnumerable<string> fieldNames, DateTime barTime, IEnumerable<object> values)
        {
            var tResult = true;
            var fieldNamesEnumerator = fieldNames.GetEnumerator();
            var valuesEnumerator = values.GetEnumerator();
            // Names and values are paired in step, and the loop stops at the shorter sequence, so
            // extra items on either side are ignored. A failed cell makes the result false, but
            // the remaining cells are still merged.
            while (fieldNamesEnumerator.MoveNext() && valuesEnumerator.MoveNext())
                if (!MergeCell(symbolName, fieldNamesEnumerator.Current, barTime, valuesEnumerator.Current))
                    tResult = false;
            return tResult;
        }

        public bool MergeCol(string symbolName, string fieldName, IEnumerable<DateTime> barTimes, IEnumerable<object> values)
        {
            var tResult = true;
            var barTimesEnumerator = barTimes.GetEnumerator();
            var valuesEnumerator = values.GetEnumerator();
            // Same pairing as MergeRow: the loop stops at the shorter of times and values and
            // continues after a failed cell.
            while (barTimesEnumerator.MoveNext() && valuesEnumerator.MoveNext())
                if (!MergeCell(symbolName, fieldName, barTimesEnumerator.Current, valuesEnumerator.Current))
                    tResult = false;
            return tResult;
        }

        /// <summary>
        /// Ensures the symbol table and a typed column exist without merging any cell and without
        /// setting the dirty flag.
        /// </summary>
        public bool Reserve(string symbolName, string fieldName, Type fieldType, int count)
        {
            var tSymbolTable = myData.GetOrCreateTable(symbolName);
            if (tSymbolTable == null)
                return false;
            var tColumn = tSymbolTable.Columns.GetOrAppend(fieldName, fieldType);
            if (!(tColumn is IDataColumnT<DateTime, DateTime, DateTime>))
                return false;
            return true;
        }

        public bool SetExternalTimeline(IEnumerable<DateTime> timeline, int count = -1)
        {
            // From here on, reindexing runs with EKeyMerge.None, whatever mode the constructor was
            // given. count goes to SetMasterKey unchanged, and it is -1 by default.
            myKeyMerge = EKeyMerge.None;
            return myData.SetMasterKey(timeline, count);
        }

        public TVarRecord Properties => myProperties;
        #endregion
        #region private methods
        /// <summary>
        /// Used by TColumnBuilder. Creates the table and column if they are missing and sets the
        /// dirty flag even when both already existed. Returns null if either step fails or if the
        /// column is not keyed by DateTime.
        /// </summary>
        private IDataColumnT<DateTime, DateTime, DateTime> GetOrConstructColumn(string symbolName, string fieldName, Type fieldType)
        {        
            var tSymbolTable = myData.GetOrCreateTable(symbolName);
            if (tSymbolTable == null)
                return null;
            var tColumn = tSymbolTable.Columns.GetOrAppend(fieldName, fieldType);
            if (tColumn == null)
                return null;
            myIsTableSetDirty = true;
            return tColumn as IDataColumnT<DateTime, DateTime, DateTime>;
        }

        protected override void applyInnerChanges()
        {
            if (!myIsTableSetDirty)
                return;
            myData.Reindex(myKeyMerge);
            myIsTableSetDirty = false;
        }
        #endregion
        #region private class
        /// <summary>
        /// Binds one symbol and field and caches the column once it is resolved, so later merges
        /// skip the table and column lookup.
        /// </summary>
        private class TColumnBuilder: ITimeAndSalesColumnBuilder
        {
            public TColumnBuilder(TTimeAndSalesReplyBuilder parent, string symbolName, string fieldName, Type fieldType = null)
            {
                myParent = parent;
                mySymbolName = symbolName;
                myFieldName = fieldName;
                myFieldType = fieldType;
                myColumn = null;
                if (myFieldType != null)
                {
                    myColumn = myParent.GetOrConstructColumn(mySymbolName, myFieldName, myFieldType);
                }
            }

            public string Symbol => mySymbolName;
            public string Field => myFieldName;
            public Type FieldType => myFieldType;

            public bool MergeCell(DateTime barTime, object value)
            {
                return mergeCellIntoColumn(barTime, value);
            }

            /// <summary>
            /// Writes straight into the column, so NaN is stored as a value rather than deleting
            /// the cell, and a successful merge marks the parent's set dirty.
            /// </summary>
            private bool mergeCellIntoColumn(DateTime barTime, object value)
            {
                // Without a declared type, the column is made from the first value. A null value
                // before the column exists, or a column that cannot be made, gives false.
                if (myColumn == null && !initColumnFromValue(value))
                    return false;
                var tResult = myColumn.TryMerge(barTime, value);
                if (tResult)
                    myParent.myIsTableSetDirty = true;
                return tResult;
            }

            private bool mergeCellIntoDataSet(DateTime barTime, object value)
            {
                return myParent.MergeCell(mySymbolName, myFieldName, barTime, value);
            }

            private bool initColumnFromType(Type fieldType)
            {
                myFieldType = fieldType;
                myColumn = myParent.GetOrConstructColumn(mySymbolName, myFieldName, myFieldType);
                return (myColumn != null);
            }

            private bool initColumnFromValue(object value)
            {
                // Returns true at once when the column is already cached, so the field type stays
                // fixed to the first value's runtime type.
                if (myColumn != null)
                    return true;
                if (value == null)
                    return false;
                var tFieldType = value.GetType();
                return initColumnFromType(tFieldType);
            }
            private TTimeAndSalesReplyBuilder myParent;
            private string mySymbolName;
            private string myFieldName;
            private Type myFieldType;
            private IDataColumnT<DateTime, DateTime, DateTime> myColumn;
        }

        private delegate IDataColumnT<DateTime, DateTime, DateTime> DGetOrConstructColumn(
            string symbolName, string fieldName, Type fieldType);

        #endregion
    }
}
