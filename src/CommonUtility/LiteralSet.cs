using System;
using System.Collections.Generic;

namespace CommonUtility
{
    /// <summary>
    /// A set of literals the parsers look for: FindLongestMatch picks the longest literal that the
    /// sample starts with.
    /// </summary>
    public class LiteralSet
    {
        private readonly List<string> myLiterals = new List<string>();
        private readonly bool myIsCaseInsensitive;
        private int myMaxLiteralLength;

        public LiteralSet()
        {
        }

        public LiteralSet(bool isCaseInsensitive)
        {
            myIsCaseInsensitive = isCaseInsensitive;
        }

        public LiteralSet(string[] literals)
            : this(literals, false)
        {
        }

        public LiteralSet(string[] literals, bool isCaseInsensitive)
        {
            Param.NotNull(literals);
            myIsCaseInsensitive = isCaseInsensitive;
            foreach (string lit in literals)
                Add(lit);
        }

        public void Add(string literal)
        {
            Param.NotEmpty(literal);
            myLiterals.Add(literal);
            myMaxLiteralLength = Math.Max(myMaxLiteralLength, literal.Length);
        }

        /// <summary>The length of the longest literal in the set (0 when empty).</summary>
        public int MaxLiteralLenght
        {
            get { return myMaxLiteralLength; }
        }

        /// <summary>
        /// The longest literal of the set that fromStr starts with, as stored in the set; null if none.
        /// </summary>
        public string FindLongestMatch(string fromStr)
        {
            if (fromStr == null)
                return null;
            StringComparison cmp = myIsCaseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            string best = null;
            foreach (string lit in myLiterals)
                if ((best == null || lit.Length > best.Length) && fromStr.StartsWith(lit, cmp))
                    best = lit;
            return best;
        }
    }
}
