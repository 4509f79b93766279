using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Invalid token that doesn't conform to any other tokenizer
    /// </summary>
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenInvalid : IExpToken
    {
        /// <summary>
        /// Value holds the token content, while Definition is the text as typed.
        /// </summary>
        public string Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
