/*
 * Defines a flat record that carries one time-and-sales field type, plus a view struct that reads
 * that value from a record reached through a FlatHandle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeAndSalesFieldListParams : TFlatRecordT<XLTimeAndSalesFieldListParamsView>
	{
		public TEnum<EDLTimeAndSalesFieldTypeID> FieldType;

		public XLTimeAndSalesFieldListParams() : base((ushort)EUserType.XLTimeAndSalesFieldListParams)
		{
			AutoInit();
		}

		public override XLTimeAndSalesFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeAndSalesFieldListParamsView(flatHandle);
		}

		public override XLTimeAndSalesFieldListParamsView GetView()
		{
			return new XLTimeAndSalesFieldListParamsView(GetHandle());
		}
	}

	public struct XLTimeAndSalesFieldListParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// Shared instance whose FieldType member builds the view of that item under myHandle, so
		/// every view stores nothing but its handle.
		/// </summary>
		static XLTimeAndSalesFieldListParams ourRecord = new XLTimeAndSalesFieldListParams();

		public XLTimeAndSalesFieldListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TEnumView<EDLTimeAndSalesFieldTypeID> FieldType
		{
			get { return ourRecord.FieldType.GetRecordItemView(myHandle); }
		}
	}
}
