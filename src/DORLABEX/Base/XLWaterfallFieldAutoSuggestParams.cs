/*
 * Declares the auto-suggest counterpart of the auto-complete parameters: the same keyword and
 * suggestion-limit fields, a different base number, and a view that reads both at a handle through
 * a shared static record.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLWaterfallFieldAutoSuggestParams : TFlatRecordT<XLWaterfallFieldAutoSuggestParamsView>
    {
        public override XLWaterfallFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLWaterfallFieldAutoSuggestParamsView(flatHandle);
        }

        public override XLWaterfallFieldAutoSuggestParamsView GetView()
        {
            return new XLWaterfallFieldAutoSuggestParamsView(GetHandle());
        }

        public XLWaterfallFieldAutoSuggestParams() : base(79)
        {
            AutoInit();
            // The default limit is 10 suggestions, written after AutoInit just as in the
            // auto-complete record, and the view's static instance carries it too.
            MaxNumberOfSuggestions.Set(10);
        }

        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;
    }
    public struct XLWaterfallFieldAutoSuggestParamsView
    {
        private readonly FlatHandle myHandle;

        public XLWaterfallFieldAutoSuggestParamsView(
            FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);

        public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
        private static readonly XLWaterfallFieldAutoSuggestParams ourRecord = new XLWaterfallFieldAutoSuggestParams();

    }
}
