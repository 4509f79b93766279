using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a literal token token e.g. "string"
    /// </summary>
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenLiteral : IExpToken
    {
        /// <summary>
        /// Gets the string not null value of the parameter( without quotes)
        /// </summary>
        public string Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
