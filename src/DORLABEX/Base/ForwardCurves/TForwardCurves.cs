/*
 * Carries forward-curve tables from a provider to clients as a flat array of five slots. The slots
 * hold a sorted DateTime timeline, data columns keyed by formula and indexed by bar time, the
 * formula list, per-curve formula lists and timeline symbols. On the provider side,
 * TForwardCurvesReplyBuilder edits cells, marks itself dirty, and rebuilds the timeline by its
 * key-merge rule when inner changes are applied. On the client side, ForwardCurvesTableSvc reads
 * rows through TForwardCurvesReplyView. Each row is one timeline key, and each column is found by
 * formula name in the order of the Formulas list.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base.Enums;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.ForwardCurves
{

    public class ForwardCurvesTableSvc : NodeSvcTT<ForwardCurvesTableSvc, XLForwardCurvesParams, XLForwardCurvesParamsView, TForwardCurvesReplyView, TVarRecordView>
    {
        #region static
        public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.ForwardCurvesTable);
        #endregion

        #region construcion
        public ForwardCurvesTableSvc() : base(SvcType) { }
        public ForwardCurvesTableSvc(XLForwardCurvesParams rq, Action<ForwardCurvesTableSvc> onChanged = null, Action<ForwardCurvesTableSvc> onInfo = null)
        : base(SvcType, rq, onChanged, onInfo) { }
        #endregion

        #region rp properties
        public TStringArrayView Formulas { get { return RpView.Formulas; } }
        #endregion // rp properties

        #region snapshot as objects
        /// <summary>
        /// False when the request has no aggregation type; otherwise EAggregationUtil decides.
        /// </summary>
        public bool IsIntradayAggregation
        {
            get
            {
                if (RqView.AggregationType.NotNull)
                {
                    var aggr = RqView.AggregationType.Value;
                    return EAggregationUtil.IsIntraday(aggr);
                }
                return false;
            }
        }

        /// <summary>
        /// The row count comes from the timeline keys, not from the columns.
        /// </summary>
        public int RowCount { get { return RpView.RowCount; } }
        /// <summary>
        /// The column count is the number of formulas, which is also how many slots GetRowData
        /// fills.
        /// </summary>
        public int ColumnCount { get { return (int)RpView.Formulas.Count; } }

        /// <summary>
        /// Fills rowData in Formulas order, so rowData needs at least ColumnCount slots.
        /// </summary>
        public bool GetRowData(int rowIndex, object[] rowData) { return RpView.GetRowData(rowIndex, Formulas, rowData); }

        public bool GetRowData(int rowIndex, object[] rowData, bool revert)
        {
            if (!revert)
                return GetRowData(rowIndex, rowData);
            // With revert, rows are read from the end: with RowCount 5, rowIndex 0 reads row 4 and
            // rowIndex 4 reads row 0.
            int serverRowIndex = RowCount - 1 - rowIndex;
            return GetRowData(serverRowIndex, rowData);
        }

        /// <summary>
        /// One row array is reused for every read and copied into a new list each time, so returned
        /// rows do not share storage. The loop stops at the first row that fails to read.
        /// </summary>
        public System.Collections.Generic.IList<System.Collections.Generic.IList<object>> GetSnapshotValues(bool reverseOrder = false)
        {
            var ret = new System.Collections.Generic.List<System.Collections.Generic.IList<object>>();

            var rowData = new object[ColumnCount];
            for (int i = 0; i < RowCount; ++i)
                if (!GetRowData(i, rowData, reverseOrder))
                    break;
                else
                    ret.Add(new System.Collections.Generic.List<object>(rowData));
            return ret;
        }

        public DateTime[] GetUtcTimelineValues(bool reverseOrder)
        {
            // An empty array replaces a null result. The reversal is done in place on the array
            // GetArray returned.
            var ret = RpView.Keys.GetArray();
            if (ret == null)
                ret = new DateTime[0];

            if (reverseOrder)
                Array.Reverse(ret);

            return ret;
        }

        /// <summary>
        /// Only an intraday aggregation shifts the timeline to local time; any other aggregation
        /// returns the UTC values unchanged.
        /// </summary>
        public DateTime[] GetLocalTimelineValues(bool reverseOrder)
        {
            //Populate timeline values with UTC DateTimeKind
            var ret = GetUtcTimelineValues(reverseOrder);

            //If a column is time-dependent then convert timeline 
            //values from UTC DateTimeKind to Local DateTimeKind
            if (IsIntradayAggregation)
            {
                for (int i = 0; i < ret.Length; ++i)
                    ret[i] = ret[i].ToLocalTime();
            }

            return ret;
        }
        #endregion // snapshot as objects
    } // ForwardCurvesTableSvc

    /// <summary>
    /// provider link base
    /// </summary>
    public class ForwardCurvesTableSvcLinkBase : TProviderLinkBase<XLForwardCurvesParamsView, TForwardCurvesReplyBuilder, TVarRecord>
    {
        #region SvcLink factory
        /// <summary>
        /// Handed to the base constructor as this link's name.
        /// </summary>
        public const string SvcLinkName = "ForwardCurvesTableSvcLink";
        #endregion

        #region construction
        protected ForwardCurvesTableSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
        #endregion
    }//ForwardCurvesTableSvcLink	


    /// <summary>
    /// Owns the five flat parts of the reply and shows them as a TForwardCurvesReplyView. Cell
    /// edits set myIsDirty, and applyInnerChanges runs Reindex once and clears the flag.
    /// </summary>
    public class TForwardCurvesReplyBuilder : TFlatObjectProxyT<TForwardCurvesReplyView>
    {
        #region construction
        /// <summary>
        /// With EKeyMerge.None, Reindex leaves the timeline alone, and only SetExternalTimeline
        /// fills it.
        /// </summary>
        public TForwardCurvesReplyBuilder() : this(EKeyMerge.None) { }

        public TForwardCurvesReplyBuilder(EKeyMerge keyMerge) : base(null, false)
        {
            myIsDirty = false;
            myKeyMerge = keyMerge;
            // The order of these appends fixes slots 0 to 4, which TForwardCurvesReplyView reads
            // by index. Reordering them would misalign every view property.
            myResult.Append(myKeys);
            myResult.Append(myColumns);
            myResult.Append(myFormulas);
            myResult.Append(myFormulasPerCurve);
            myResult.Append(myTimelineSymbols);
            this.SetInner(myResult, true);
        }

        /// <summary>
        /// A single static factory shared by all builders; it makes columns keyed by DateTime.
        /// </summary>
        private static TDataColumnFactory<DateTime, DateTime, DateTime> ColumnFactory = new TDataColumnFactory<DateTime, DateTime, DateTime>();

        private EKeyMerge myKeyMerge;
        /// <summary>
        /// Set only by cell or column edits. SetFormulas, SetTimelineSymbols, SetFormulasPerCurve
        /// and SetExternalTimeline leave it unchanged.
        /// </summary>
        private bool myIsDirty;

        private TSortedArray<DateTime> myKeys = new TSortedArray<DateTime>();
        private TDataColumnSet myColumns = new TDataColumnSet(ColumnFactory);
        private TStringArray myFormulas = new TStringArray();
        private TFlatList<TStringArray, TStringArrayView> myFormulasPerCurve = new TFlatList<TStringArray, TStringArrayView>();
        private TStringArray myTimelineSymbols = new TStringArray();
        private VarArrayBuilder myResult = new VarArrayBuilder();
        #endregion // construction

        protected override void applyInnerChanges()
        {
            // Skips Reindex when nothing changed since the last rebuild.
            if (!myIsDirty)
                return;

            Reindex();

            myIsDirty = false;
        }

        #region public methods
        /// <summary>
        /// Returns false when no column has this formula or the column holds no cell at barTime.
        /// Only an actual removal marks the builder dirty.
        /// </summary>
        public bool DeleteCell(string formula, DateTime barTime)
        {
            var column = getColumn(formula);
            if (column == null)
                return false;

            //!!! barTime MUST have DateTime.Kind=Utc
            if (!column.RemoveX(barTime))
                return false;

            myIsDirty = true;

            return true;
        }

        public bool DeleteCells(string formula, IEnumerable<DateTime> barTimes)
        {
            var column = getColumn(formula);
            if (column == null)
                return false;

            // False when none of the given times was removed.
            if (0 == column.RemoveListX(barTimes))
                return false;

            myIsDirty = true;

            return true;
        }

        /// <summary>
        /// False for an unknown or already empty column. Only the column's cells are removed; the
        /// column stays in the set.
        /// </summary>
        public bool DeleteCells(string formula)
        {
            var column = getColumn(formula);
            if (column == null || column.Count == 0)
                return false;

            column.RemoveAll();
            myIsDirty = true;

            return true;
        }

        /// <summary>
        /// Removes every column and marks the builder dirty, even when the set was already empty.
        /// </summary>
        public void DeleteAllCells()
        {
            myColumns.RemoveAll();
            myIsDirty = true;
        }


        //!!! barTime MUST have DateTime.Kind=Utc
        public bool MergeCell(string formula, DateTime barTime, object value)
        {
            // A null or NaN value deletes the cell instead of storing it, so MergeCell(f, t,
            // double.NaN) acts like DeleteCell(f, t).
            if (IsUndefined(value))
                return DeleteCell(formula, barTime);

            // Finds the column by formula, or appends one typed by the value's runtime type.
            var column = getOrAppendColumn(formula, value.GetType());
            if (column == null)
                return false;

            if (!column.ReplaceXT(barTime, value))
                return false;

            myIsDirty = true;

            return true;
        }

        public bool MergeCells(string formula, IEnumerable<DateTime> barTimes, IEnumerable<object> values)
        {
            // The first value that is neither null nor NaN picks the column type. If every value
            // is undefined, all given bar times are deleted instead; for example, values {NaN,
            // null} with two times delete both cells.
            object data = firstDefined(values);
            if (data == null)
                return DeleteCells(formula, barTimes);

            var column = getOrAppendColumn(formula, data.GetType());
            if (column == null)
                return false;

            // The builder is marked dirty whenever a column was found or appended, whatever this
            // call returns.
            column.ReplaceListXT(barTimes, values);

            myIsDirty = true;

            return true;
        }

        /// <summary>
        /// Allowed only with EKeyMerge.None, because Reindex overwrites the timeline under every
        /// other rule; returns false otherwise.
        /// </summary>
        public bool SetExternalTimeline(IEnumerable<DateTime> keys)
        {
            if (myKeyMerge != EKeyMerge.None)
                return false;
            return myKeys.SetX(keys, -1);
        }

        /// <summary>
        /// Replaces the whole list. This order is the column order clients get from GetRowData.
        /// </summary>
        public void SetFormulas(IEnumerable<string> formulas)
        {
            myFormulas.Clear();
            myFormulas.AppendRange(formulas);
        }

        public void SetTimelineSymbols(IEnumerable<string> symbols)
        {
            myTimelineSymbols.Clear();
            myTimelineSymbols.AppendRange(symbols);
        }

        public void SetFormulasPerCurve(IEnumerable<Tuple<string, List<string>>> formulas)
        {
            // Clears the old curves first. Each tuple becomes one string array in order, and Item1
            // is not stored.
            myFormulasPerCurve.RemoveAll();
            foreach (var formula in formulas)
            {
                var curve = new TStringArray();
                curve.AppendRange(formula.Item2);
                myFormulasPerCurve.Append(curve);
            }
        }
        #endregion // public methods


        /// <summary>
        /// Base takes column 0's times; All keeps the times common to every column; Any takes the
        /// union of all columns. Base and All read column 0; with no columns the timeline is empty.
        /// </summary>
        public void Reindex()
        {
            switch (myKeyMerge)
            {
                case EKeyMerge.None:
                    break;
                case EKeyMerge.Base:
                    {
                        if (myColumns.Count == 0)
                        {
                            myKeys.RemoveAll();
                            break;
                        }
                        // Other columns may hold times outside this timeline; their cells are
                        // never read as rows, because rows come only from the timeline.
                        var baseTimeline = getColumnAt(0).Keys.GetArray();
                        myKeys.SetX(baseTimeline, -1);
                        break;
                    }
                case EKeyMerge.All:
                    {
                        if (myColumns.Count == 0)
                        {
                            myKeys.RemoveAll();
                            break;
                        }
                        // Example: column 0 with {t1,t2,t3} and column 1 with {t2,t3,t4} give
                        // {t2,t3}.
                        myKeys.Set(getColumnAt(0).Keys);
                        for (uint i = 1; i < myColumns.Count; i++)
                            myKeys.Intersection(getColumnAt(i).Keys);
                        break;
                    }
                case EKeyMerge.Any:
                    {
                        // The timeline starts empty, so {t1,t2} and {t2,t3} give {t1,t2,t3}; with
                        // no columns it stays empty.
                        myKeys.RemoveAll();
                        for (uint i = 0; i < myColumns.Count; i++)
                            myKeys.Union(getColumnAt(i).Keys);
                        break;
                    }
            }
        }

        /// <summary>
        /// Columns are cast with as, so one of another type comes back null. Callers of getColumn
        /// and getOrAppendColumn treat that null as failure.
        /// </summary>
        private IDataColumnT<DateTime, DateTime, DateTime> getColumnAt(uint index) { return myColumns.GetAt(index) as IDataColumnT<DateTime, DateTime, DateTime>; }
        private IDataColumnT<DateTime, DateTime, DateTime> getColumn(string formula) { return myColumns.Get(formula) as IDataColumnT<DateTime, DateTime, DateTime>; }
        private IDataColumnT<DateTime, DateTime, DateTime> appendColumn(string formula, Type itemType) { return myColumns.Append(formula, itemType) as IDataColumnT<DateTime, DateTime, DateTime>; }
        private IDataColumnT<DateTime, DateTime, DateTime> getOrAppendColumn(string formula, Type itemType) { return myColumns.GetOrAppend(formula, itemType) as IDataColumnT<DateTime, DateTime, DateTime>; }

        /// <summary>
        /// Only null and a boxed double NaN count as undefined; a float NaN or any other value is
        /// kept.
        /// </summary>
        private static bool IsUndefined(object value)
        {
            if (value == null)
                return true;

            if (value is double)
                return Double.IsNaN((double)value);

            return false;
        }

        private static object firstDefined(IEnumerable<object> values)
        {
            foreach (var value in values)
                if (!IsUndefined(value))
                    return value;

            return null;
        }
    } //TForwardCurvesReplyBuilder

    /// <summary>
    /// Reads the five slots the builder appends, in the same order. Each property builds a new view
    /// from its slot on every access.
    /// </summary>
    public struct TForwardCurvesReplyView
    {
        #region construction
        private TVarArrayView myResult;

        public TForwardCurvesReplyView(FlatPtr ptr)
        {
            myResult = new TVarArrayView(ptr);
        }
        public TForwardCurvesReplyView(FlatHandle h)
        {
            myResult = new TVarArrayView(h);
        }
        public FlatPtr FlatPtr { get { return myResult.FlatPtr; } }
        public FlatHandle FlatHandle { get { return myResult.FlatHandle; } }
        public bool IsNull { get { return myResult.IsNull; } }
        public TSortedArrayView<DateTime, DateTime, DateTime> Keys { get { return new TSortedArrayView<DateTime, DateTime, DateTime>(myResult.GetHandleAt(0)); } }
        public DataColumnSetViewT<DateTime, DateTime, DateTime> Columns { get { return new DataColumnSetViewT<DateTime, DateTime, DateTime>(myResult.GetHandleAt(1)); } }
        public TStringArrayView Formulas { get { return new TStringArrayView(myResult.GetHandleAt(2)); } }
        public TFlatListView<TStringArray, TStringArrayView> FormulasPerCurve { get { return new TFlatListView<TStringArray, TStringArrayView>(myResult.GetHandleAt(3)); } }
        public TStringArrayView TimelineSymbols { get { return new TStringArrayView(myResult.GetHandleAt(4)); } }
        #endregion // construction

        #region snapshot as objects
        public int RowCount { get { return (int)Keys.Count; } }
        public int ColumnCount { get { return (int)Columns.Count; } }

        /// <summary>
        /// Returns null for a row outside the range instead of an empty array.
        /// </summary>
        public object[] GetRowData(int rowIndex, TStringArrayView formulas)
        {
            object[] ret = new object[formulas.Count];
            if (!GetRowData(rowIndex, formulas, ret))
                return null;
            return ret;
        }

        public bool GetRowData(int rowIndex, TStringArrayView formulas, object[] rowData)
        {
            // Rows outside 0..RowCount-1 are rejected before the timeline is read.
            if (rowIndex < 0 || rowIndex >= RowCount)
                return false;

            var barTime = Keys.GetAt((uint)rowIndex);

            for (uint iColumn = 0; iColumn < formulas.Count; ++iColumn)
            {
                var name = formulas.GetStringViewAt(iColumn);
                // Each formula is looked up by name, so the output order follows the formulas
                // argument, not the order of the column set.
                var column = Columns.Get(name);
                // The value is read at this row's bar time in that column's map.
                var varView = column.Map.GetValueVarView(barTime);
                object value = varView.ToValueObject(false, false);
                rowData[iColumn] = value;
            }

            return true;
        }
        #endregion // snapshot as objects
    } // TForwardCurvesReplyView
}//DORLABEX.Base.ForwardCurves
