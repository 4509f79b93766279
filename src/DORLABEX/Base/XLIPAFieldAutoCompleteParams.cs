/*
 * Defines the flat record for an IPA field auto-complete request, a keyword plus a limit on
 * suggestions, and its handle-based view. The constructor writes a default limit after AutoInit.
 * The view reads both fields through a shared prototype built once per process.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    public class XLIPAFieldAutoCompleteParams : TFlatRecordT<XLIPAFieldAutoCompleteParamsView>
    {
        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;

        public XLIPAFieldAutoCompleteParams()
            : base((ushort)EUserType.XLIPAFieldAutoCompleteParams)
        {
            AutoInit();

            // The limit is written after AutoInit, so callers that never set it get 10, and any
            // later Set replaces it.
            this.MaxNumberOfSuggestions.Set(10);
        }

        public override XLIPAFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle) => new XLIPAFieldAutoCompleteParamsView(flatHandle);
        public override XLIPAFieldAutoCompleteParamsView GetView() => new XLIPAFieldAutoCompleteParamsView(GetHandle(false));
    }

    public struct XLIPAFieldAutoCompleteParamsView
    {
        private FlatHandle myHandle;
        private static XLIPAFieldAutoCompleteParams ourRecord;

        public XLIPAFieldAutoCompleteParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);
        public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);

        static XLIPAFieldAutoCompleteParamsView()
        {
            ourRecord = new XLIPAFieldAutoCompleteParams();
        }
    }
}
