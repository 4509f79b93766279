using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 93; layout is identical to the auto-complete record.
	/// </summary>
	public class XLSymbolAutoSuggestParams : TFlatRecordT<XLSymbolAutoSuggestParamsView>
	{
		// Keyword
		public TString Keyword;
		public TString SearchType;
		public TScalar<int> MaxNumberOfSuggestions;

		public XLSymbolAutoSuggestParams() :
			base(93)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLSymbolAutoSuggestParamsView ConstructView(FlatHandle flatHandle) {  return new XLSymbolAutoSuggestParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLSymbolAutoSuggestParamsView GetView() { return new XLSymbolAutoSuggestParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLSymbolAutoSuggestParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLSymbolAutoSuggestParams ourRecord = new XLSymbolAutoSuggestParams();

		public XLSymbolAutoSuggestParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TStringView SearchType { get { return ourRecord.SearchType.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
	}
}
