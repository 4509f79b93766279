/*
 * Builds the category tree as a record set: GetResponseValue fetches display categories from the
 * connector's session manager, CreateCategoryRecordSet turns each top-level category into a
 * record, and CreateCategoryRecord recurses through subcategories. Every level of the tree is
 * sorted by DisplayName.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common.DLValues;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenCategoryTreeResponse : ConnectionlessResponse<CScreenCategoryTreeRequest, ICScreenConnector, TFlatList<TCScreenCategoryTree, TCScreenCategoryTreeView>>
    {
        #region Construction and Destruction

        internal CScreenCategoryTreeResponse(CScreenCategoryTreeRequest request, ICScreenConnector dp) : base(request, dp)
        {
        }

        #endregion

        #region Response  Implementation

        protected override TFlatList<TCScreenCategoryTree, TCScreenCategoryTreeView>? GetResponseValue()
        {
            var categories = Connector.GetSessionManager().GetDisplayCategories();
            return CreateCategoryRecordSet(categories);
        }

        #endregion

        #region Auxiliary Functions

        private static TFlatList<TCScreenCategoryTree, TCScreenCategoryTreeView> CreateCategoryRecordSet(IEnumerable<ICSDisplayCategory>? categories)
        {
            // A null category collection yields an empty record set rather than an error; records
            // are built lazily as ConstructRecordSet enumerates them.
            var records = categories?.OrderBy(it => it.DisplayName).Select(it => CreateCategoryRecord(it)) ?? Enumerable.Empty<TCScreenCategoryTree>();
            return SMValueFactory.Instance.ConstructRecordSet<TCScreenCategoryTree, TCScreenCategoryTreeView>(records);
        }

        private static TCScreenCategoryTree CreateCategoryRecord(ICSDisplayCategory category)
        {
            var record = SMValueFactory.Instance.ConstructRecord<TCScreenCategoryTree>();
            record.Key.Set(category.Key);
            record.DisplayName.Set(category.DisplayName);

            // UnderlyingId is set only when UnderlyingID holds an int; otherwise that record field
            // is left as constructed.
            if (category.UnderlyingID is int underlyingId)
                record.UnderlyingId.Set(underlyingId);

            // Subcategories are walked only when they come as an array; each child is built
            // recursively, so nesting depth in the record matches the source tree.
            if (category.SubCategories is ICSDisplayCategory[] subCategories)
                foreach (var subCategory in subCategories.OrderBy(it => it.DisplayName))
                    record.Subcategories.Append(CreateCategoryRecord(subCategory));

            return record;
        }

        #endregion
    }
}
