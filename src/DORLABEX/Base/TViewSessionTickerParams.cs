/*
 * Defines a quote-cell parameter record and a struct view over it. The record holds a symbol, a
 * field name, a snapshot flag and a list of analytics strings. Callers fill it directly or through
 * Construct, and GetView wraps the record's own handle in the view. Each view property passes the
 * stored FlatHandle to the matching field of one shared template record, which reads the item at
 * that handle.
 */
using System.Collections.Generic;

using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLQuoteCellParamsView
    {
        FlatHandle myHandle;
        /// <summary>
        /// One template record is shared by every instance of this view. Each property passes
        /// myHandle to the matching template field instead of the view keeping fields of its own.
        /// </summary>
        static readonly XLQuoteCellParams ourRecord = new XLQuoteCellParams();

        public XLQuoteCellParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);

        public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);

        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        public TStringArrayView AnalyticsParams => ourRecord.AnalyticsParams.GetRecordItemView(myHandle);
    }

    public class XLQuoteCellParams : TFlatRecordT<XLQuoteCellParamsView>
    {
        public TString Symbol;
        public TString Field;
        public TScalar<bool> IsSnapshot;
        public TStringArray AnalyticsParams;

        public static XLQuoteCellParams Construct(string symbol, string field, bool isSnapshot)
        {
            // The nested initializers set Value on the field objects the constructor already
            // created; they do not replace those objects.
            return new XLQuoteCellParams()
            {
                Symbol = { Value = symbol },
                Field = { Value = field },
                IsSnapshot = { Value = isSnapshot }
            };
        }

        public static XLQuoteCellParams Construct(string symbol, string field, bool isSnapshot, IEnumerable<string> analyticsParams)
        {
            XLQuoteCellParams lloResult = Construct(symbol, field, isSnapshot);
            // The strings are appended after the three scalars are set, in the order the sequence
            // yields them.
            lloResult.AnalyticsParams.AppendRange(analyticsParams);
            return lloResult;
        }

        public XLQuoteCellParams() : base(66)
        {
            AutoInit();
        }

        public override XLQuoteCellParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLQuoteCellParamsView(flatHandle);
        }

        public override XLQuoteCellParamsView GetView()
        {
            return new XLQuoteCellParamsView(base.GetHandle(false));
        }
    }
}
