using System.Diagnostics;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents a token token of type Grammar
    /// </summary>
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenGrammarSymbol : IExpToken
    {
        /// <summary>
        /// Gets or sets Type. Can be an open/closed parentheses, curly braces, square branckers, units, commas
        /// </summary>
        public GrammarSymbolType Type { get; set; }

        /// <summary>
        /// Checks if token is grammar symbol token and its type same as the given one
        /// </summary>
        /// <param name="token">expression token</param>
        /// <param name="symbolType">GrammarSymbolType to compare with</param>
        /// <returns>true if token is grammar symbol and its type is same as the given one</returns>
        public static bool IsGrammarSymbolToken(IExpToken token, GrammarSymbolType symbolType)
        {
            // Returns false for null or any other token type, and otherwise compares the symbol
            // type.
            return (token is ExpTokenGrammarSymbol
                && (token as ExpTokenGrammarSymbol).Type == symbolType);
        }

        public string Definition { get; set; }

        public int Index { get; set; }

        public int Position { get; set; }
    }
}
