/*
 * Has the same shape as the tick field list record, a Symbol string and a Fields string array, but
 * passes 19 to the base constructor instead of 18. The view struct keeps only a FlatHandle and
 * resolves both properties through a prototype record built once in its static constructor.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TTimeSeriesFieldListPerSymbols : TFlatRecordT<TTimeSeriesFieldListPerSymbolsView>
	{
		public TString Symbol;
		public TStringArray Fields;

		public TTimeSeriesFieldListPerSymbols() : base(19)
		{
			AutoInit();
		}
	
		public override TTimeSeriesFieldListPerSymbolsView ConstructView(FlatHandle flatHandle)
		{
			return new TTimeSeriesFieldListPerSymbolsView(flatHandle);
		}

		public override TTimeSeriesFieldListPerSymbolsView GetView()
		{
			return new TTimeSeriesFieldListPerSymbolsView(GetHandle(false));
		}
	}
	
	public struct TTimeSeriesFieldListPerSymbolsView
	{
		static TTimeSeriesFieldListPerSymbols ourRecord; 
		private FlatHandle myHandle;

		public TTimeSeriesFieldListPerSymbolsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TTimeSeriesFieldListPerSymbolsView()
		{
			ourRecord = new TTimeSeriesFieldListPerSymbols();
		}

		public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
		public TStringArrayView Fields { get { return ourRecord.Fields.GetRecordItemView(myHandle); } }
	}
}
