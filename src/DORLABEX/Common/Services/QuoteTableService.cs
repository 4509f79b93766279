/*
 * Declares the quote table service and a reply view that presents symbols as rows and requested
 * fields as columns. Column 0 of each row is that row's symbol from the request's SymbolList. The
 * remaining columns come from the reply record at the same row index, shifted down by one. Row
 * count follows SymbolList, and column count follows FieldList plus one. The ITableReader members
 * forward to private helpers.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;
using System.Linq;


namespace DORLABEX.Common.Services
{
    public struct TQuoteTableView : ITableReader
    {
        #region Static

        /// <summary>
        /// Name of column 0; matched ignoring case.
        /// </summary>
        private const string RowHeaderName = "Symbol";

        #endregion Static
        #region Construction

        public TQuoteTableView(FlatHandle rqHandle, FlatHandle rpHandle)
        {
            RQ = new XLQuoteTableParamsView(rqHandle);
            RP = new TFlatListView<TVarRecord, TVarRecordView>(rpHandle);
        }

        public readonly XLQuoteTableParamsView RQ;
        public readonly TFlatListView<TVarRecord, TVarRecordView> RP;

        #endregion construction
        #region Properties

        public TStringArrayView SymbolList
        {
            get { return RQ.SymbolList; }
        }

        public TStringArrayView FieldList
        {
            get { return RQ.FieldList; }
        }

        /// <summary>
        /// The snapshot flag lives on the request's Base part, unlike the other request fields.
        /// </summary>
        public TScalarView<Boolean> IsSnapshot
        {
            get { return RQ.Base.IsSnapshot; }
        }

        #endregion Properties
        #region TTableView

        /// <summary>
        /// Rows outside the symbol list give TVarView.Null instead of reading past its end.
        /// </summary>
        private TVarView getRowHeaderValueAt(Int32 rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= getRowCount())
                return TVarView.Null;
            
            return RQ.SymbolList.GetVarViewAt((UInt32)rowIndex);
        }

        private Int32 getHeaderColumnCount()
        {
            return 1;
        }
        
        private Int32 getColumnCount()
        {
            // Two requested fields give 3 columns, counting the symbol column.
            return (Int32)FieldList.Count + 1;
        }

        private Int32 getRowCount()
        {
            return (Int32)SymbolList.Count;
        }

        private bool isRowHeaderName(string colName) { return string.Equals(RowHeaderName, colName, StringComparison.InvariantCultureIgnoreCase); }

        private bool isRowHeaderIndex(Int32 colIndex) { return colIndex == 0; }

        /// <summary>
        /// "Symbol" gives 0, and other names give their FieldList position plus one, or -1 when
        /// absent.
        /// </summary>
        private Int32 getColNameIndex(String colName)
        {
            if(this.isRowHeaderName(colName))
                return 0;

            Int32 i = this.FieldList.IndexOf(colName, true, 0u);
            
            if (i < 0)
                return -1;
            else
                return i + 1;
        }

        /// <summary>
        /// Column 1 shifts to FieldList index 0.
        /// </summary>
        private String getColNameAt(Int32 colIndex)
        {
            if (this.isRowHeaderIndex(colIndex))
                return RowHeaderName;

            colIndex -= 1;

            return this.FieldList.GetStringAt((UInt32)colIndex);
        }

        /// <summary>
        /// Rows outside the reply list give a view over FlatHandle.Null, so callers get a view
        /// rather than an exception. The row bound here is the reply count, not the symbol count.
        /// </summary>
        private TVarRecordView getVarRecordViewAt(Int32 rpRowIndex)
        {
            if (rpRowIndex < 0 || rpRowIndex >= this.RP.Count) return new TVarRecordView(FlatHandle.Null);

            return this.RP.GetViewAt((UInt32)rpRowIndex);
        }

        /// <summary>
        /// Column 2 of row 3 reads position 1 of reply record 3.
        /// </summary>
        private TVarView getValueAt(int rowIndex, int colIndex)
        {
            if (isRowHeaderIndex(colIndex))
                return getRowHeaderValueAt(rowIndex);
            
            return getVarRecordViewAt(rowIndex).GetValueAt((uint)(colIndex - 1));
        }

        /// <summary>
        /// Non-header names use the row record's own name lookup, not FieldList.
        /// </summary>
        private TVarView getValue(int rowIndex, string colName)
        {
            if (isRowHeaderName(colName))
                return getRowHeaderValueAt(rowIndex);

            return getVarRecordViewAt(rowIndex).GetValue(colName);
        }

        /// <summary>
        /// Column 0 is always String. Other column types are taken from row 0's values, so they
        /// depend on the first reply row.
        /// </summary>
        private FlatType getTypeAt(int colIndex)
        {
            if (isRowHeaderIndex(colIndex))
                return FlatType.String;
            
            return getValueAt(0,colIndex).FlatType;
        }

        int ITableReader.ColumnCount { get { return getColumnCount();    } }

        int ITableReader.HeaderColumnCount { get { return getHeaderColumnCount();    } }

        int ITableReader.RowCount { get { return getRowCount();    } }

        Int32 ITableReader.IndexOfColumnName(String colName) { return getColNameIndex(colName); }

        String ITableReader.GetColumnNameAt(Int32 colIndex) { return getColNameAt(colIndex); }

        FlatType ITableReader.GetColumnTypeAt(Int32 colIndex) { return getTypeAt(colIndex); }

        TVarView ITableReader.GetCellAt(Int32 rowIndex, Int32 colIndex) { return getValueAt(rowIndex, colIndex); }

        TVarView ITableReader.GetCell(Int32 rowIndex, String colName) { return getValue(rowIndex, colName); }

        #endregion
    }
    public class QuoteTableService : NodeSvcT<XLQuoteTableParams, XLQuoteTableParamsView, TQuoteTableView>
    {
        public QuoteTableService()
            : base((TSvcType)ESvcType.Quote_QuoteTable) { }

        public QuoteTableService(XLQuoteTableParams rqData, Action<INodeSvcT<XLQuoteTableParamsView, TQuoteTableView>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteTable, rqData, onChanged) { }
    }
}
