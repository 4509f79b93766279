using System.Collections.Generic;

namespace UI.Common.Data
{
    /// <summary>
    /// Process-wide holder of the field names the formula recognizers accept. FieldNameManager
    /// replaces the list whenever the default publisher's fields change.
    /// </summary>
    public class SymbolFieldNameManager
    {
        public static SymbolFieldNameManager Instance { get; } = new SymbolFieldNameManager();

        private SymbolFieldNameManager() { }

        public List<string> FieldNames { get; set; } = new List<string>();
    }
}
