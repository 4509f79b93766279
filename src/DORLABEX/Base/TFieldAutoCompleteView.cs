/*
 * Defines a record holding three string arrays (complete, frequent and recent lists) and a view
 * struct that reads each array from a handle through one shared static record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TFieldAutoComplete : TFlatRecordT<TFieldAutoCompleteView>
	{
		public TStringArray CompleteList;
		public TStringArray FrequentList;
		public TStringArray RecentList;

		public TFieldAutoComplete() : base((ushort)25)
		{
			AutoInit();
		}

		public override TFieldAutoCompleteView ConstructView(FlatHandle flatHandle)
		{
			return new TFieldAutoCompleteView(flatHandle);
		}

		public override TFieldAutoCompleteView GetView()
		{
			return new TFieldAutoCompleteView(GetHandle(false));
		}
	}

	public struct TFieldAutoCompleteView
	{
		FlatHandle myHandle;
		private static TFieldAutoComplete ourRecord;

		public TFieldAutoCompleteView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		/// <summary>
		/// Each list is a separate array view at the same handle. Nothing here relates the three
		/// lists or orders them against each other.
		/// </summary>
		public TStringArrayView CompleteList => ourRecord.CompleteList.GetRecordItemView(myHandle);
		public TStringArrayView FrequentList => ourRecord.FrequentList.GetRecordItemView(myHandle);
		public TStringArrayView RecentList => ourRecord.RecentList.GetRecordItemView(myHandle);

		static TFieldAutoCompleteView()
		{
			ourRecord = new TFieldAutoComplete();
		}

	}
}
