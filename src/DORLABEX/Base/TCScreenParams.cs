/*
 * Declares two flat record layouts, a category tree and a strategy, each paired with a struct view
 * that reads fields from a handle. Each view keeps only its handle and resolves every property
 * through one static record instance created in its static constructor. The category tree is
 * recursive: its Subcategories list holds further category tree records, so a caller walks the
 * hierarchy by taking Subcategories from each node's view.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class TCScreenCategoryTree : TFlatRecordT<TCScreenCategoryTreeView>
    {
        public TString Key;
        public TString DisplayName;
        public TScalar<int> UnderlyingId;
        /// <summary>
        /// The element type is this same record with its view, which makes the structure a tree of
        /// any depth. A node whose list is empty has no children.
        /// </summary>
        public TFlatList<TCScreenCategoryTree, TCScreenCategoryTreeView> Subcategories;

        public TCScreenCategoryTree() : base((ushort)31) { AutoInit(); }
        public override TCScreenCategoryTreeView ConstructView(FlatHandle flatHandle) { return new TCScreenCategoryTreeView(flatHandle); }
        public override TCScreenCategoryTreeView GetView() { return new TCScreenCategoryTreeView(GetHandle(false)); }
    }

    public struct TCScreenCategoryTreeView
    {
        private FlatHandle myHandle;
        private static TCScreenCategoryTree ourRecord;
        public TCScreenCategoryTreeView(FlatHandle flatHandle) { myHandle = flatHandle; }

        public TStringView Key => ourRecord.Key.GetRecordItemView(myHandle);
        public TStringView DisplayName => ourRecord.DisplayName.GetRecordItemView(myHandle);
        public TScalarView<int> UnderlyingId => ourRecord.UnderlyingId.GetRecordItemView(myHandle);
        public TFlatListView<TCScreenCategoryTree, TCScreenCategoryTreeView> Subcategories => ourRecord.Subcategories.GetRecordItemView(myHandle);

        /// <summary>
        /// Built once per view type. Every property reads ourRecord, and the static constructor
        /// guarantees this assignment happens before the first read.
        /// </summary>
        static TCScreenCategoryTreeView() { ourRecord = new TCScreenCategoryTree(); }
    }

    public class TCScreenStrategy : TFlatRecordT<TCScreenStrategyView>
    {
        public TString Id;
        public TString DisplayName;

        public TCScreenStrategy() : base((ushort)32) { AutoInit(); }
        public override TCScreenStrategyView ConstructView(FlatHandle flatHandle) { return new TCScreenStrategyView(flatHandle); }
        public override TCScreenStrategyView GetView() { return new TCScreenStrategyView(GetHandle(false)); }
    }

    public struct TCScreenStrategyView 
    {
        private FlatHandle myHandle;
        private static TCScreenStrategy ourRecord;
        public TCScreenStrategyView(FlatHandle flatHandle) { myHandle = flatHandle; }

        public TStringView Id => ourRecord.Id.GetRecordItemView(myHandle);
        public TStringView DisplayName => ourRecord.DisplayName.GetRecordItemView(myHandle);

        static TCScreenStrategyView() { ourRecord = new TCScreenStrategy(); }
    }
}
