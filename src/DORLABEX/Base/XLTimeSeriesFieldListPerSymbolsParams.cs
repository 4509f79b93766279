/*
 * Defines a flat record holding a list of symbol strings for a per-symbol time-series field list
 * request, with a view struct that reads the list through a FlatHandle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLTimeSeriesFieldListPerSymbolsParams : TFlatRecordT<XLTimeSeriesFieldListPerSymbolsParamsView>
	{
		public TStringArray SymbolList;

		public XLTimeSeriesFieldListPerSymbolsParams() : base((ushort)EUserType.XLTimeSeriesFieldListPerSymbolsParams)
		{
			// Only AutoInit runs here; no default is written.
			AutoInit();
		}

		public override XLTimeSeriesFieldListPerSymbolsParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLTimeSeriesFieldListPerSymbolsParamsView(flatHandle);
		}

		public override XLTimeSeriesFieldListPerSymbolsParamsView GetView()
		{
			return new XLTimeSeriesFieldListPerSymbolsParamsView(GetHandle());
		}
	}

	public struct XLTimeSeriesFieldListPerSymbolsParamsView
	{
		FlatHandle myHandle;
		/// <summary>
		/// Shared instance whose SymbolList member builds the list view for each handle; every view
		/// shares it.
		/// </summary>
		static XLTimeSeriesFieldListPerSymbolsParams ourRecord = new XLTimeSeriesFieldListPerSymbolsParams();

		public XLTimeSeriesFieldListPerSymbolsParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TStringArrayView SymbolList
		{
			get { return ourRecord.SymbolList.GetRecordItemView(myHandle); }
		}
	}
}
