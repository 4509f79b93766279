using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 73; FieldType is not defaulted here, so it keeps whatever AutoInit sets.
	/// </summary>
	public class XLTickFieldAutoCompleteParams : TFlatRecordT<XLTickFieldAutoCompleteParamsView>
	{
		// Keyword
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
        public TEnum<EDLTickFieldTypeID> FieldType;

		public XLTickFieldAutoCompleteParams() :
			base(73)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTickFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle) {  return new XLTickFieldAutoCompleteParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTickFieldAutoCompleteParamsView GetView() { return new XLTickFieldAutoCompleteParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTickFieldAutoCompleteParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTickFieldAutoCompleteParams ourRecord = new XLTickFieldAutoCompleteParams();

		public XLTickFieldAutoCompleteParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
		public TEnumView<EDLTickFieldTypeID> FieldType { get { return ourRecord.FieldType.GetRecordItemView(myHandle); } }
	}
}
