using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents numeric token token e.g. 0.3
    /// </summary>
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenNumeric : IExpToken
    {
        /// <summary>
        /// Gets the numeric value of the token
        /// </summary>
        public object Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
