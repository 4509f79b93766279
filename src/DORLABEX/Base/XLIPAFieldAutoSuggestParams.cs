/*
 * Defines the flat record for an IPA field auto-suggest request, holding a keyword and a
 * suggestion limit, and its view over a handle. The layout and the default match the auto-complete
 * record, but this one passes its own type code to the base. The view resolves each field against
 * its handle through one shared prototype.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;


    public class XLIPAFieldAutoSuggestParams : TFlatRecordT<XLIPAFieldAutoSuggestParamsView>
    {
        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;

        public XLIPAFieldAutoSuggestParams()
            : base((ushort)EUserType.XLIPAFieldAutoSuggestParams)
        {
            AutoInit();

            // Defaults to 10 once AutoInit has run; a request that never sets the limit sends this
            // value.
            this.MaxNumberOfSuggestions.Set(10);
        }

        public override XLIPAFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle) => new XLIPAFieldAutoSuggestParamsView(flatHandle);
        public override XLIPAFieldAutoSuggestParamsView GetView() => new XLIPAFieldAutoSuggestParamsView(GetHandle(false));
    }


    public struct XLIPAFieldAutoSuggestParamsView
    {
        private FlatHandle myHandle;
        private static XLIPAFieldAutoSuggestParams ourRecord;

        public XLIPAFieldAutoSuggestParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);
        public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);

        static XLIPAFieldAutoSuggestParamsView()
        {
            ourRecord = new XLIPAFieldAutoSuggestParams();
        }
    }
}
