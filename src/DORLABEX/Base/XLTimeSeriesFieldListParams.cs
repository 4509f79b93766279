/*
 * Defines a flat record that requests the time-series field list of one field type, with a
 * snapshot flag, and a view struct that reads both through a FlatHandle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesFieldListParams : TFlatRecordT<XLTimeSeriesFieldListParamsView>
	{
		public TEnum<EDLTimeSeriesFieldTypeID> FieldType;
		public TScalar<bool> IsSnapshot;

		public XLTimeSeriesFieldListParams() : base((ushort)EUserType.XLTimeSeriesFieldListParams)
		{
			AutoInit();
			// Snapshot mode is on unless the caller clears it; FieldType is not set here.
			IsSnapshot.Set(true);
		}

		public override XLTimeSeriesFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesFieldListParamsView(flatHandle);
		}

		public override XLTimeSeriesFieldListParamsView GetView()
		{
			return new XLTimeSeriesFieldListParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesFieldListParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// Shared instance used only to build item views for myHandle.
		/// </summary>
		static XLTimeSeriesFieldListParams ourRecord = new XLTimeSeriesFieldListParams();

		public XLTimeSeriesFieldListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TEnumView<EDLTimeSeriesFieldTypeID> FieldType
		{
			get { return ourRecord.FieldType.GetRecordItemView(myHandle); }
		}

		public TScalarView<bool> IsSnapshot
		{
			get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
		}
	}
}
