using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 76; same layout as the code 77 request.
	/// </summary>
	public class XLTimeAndSalesFieldAutoSuggestParams : TFlatRecordT<XLTimeAndSalesFieldAutoSuggestParamsView>
	{
		// Keyword
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
        public TEnum<EDLTimeAndSalesFieldTypeID> FieldType;

		public XLTimeAndSalesFieldAutoSuggestParams() :
			base(76)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTimeAndSalesFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle) {  return new XLTimeAndSalesFieldAutoSuggestParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTimeAndSalesFieldAutoSuggestParamsView GetView() { return new XLTimeAndSalesFieldAutoSuggestParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTimeAndSalesFieldAutoSuggestParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTimeAndSalesFieldAutoSuggestParams ourRecord = new XLTimeAndSalesFieldAutoSuggestParams();

		public XLTimeAndSalesFieldAutoSuggestParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
		public TEnumView<EDLTimeAndSalesFieldTypeID> FieldType { get { return ourRecord.FieldType.GetRecordItemView(myHandle); } }
	}
}
