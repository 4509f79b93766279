/*
 * Defines the parameter record for auto-suggesting quote field names, which holds a keyword and a
 * number of suggestions. A view struct reads both values through a FlatHandle via a shared
 * template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLQuoteFieldAutoSuggestParamsView
    {
        FlatHandle myHandle;
        static readonly XLQuoteFieldAutoSuggestParams ourRecord = new XLQuoteFieldAutoSuggestParams();

        public XLQuoteFieldAutoSuggestParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);

        public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
    }

    public class XLQuoteFieldAutoSuggestParams : TFlatRecordT<XLQuoteFieldAutoSuggestParamsView>
    {
        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;

        public XLQuoteFieldAutoSuggestParams() : base(67)
        {
            AutoInit();

            // New records start with MaxNumberOfSuggestions at 10. The value is stored as is, and
            // nothing here checks later values for zero or negative numbers.
            MaxNumberOfSuggestions.Set(10);
        }

        public override
        XLQuoteFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLQuoteFieldAutoSuggestParamsView(flatHandle);
        }

        public override
        XLQuoteFieldAutoSuggestParamsView GetView()
        {
            return new XLQuoteFieldAutoSuggestParamsView(base.GetHandle(false));
        }
    }
}
