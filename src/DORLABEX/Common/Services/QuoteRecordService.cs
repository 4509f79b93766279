/*
 * Declares the quote record service and a reply view that presents one symbol and many requested
 * fields as a single record. Column 0 is the symbol from the request. Column i is named by
 * FieldList entry i-1 and valued by reply position i-1. The public IRecordReader members forward
 * to private helpers that apply this one-column offset.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public struct TQuoteRecordView : IRecordReader
    {
        #region Static

        /// <summary>
        /// Name of column 0; matched ignoring case.
        /// </summary>
        private const string RowHeaderName = "Symbol";

        #endregion Static
        #region Construction

        public TQuoteRecordView(FlatHandle rqHandle, FlatHandle rpHandle)
        {
            RQ = new XLQuoteRecordParamsView(rqHandle);
            RP = new TVarRecordView(rpHandle);
        }

        public readonly XLQuoteRecordParamsView RQ;
        public readonly TVarRecordView RP;

        #endregion construction
        #region Properties

        public TStringView Symbol
        {
            get { return RQ.Symbol; }
        }

        public TStringArrayView FieldList
        {
            get { return RQ.FieldList; }
        }

        public TScalarView<Boolean> IsSnapshot
        {
            get { return RQ.IsSnapshot; }
        }

        #endregion Properties
        #region TRowView

        private TVarView RowHeaderValue
        {
            get
            {
                if (RQ.Symbol.IsNull)
                    return TVarView.Null;

                return TVarView.FromPtr(RQ.Symbol.FlatPtr);
            }
        }

        private bool isRowHeaderName(string name) { return string.Equals(RowHeaderName, name, StringComparison.InvariantCultureIgnoreCase); }

        private bool isRowHeaderIndex(int i) { return i == 0; }

        /// <summary>
        /// "Symbol" maps to 0, and other names map to their FieldList position plus one. With
        /// FieldList ["Bid","Ask"], "Ask" gives 2 and "Last" gives -1.
        /// </summary>
        private int getNameIndex(string name)
        {
            if(isRowHeaderName(name)) return 0;
            
            int i = FieldList.IndexOf(name, true, 0u);
            
            if (i < 0) return -1;
            
            return i + 1;
        }

        /// <summary>
        /// Index 2 with FieldList ["Bid","Ask"] shifts to 1 and returns "Ask".
        /// </summary>
        private string getNameAt(int i)
        {
            if (isRowHeaderIndex(i)) return RowHeaderName;

            i -= 1;
            
            return FieldList.GetStringAt((uint)i);
        }

        /// <summary>
        /// Reads reply position i-1, so names from FieldList match values only while the reply
        /// keeps the order of FieldList.
        /// </summary>
        private TVarView getValueAt(int i)
        {
            if (isRowHeaderIndex(i)) return RowHeaderValue;

            i -= 1;

            return RP.GetValueAt((uint)i);
        }

        /// <summary>
        /// Non-header names go straight to the reply record's own name lookup, not through
        /// FieldList.
        /// </summary>
        private TVarView getValue(string name)
        {
            if (isRowHeaderName(name)) return RowHeaderValue;

            return RP.GetValue(name);
        }

        public int HeaderCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Requested field count plus the symbol column; two fields give 3.
        /// </summary>
        public int Count
        {
            get { return (Int32)FieldList.Count + 1; }
        }

        public TVarView GetValue(string name)
        {
            return getValue(name);
        }

        public TVarView GetValueAt(int index)
        {
            return getValueAt(index);
        }

        public string GetNameAt(int index)
        {
            return getNameAt(index);
        }

        public int GetNameIndex(string name)
        {
            return getNameIndex(name);
        }

        /// <summary>
        /// The type is read from the current value at that column.
        /// </summary>
        public FlatType GetTypeAt(int index)
        {
            return GetValueAt(index).FlatType;
        }

        #endregion
    }
    public class QuoteRecordService : NodeSvcT<XLQuoteRecordParams, XLQuoteRecordParamsView, TQuoteRecordView>
    {
        public QuoteRecordService()
            : base((TSvcType)ESvcType.Quote_QuoteRecord) { }

        public QuoteRecordService(XLQuoteRecordParams rqData, Action<INodeSvcT<XLQuoteRecordParamsView, TQuoteRecordView>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteRecord, rqData, onChanged) { }
    }
}
