using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 75, which selects the field list for a single field type.
	/// </summary>
	public class XLTickFieldListParams : TFlatRecordT<XLTickFieldListParamsView>
	{
		public TEnum<EDLTickFieldTypeID> FieldType;

		public XLTickFieldListParams() :
			base(75)
		{
			// Initialize all managed fields automatically
			AutoInit();
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTickFieldListParamsView ConstructView(FlatHandle flatHandle) {  return new XLTickFieldListParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTickFieldListParamsView GetView() { return new XLTickFieldListParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTickFieldListParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTickFieldListParams ourRecord = new XLTickFieldListParams();

		public XLTickFieldListParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TEnumView<EDLTickFieldTypeID> FieldType { get { return ourRecord.FieldType.GetRecordItemView(myHandle); } }
	}
}
