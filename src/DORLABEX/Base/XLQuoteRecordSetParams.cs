/*
 * Describes a quote record set request: a symbol list, a field list and a snapshot flag, built as
 * a flat record. A paired view struct reads each item back from flat data by handle, through a
 * template record that is shared across all views.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLQuoteRecordSetParams :
        TFlatRecordT<XLQuoteRecordSetParamsView>
    {
        public TStringArray SymbolList;
        public TStringArray FieldList;
        public TScalar<bool> IsSnapshot;

        public XLQuoteRecordSetParams()
            : base((ushort)EUserType.XLQuoteRecordSet)
        {
            // Unlike the field tree records, no snapshot default is set here, so IsSnapshot keeps
            // whatever AutoInit gives it.
            AutoInit();
        }

        public override XLQuoteRecordSetParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLQuoteRecordSetParamsView(flatHandle);
        }

        public override XLQuoteRecordSetParamsView GetView()
        {
            return new XLQuoteRecordSetParamsView(GetHandle(false));
        }
    }

    public struct XLQuoteRecordSetParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record built once per view type, used to resolve each list and the flag at
        /// this view's handle.
        /// </summary>
        private static XLQuoteRecordSetParams ourRecord;

        public XLQuoteRecordSetParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);
        public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);
        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        static XLQuoteRecordSetParamsView()
        {
            ourRecord = new XLQuoteRecordSetParams();
        }
    }

}
