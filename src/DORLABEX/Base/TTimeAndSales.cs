/*
 * Holds a time-and-sales result as a flat record. It contains a warning text, counters for
 * downloaded, unfiltered, current and total progress, string arrays of symbols and a timeline, a
 * list of TVarRecord values, and a completion flag. The record class builds the layout and starts
 * with IsDone false. TTimeAndSalesView reads the same fields at any FlatHandle through a static
 * prototype record shared by all views.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TTimeAndSales : TFlatRecordT<TTimeAndSalesView>
	{
		public TString Warning;
		public TScalar<int> Downloaded;
		public TScalar<int> Unfiltered;
		public TScalar<int> CurrentProgress;
		public TScalar<int> TotalProgress;
		public TStringArray NotEntSymbols;
		public TStringArray TimeLine;
		public TFlatList<TVarRecord, TVarRecordView> Values;
		public TScalar<bool> IsDone;

		public TTimeAndSales() : base(21)
		{
			AutoInit();
			// Must follow AutoInit, since the field objects are declared without initializers. The
			// flag is set explicitly so that a new record starts as not done.
			IsDone.Set(false);
		}

		public override TTimeAndSalesView ConstructView(FlatHandle flatHandle)
		{
			return new TTimeAndSalesView(flatHandle);
		}

		public override TTimeAndSalesView GetView()
		{
			return new TTimeAndSalesView(GetHandle(false));
		}
	}

	public struct TTimeAndSalesView
	{
		static TTimeAndSales ourRecord; 
		private FlatHandle myHandle;

		public TTimeAndSalesView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TTimeAndSalesView()
		{
			ourRecord = new TTimeAndSales();
		}

		public TStringView Warning { get { return ourRecord.Warning.GetRecordItemView(myHandle); } }
		public TScalarView<int> Downloaded { get { return ourRecord.Downloaded.GetRecordItemView(myHandle); } }
		public TScalarView<int> Unfiltered { get { return ourRecord.Unfiltered.GetRecordItemView(myHandle); } }
		public TScalarView<int> CurrentProgress { get { return ourRecord.CurrentProgress.GetRecordItemView(myHandle); } }
		public TScalarView<int> TotalProgress { get { return ourRecord.TotalProgress.GetRecordItemView(myHandle); } }
		public TStringArrayView NotEntSymbols { get { return ourRecord.NotEntSymbols.GetRecordItemView(myHandle); } }
		public TStringArrayView TimeLine { get { return ourRecord.TimeLine.GetRecordItemView(myHandle); } }
		public TFlatListView<TVarRecord, TVarRecordView> Values { get { return ourRecord.Values.GetRecordItemView(myHandle); } }
		public TScalarView<bool> IsDone { get { return ourRecord.IsDone.GetRecordItemView(myHandle); } }
	}
}
