/*
 * Describes a recursive category tree. Each node holds a category name, an array of field strings
 * and a list of child nodes of the same type. Unlike the quote field tree, fields here are plain
 * strings rather than TField records. TTimeSeriesFieldTreeView walks the tree by handle:
 * Subcategories yields a list view whose items are again TTimeSeriesFieldTreeView values.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TTimeSeriesFieldTree : TFlatRecordT<TTimeSeriesFieldTreeView>
	{
		public TString Category;
		public TStringArray Fields;
		public TFlatList<TTimeSeriesFieldTree, TTimeSeriesFieldTreeView> Subcategories;

		public TTimeSeriesFieldTree() : base(20)
		{
			AutoInit();
		}
	
		public override TTimeSeriesFieldTreeView ConstructView(FlatHandle flatHandle)
		{
			return new TTimeSeriesFieldTreeView(flatHandle);
		}

		public override TTimeSeriesFieldTreeView GetView()
		{
			return new TTimeSeriesFieldTreeView(GetHandle(false));
		}
	}
	
	public struct TTimeSeriesFieldTreeView
	{
		static TTimeSeriesFieldTree ourRecord; 
		private FlatHandle myHandle;

		public TTimeSeriesFieldTreeView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TTimeSeriesFieldTreeView()
		{
			ourRecord = new TTimeSeriesFieldTree();
		}

		public TStringView Category { get { return ourRecord.Category.GetRecordItemView(myHandle); } }
		public TStringArrayView Fields { get { return ourRecord.Fields.GetRecordItemView(myHandle); } }
		public TFlatListView<TTimeSeriesFieldTree, TTimeSeriesFieldTreeView> Subcategories { get { return ourRecord.Subcategories.GetRecordItemView(myHandle); } }
	}
}
