using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 77; FieldType is the time and sales enum, not the tick one.
	/// </summary>
	public class XLTimeAndSalesFieldAutoCompleteParams : TFlatRecordT<XLTimeAndSalesFieldAutoCompleteParamsView>
	{
		// Keyword
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
        public TEnum<EDLTimeAndSalesFieldTypeID> FieldType;

		public XLTimeAndSalesFieldAutoCompleteParams() :
			base(77)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTimeAndSalesFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle) {  return new XLTimeAndSalesFieldAutoCompleteParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTimeAndSalesFieldAutoCompleteParamsView GetView() { return new XLTimeAndSalesFieldAutoCompleteParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTimeAndSalesFieldAutoCompleteParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTimeAndSalesFieldAutoCompleteParams ourRecord = new XLTimeAndSalesFieldAutoCompleteParams();

		public XLTimeAndSalesFieldAutoCompleteParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
		public TEnumView<EDLTimeAndSalesFieldTypeID> FieldType { get { return ourRecord.FieldType.GetRecordItemView(myHandle); } }
	}
}
