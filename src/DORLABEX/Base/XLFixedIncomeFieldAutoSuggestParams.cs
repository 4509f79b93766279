/*
 * Describes a keyword auto-suggest request for fixed-income fields, holding the keyword and a
 * maximum suggestion count. The count defaults to 10. A paired view struct reads both back by
 * handle through a template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLFixedIncomeFieldAutoSuggestParams
        : TFlatRecordT<XLFixedIncomeFieldAutoSuggestParamsView>
    {
        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;

        public XLFixedIncomeFieldAutoSuggestParams()
            : base((ushort)EUserType.XLFixedIncomeFieldAutoSuggestParams)
        {
            AutoInit();

            // Unless the caller lowers or raises it, at most 10 suggestions are asked for.
            MaxNumberOfSuggestions.Set(10);
        }

        public override XLFixedIncomeFieldAutoSuggestParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFixedIncomeFieldAutoSuggestParamsView(flatHandle);
        }

        public override XLFixedIncomeFieldAutoSuggestParamsView GetView()
        {
            return new XLFixedIncomeFieldAutoSuggestParamsView(GetHandle(false));
        }
    }

    public struct XLFixedIncomeFieldAutoSuggestParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A static template record that every view uses to resolve Keyword and the count at its
        /// own handle.
        /// </summary>
        private static XLFixedIncomeFieldAutoSuggestParams ourRecord;

        public XLFixedIncomeFieldAutoSuggestParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);

        public TScalarView<int> MaxNumberOfSuggestions =>
                ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);

        static XLFixedIncomeFieldAutoSuggestParamsView()
        {
            ourRecord = new XLFixedIncomeFieldAutoSuggestParams();
        }
    }

}
