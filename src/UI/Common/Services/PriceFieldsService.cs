using System.Collections.Generic;
using UI.Common.Data;

namespace UI.Common.Services
{
    /// <summary>
    /// Price fields are those whose values are prices, told by their being forex-convertible (as
    /// the standard Open, High, Low, Close and Settlement fields are).
    /// </summary>
    public static class PriceFieldsService
    {
        /// <summary>Drops, in place, every field that is not a price field and every folder left without one.</summary>
        public static void FilterPriceFields(List<FieldTreeItem> fields)
        {
            fields.RemoveAll(field => !KeepPriceFields(field));
        }

        private static bool KeepPriceFields(FieldTreeItem field)
        {
            if (field.Children == null || field.Children.Count == 0)
                return field.ForexConvertible;
            field.Children.RemoveAll(child => !KeepPriceFields(child));
            return field.Children.Count > 0;
        }
    }
}
