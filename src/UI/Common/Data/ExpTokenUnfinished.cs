using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents an unfinished formula token that doesn't conform to any token rules and maybe can be fixed during user edit
    /// </summary>
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenUnfinished : IExpToken
    {
        /// <summary>
        /// Value is the content so far of the token that may still be completed by editing.
        /// </summary>
        public string Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
