/*
 * Describes a keyword autocomplete request for fixed-income fields: the typed keyword and a cap on
 * how many suggestions to return. The cap starts at 10. A view struct reads both items back from
 * flat data by handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLFixedIncomeFieldAutoCompleteParams
        : TFlatRecordT<XLFixedIncomeFieldAutoCompleteParamsView>
    {
        public TString Keyword;
        public TScalar<int> MaxNumberOfSuggestions;

        public XLFixedIncomeFieldAutoCompleteParams()
            : base((ushort)EUserType.XLFixedIncomeFieldAutoCompleteParams)
        {
            AutoInit();

            // The default cap is 10 suggestions; Keyword has no default and must be set by the
            // caller.
            MaxNumberOfSuggestions.Set(10);
        }

        public override XLFixedIncomeFieldAutoCompleteParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFixedIncomeFieldAutoCompleteParamsView(flatHandle);
        }

        public override XLFixedIncomeFieldAutoCompleteParamsView GetView()
        {
            return new XLFixedIncomeFieldAutoCompleteParamsView(GetHandle(false));
        }
    }

    public struct XLFixedIncomeFieldAutoCompleteParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record shared by all views of this type, used to look up items at each view's
        /// handle.
        /// </summary>
        private static XLFixedIncomeFieldAutoCompleteParams ourRecord;

        public XLFixedIncomeFieldAutoCompleteParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);

        public TScalarView<int> MaxNumberOfSuggestions =>
                ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);

        static XLFixedIncomeFieldAutoCompleteParamsView()
        {
            ourRecord = new XLFixedIncomeFieldAutoCompleteParams();
        }
    }
}
