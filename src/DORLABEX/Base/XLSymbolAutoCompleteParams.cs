using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 94; auto-suggest uses the same fields but a different code, 93, so the code
	/// alone tells the two requests apart.
	/// </summary>
	public class XLSymbolAutoCompleteParams : TFlatRecordT<XLSymbolAutoCompleteParamsView>
	{
		// Keyword
		public TString Keyword;
		public TString SearchType;
		public TScalar<int> MaxNumberOfSuggestions;

		public XLSymbolAutoCompleteParams() :
			base(94)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLSymbolAutoCompleteParamsView ConstructView(FlatHandle flatHandle) {  return new XLSymbolAutoCompleteParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLSymbolAutoCompleteParamsView GetView() { return new XLSymbolAutoCompleteParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLSymbolAutoCompleteParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLSymbolAutoCompleteParams ourRecord = new XLSymbolAutoCompleteParams();

		public XLSymbolAutoCompleteParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TStringView SearchType { get { return ourRecord.SearchType.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
	}
}
