using System;
using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	[DebuggerDisplay("{Definition}")]
    public class ExpTokenName : IExpToken
    {
        /// <summary>
        /// Gets the value of the token. It returns binding expression if this token exist or definition otherwise
        /// </summary>
        public string Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
