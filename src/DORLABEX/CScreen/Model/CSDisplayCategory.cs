/*
 * Mutable category node holding a display name, key, optional underlying id and nested
 * subcategories, which form a tree.
 */
using System.Linq;
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Model
{
    public class CSDisplayCategory : ICSDisplayCategory
    {
        public string DisplayName { get; set; }
        public string Key { get; set; }
        public ICSDisplayCategory[] SubCategories { get; set; }
        public int? UnderlyingID { get; set; }

        public override string ToString()
        {
            // Renders children recursively; a null SubCategories prints empty brackets, and a null
            // child prints as an empty string.
            return $"{GetType()}[DisplayName: {DisplayName}; Key: {Key}; UnderlyingID: {UnderlyingID}; SubCategories:[{string.Join(", ", SubCategories?.Select(it => it?.ToString() ?? string.Empty) ?? Enumerable.Empty<string>())}]]";
        }
    }

}
