using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 72; same layout as the code 73 request.
	/// </summary>
	public class XLTickFieldAutoSuggestParams : TFlatRecordT<XLTickFieldAutoSuggestParamsView>
	{
		// Keyword
		public TString Keyword;
		public TScalar<int> MaxNumberOfSuggestions;
        public TEnum<EDLTickFieldTypeID> FieldType;

		public XLTickFieldAutoSuggestParams() :
			base(72)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Unless the caller sets it, at most 10 suggestions are requested.
            MaxNumberOfSuggestions.Set(10);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTickFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle) {  return new XLTickFieldAutoSuggestParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTickFieldAutoSuggestParamsView GetView() { return new XLTickFieldAutoSuggestParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTickFieldAutoSuggestParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTickFieldAutoSuggestParams ourRecord = new XLTickFieldAutoSuggestParams();

		public XLTickFieldAutoSuggestParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Keyword { get { return ourRecord.Keyword.GetRecordItemView(myHandle); } }
		public TScalarView<int> MaxNumberOfSuggestions { get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); } }
		public TEnumView<EDLTickFieldTypeID> FieldType { get { return ourRecord.FieldType.GetRecordItemView(myHandle); } }
	}
}
