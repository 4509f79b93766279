/*
 * Describes a category tree for quote fields. Each node holds a category name, a list of TField
 * records and a list of child nodes of its own type, so the tree can nest to any depth. The paired
 * view struct reads a node at a FlatHandle through one shared prototype record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TQuoteFieldTree_BAK : TFlatRecordT<TQuoteFieldTreeView_BAK>
	{
		public TString Category;
		public TFlatList<TField, TFieldView> Fields;
		public TFlatList<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK> Subcategories;

		public TQuoteFieldTree_BAK() : base(17)
		{
			AutoInit();
		}

		public override TQuoteFieldTreeView_BAK ConstructView(FlatHandle flatHandle)
		{
			return new TQuoteFieldTreeView_BAK(flatHandle);
		}

		public override TQuoteFieldTreeView_BAK GetView()
		{
			return new TQuoteFieldTreeView_BAK(GetHandle(false));
		}
	}

	public struct TQuoteFieldTreeView_BAK
	{
		/// <summary>
		/// Created once per view type and shared by every view value. Its field objects are used
		/// only to build item views bound to each view's own myHandle.
		/// </summary>
		static TQuoteFieldTree_BAK ourRecord; 
		private FlatHandle myHandle;

		public TQuoteFieldTreeView_BAK(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TQuoteFieldTreeView_BAK()
		{
			ourRecord = new TQuoteFieldTree_BAK();
		}

		public TStringView Category { get { return ourRecord.Category.GetRecordItemView(myHandle); } }
		public TFlatListView<TField, TFieldView> Fields { get { return ourRecord.Fields.GetRecordItemView(myHandle); } }
		public TFlatListView<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK> Subcategories { get { return ourRecord.Subcategories.GetRecordItemView(myHandle); } }
	}
}
