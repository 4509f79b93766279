/*
 * Declares the parameters for a waterfall field auto-complete lookup, a keyword and a suggestion
 * limit, and a view that reads both at a handle through a shared static record.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLWaterfallFieldAutoCompleteParams : TFlatRecordT<XLWaterfallFieldAutoCompleteParamsView>
    {
        public override XLWaterfallFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle)
        {
            return new XLWaterfallFieldAutoCompleteParamsView(flatHandle);
        }

        public override XLWaterfallFieldAutoCompleteParamsView GetView()
        {
            return new XLWaterfallFieldAutoCompleteParamsView(GetHandle());
        }

        public XLWaterfallFieldAutoCompleteParams() : base(80)
        {
            AutoInit();
            // Runs after AutoInit, so the limit of 10 goes into the initialized field. The shared
            // static instance that the view reads through gets this default as well.
            MaxNumberOfSuggestions.Set(10);
        }

        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;
    }
    public struct XLWaterfallFieldAutoCompleteParamsView
    {
        private readonly FlatHandle myHandle;

        public XLWaterfallFieldAutoCompleteParamsView(
            FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);

        public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
        private static readonly XLWaterfallFieldAutoCompleteParams ourRecord = new XLWaterfallFieldAutoCompleteParams();

    }
}
