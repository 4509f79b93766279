/*
 * Defines a flat record for a time-series field tree request with a single snapshot flag, and a
 * view struct that reads it through a FlatHandle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesFieldTreeParams : TFlatRecordT<XLTimeSeriesFieldTreeParamsView>
	{
		public TScalar<bool> IsSnapshot;

		public XLTimeSeriesFieldTreeParams() : base((ushort)EUserType.XLTimeSeriesFieldTreeParams)
		{
			AutoInit();
			// Snapshot mode defaults to on.
			IsSnapshot.Set(true);
		}

		public override XLTimeSeriesFieldTreeParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesFieldTreeParamsView(flatHandle);
		}

		public override XLTimeSeriesFieldTreeParamsView GetView()
		{
			return new XLTimeSeriesFieldTreeParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesFieldTreeParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// Shared instance whose IsSnapshot member builds the view for each handle.
		/// </summary>
		static XLTimeSeriesFieldTreeParams ourRecord = new XLTimeSeriesFieldTreeParams();

		public XLTimeSeriesFieldTreeParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<bool> IsSnapshot
		{
			get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
		}
	}
}
