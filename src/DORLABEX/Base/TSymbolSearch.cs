/*
 * Defines a symbol search result as a flat record holding a list of matched symbols, a list of
 * filters and a total count. The TSymbol and TFilter record classes are nested in TSymbolSearch,
 * while their view structs are nested in TSymbolSearchView, so record and view types follow
 * parallel nesting. Every view keeps a FlatHandle and answers each property by asking a static
 * prototype of its record type for a field view bound to that handle. The two lists yield
 * TSymbolView and TFilterView items in the same way.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TSymbolSearch : TFlatRecordT<TSymbolSearchView>
	{
		public TFlatList<TSymbol, TSymbolSearchView.TSymbolView> Symbols;
		public TFlatList<TFilter, TSymbolSearchView.TFilterView> Filters;
		/// <summary>
		/// Stored as its own scalar rather than derived from Symbols, so nothing here ties it to
		/// the list's length.
		/// </summary>
		public TScalar<int> TotalCount;

		public TSymbolSearch() : base(28)
		{
			AutoInit();
		}

		public override TSymbolSearchView ConstructView(FlatHandle flatHandle)
		{
			return new TSymbolSearchView(flatHandle);
		}

		public override TSymbolSearchView GetView()
		{
			return new TSymbolSearchView(GetHandle(false));
		}

		/// <summary>
		/// One matched symbol. Its view type is TSymbolSearchView.TSymbolView, which is why the
		/// outer Symbols list names that view.
		/// </summary>
		public class TSymbol : TFlatRecordT<TSymbolSearchView.TSymbolView>
		{
			public TScalar<int> HDR;
			public TString Symbol;
			public TString Type;
			public TString Exchange;
			public TString Name;

			public TSymbol() : base(29)
			{
				AutoInit();
			}

			public override TSymbolSearchView.TSymbolView ConstructView(FlatHandle flatHandle)
			{
				return new TSymbolSearchView.TSymbolView(flatHandle);
			}

			public override TSymbolSearchView.TSymbolView GetView()
			{
				return new TSymbolSearchView.TSymbolView(GetHandle(false));
			}
		}

		/// <summary>
		/// One filter entry. All entries sit in a single flat list, so any nesting among them is
		/// carried only by the Level, Path and HasChildren values, not by list structure.
		/// </summary>
		public class TFilter : TFlatRecordT<TSymbolSearchView.TFilterView>
		{
			public TString Key;
			public TScalar<int> Level;
			public TString DisplayName;
			public TString Path;
			public TScalar<bool> HasChildren;

			public TFilter() : base(30)
			{
				AutoInit();
			}

			public override TSymbolSearchView.TFilterView ConstructView(FlatHandle flatHandle)
			{
				return new TSymbolSearchView.TFilterView(flatHandle);
			}

			public override TSymbolSearchView.TFilterView GetView()
			{
				return new TSymbolSearchView.TFilterView(GetHandle(false));
			}
		}
	}
	
	public struct TSymbolSearchView
	{
		/// <summary>
		/// Built by the static constructor before first use and shared by all TSymbolSearchView
		/// values. Its fields only build views over myHandle, so the data read always comes from
		/// the handle.
		/// </summary>
		static TSymbolSearch ourRecord; 
		private FlatHandle myHandle;

		public TSymbolSearchView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TSymbolSearchView()
		{
			ourRecord = new TSymbolSearch();
		}

		public TFlatListView<TSymbolSearch.TSymbol, TSymbolView> Symbols { get { return ourRecord.Symbols.GetRecordItemView(myHandle); } }
		public TFlatListView<TSymbolSearch.TFilter, TFilterView> Filters { get { return ourRecord.Filters.GetRecordItemView(myHandle); } }
		public TScalarView<int> TotalCount { get { return ourRecord.TotalCount.GetRecordItemView(myHandle); } }

		public struct TSymbolView
		{
			static TSymbolSearch.TSymbol ourRecord; 
			private FlatHandle myHandle;

			public TSymbolView(FlatHandle flatHandle)
			{
				myHandle = flatHandle;
			}

			static TSymbolView()
			{
				ourRecord = new TSymbolSearch.TSymbol();
			}

			public TScalarView<int> HDR { get { return ourRecord.HDR.GetRecordItemView(myHandle); } }
			public TStringView Symbol { get { return ourRecord.Symbol.GetRecordItemView(myHandle); } }
			public TStringView Type { get { return ourRecord.Type.GetRecordItemView(myHandle); } }
			public TStringView Exchange { get { return ourRecord.Exchange.GetRecordItemView(myHandle); } }
			public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
		}

		public struct TFilterView
		{
			static TSymbolSearch.TFilter ourRecord; 
			private FlatHandle myHandle;

			public TFilterView(FlatHandle flatHandle)
			{
				myHandle = flatHandle;
			}

			static TFilterView()
			{
				ourRecord = new TSymbolSearch.TFilter();
			}

			public TStringView Key { get { return ourRecord.Key.GetRecordItemView(myHandle); } }
			public TScalarView<int> Level { get { return ourRecord.Level.GetRecordItemView(myHandle); } }
			public TStringView DisplayName { get { return ourRecord.DisplayName.GetRecordItemView(myHandle); } }
			public TStringView Path { get { return ourRecord.Path.GetRecordItemView(myHandle); } }
			public TScalarView<bool> HasChildren { get { return ourRecord.HasChildren.GetRecordItemView(myHandle); } }
		}
	}
}
