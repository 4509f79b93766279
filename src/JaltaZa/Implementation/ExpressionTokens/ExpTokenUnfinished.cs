/*
 * Token for input text that is not yet complete, holding its text and where it sits; the unit
 * parser turns it into an ExpUnitUnfinished.
 */
using JaltaZa.Interfaces;
using System;
using System.Diagnostics;

namespace JaltaZa.Implementation.ExpressionTokens
{
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenUnfinished : IExpToken
    {
        public string Value { get; set; }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
