/*
 * Pairs one Symbol string with a Fields string array in a flat record. ConstructView wraps a
 * supplied handle in a view, while GetView wraps the record's own handle. The view struct holds
 * only that handle and resolves Symbol and Fields through a prototype record created once in its
 * static constructor.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TTickFieldListPerSymbols : TFlatRecordT<TTickFieldListPerSymbolsView>
	{
		public TString Symbol;
		public TStringArray Fields;

		public TTickFieldListPerSymbols() : base(18)
		{
			AutoInit();
		}
	
		public override TTickFieldListPerSymbolsView ConstructView(FlatHandle flatHandle)
		{
			return new TTickFieldListPerSymbolsView(flatHandle);
		}

		public override TTickFieldListPerSymbolsView GetView()
		{
			return new TTickFieldListPerSymbolsView(GetHandle(false));
		}
	}
	
	public struct TTickFieldListPerSymbolsView
	{
		static TTickFieldListPerSymbols ourRecord; 
		private FlatHandle myHandle;

		public TTickFieldListPerSymbolsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TTickFieldListPerSymbolsView()
		{
			ourRecord = new TTickFieldListPerSymbols();
		}

		public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
		public TStringArrayView Fields { get { return ourRecord.Fields.GetRecordItemView(myHandle); } }
	}
}
