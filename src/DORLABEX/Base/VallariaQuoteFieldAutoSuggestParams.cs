/*
 * Holds a keyword and a suggestion limit as a flat record, with a view struct that reads both
 * values from a given handle. GetView wraps the record's own handle, while ConstructView wraps one
 * supplied by the caller.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaQuoteFieldAutoSuggestParams : TFlatRecordT<XLVallariaQuoteFieldAutoSuggestParamsView>
	{
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;

		public XLVallariaQuoteFieldAutoSuggestParams()
			: base(102)
		{
			AutoInit();
			// The limit starts at 10 until a caller sets another value.
			MaxNumberOfSuggestions.Set(10);
		}

		public override XLVallariaQuoteFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaQuoteFieldAutoSuggestParamsView(flatHandle);
		}

		public override XLVallariaQuoteFieldAutoSuggestParamsView GetView()
		{
			return new XLVallariaQuoteFieldAutoSuggestParamsView(GetHandle());
		}
	}

	public struct XLVallariaQuoteFieldAutoSuggestParamsView
	{
		FlatHandle myHandle;

		static XLVallariaQuoteFieldAutoSuggestParams ourRecord = new XLVallariaQuoteFieldAutoSuggestParams();

		public XLVallariaQuoteFieldAutoSuggestParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringView Keyword => ourRecord.Keyword.GetRecordItemView(myHandle);
		public TScalarView<int> MaxNumberOfSuggestions => ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle);
	}
}
