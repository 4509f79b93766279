/*
 * Declares the quote cell service and a reply view that presents one symbol and one requested
 * field as a two-column record. Column 0 holds the symbol taken from the request, and column 1
 * holds the first value of the reply record. Lookups by name or index resolve through
 * getNameIndex, getNameAt and getValueAt, which the IRecordReader members forward to.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public struct TQuoteCellView : IRecordReader
    {
        #region Static

        /// <summary>
        /// Column name reported for column 0; name lookups compare against it ignoring case.
        /// </summary>
        private const string RowHeaderName = "Symbol";

        #endregion Static
        #region Construction

        public TQuoteCellView(FlatHandle rqHandle, FlatHandle rpHandle)
        {
            RQ = new XLQuoteCellParamsView(rqHandle);
            RP = new TVarRecordView(rpHandle);
        }

        public readonly XLQuoteCellParamsView RQ;
        public readonly TVarRecordView RP;
        
        #endregion construction
        #region Properties

        public string Symbol
        {
            get { return RQ.Symbol.Value; }
        }

        public string Field
        {
            get { return RQ.Field.Value; }
        }

        public bool IsSnapshot
        {
            get { return RQ.IsSnapshot.Value; }
        }

        public TVarView Value
        {
            // A null reply yields TVarView.Null rather than reading position 0 of an empty record.
            get { return RP.IsNull ? TVarView.Null : RP.GetValueAt(0); }
        }

        #endregion properties
        #region TRowView

        /// <summary>
        /// Wraps the request's symbol memory directly as a value, returning Null when the request
        /// has no symbol.
        /// </summary>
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

        private bool isValueName(string name) { return RQ.Field.IsEqual(name, true); }

        private bool isValueIndex(int i) { return i == 1; }

        /// <summary>
        /// The field name is tested first, so if the requested field is itself called "Symbol" the
        /// name maps to 1, not 0. Any other unknown name gives -1.
        /// </summary>
        private int getNameIndex(string name)
        {
            if (isValueName(name)) return 1;
            if (isRowHeaderName(name)) return 0;
            return -1;
        }

        private string getNameAt(int i)
        {
            if (isValueIndex(i)) return Field;
            if (isRowHeaderIndex(i)) return RowHeaderName;
            return null;
        }

        /// <summary>
        /// Index 1 gives the quote value and 0 gives the symbol. Any other index, including the -1
        /// from a failed name lookup, gives TVarView.Null.
        /// </summary>
        private TVarView getValueAt(int i)
        {
            if (isValueIndex(i)) return Value;
            if (isRowHeaderIndex(i)) return RowHeaderValue;
            return TVarView.Null;
        }

        #endregion TRowView
        #region IRecordReader Members

        /// <summary>
        /// Always two columns: the symbol header column plus the single requested field.
        /// </summary>
        int IRecordReader.Count
        {
            get { return 2; }
        }

        int IRecordReader.HeaderCount
        {
            get { return 1; }
        }

        TVarView IRecordReader.GetValueAt(int i) { return getValueAt(i); }

        /// <summary>
        /// An unknown name becomes -1 in getNameIndex, so this returns TVarView.Null instead of
        /// failing.
        /// </summary>
        TVarView IRecordReader.GetValue(string name) { return getValueAt(getNameIndex(name)); }

        string IRecordReader.GetNameAt(int i) { return getNameAt(i); }

        int IRecordReader.GetNameIndex(string name) { return getNameIndex(name); }

        /// <summary>
        /// The type comes from the current value, so it follows whatever the reply holds at that
        /// moment.
        /// </summary>
        FlatType IRecordReader.GetTypeAt(int i) { return getValueAt(i).FlatType; }

        #endregion
    }
    public class QuoteCellService : NodeSvcT<XLQuoteCellParams, XLQuoteCellParamsView, TQuoteCellView>
    {
        public QuoteCellService()
            : base((TSvcType)ESvcType.Quote_QuoteCell) { }

        public QuoteCellService(XLQuoteCellParams rqData, Action<INodeSvcT<XLQuoteCellParamsView, TQuoteCellView>> onChanged)
            : base((TSvcType)ESvcType.Quote_QuoteCell, rqData, onChanged) { }
    }
}
