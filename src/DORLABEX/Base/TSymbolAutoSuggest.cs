/*
 * Defines a symbol suggestion record holding a header integer and three strings: symbol, exchange
 * and name. TSymbolAutoSuggest lays out the fields and wraps handles in views.
 * TSymbolAutoSuggestView keeps only a handle and resolves each property through a static prototype
 * record built once in its static constructor, so copying a view copies just the handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TSymbolAutoSuggest : TFlatRecordT<TSymbolAutoSuggestView>
	{
		public TScalar<int> HDR;
		public TString Symbol;
		public TString Exchange;
		public TString Name;

		public TSymbolAutoSuggest() : base(26)
		{
			AutoInit();
		}

		public override TSymbolAutoSuggestView ConstructView(FlatHandle flatHandle)
		{
			return new TSymbolAutoSuggestView(flatHandle);
		}

		public override TSymbolAutoSuggestView GetView()
		{
			return new TSymbolAutoSuggestView(GetHandle(false));
		}
	}

	public struct TSymbolAutoSuggestView
	{
		static TSymbolAutoSuggest ourRecord; 
		private FlatHandle myHandle;

		public TSymbolAutoSuggestView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TSymbolAutoSuggestView()
		{
			ourRecord = new TSymbolAutoSuggest();
		}

		public TScalarView<int> HDR { get { return ourRecord.HDR.GetRecordItemView(myHandle); } }
		public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
		public TStringView Exchange { get { return ourRecord.Exchange.GetRecordItemView(myHandle); } }
		public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
	}
}
