/*
 * Lists the operator and punctuation kinds an expression grammar tells apart; each member's
 * trailing comment gives the source text it stands for.
 */
namespace UI.Common.Data
{
    public enum GrammarSymbolType
    {
        /// <summary>
        /// Undefined is the first member, so it is the value zero that an unset GrammarSymbolType
        /// holds.
        /// </summary>
        Undefined,            // _
        Plus,                 // +
        Minus,                // -
        Multiply,             // *
        Divide,               // /
        Not,                  // !
        Equals,               // ==
        /// <summary>
        /// This member has two spellings, as do And and Or, so a symbol alone does not show which
        /// form the source text used.
        /// </summary>
        NotEquals,            // != | <>
        Greater,              // >
        GreaterEquals,        // >=
        Less,                 // <
        LessEquals,           // <=
        Dot,                  // .
        Comma,                // ,
        OpenParenthesis,      // ( 
        ClosedParenthesis,    // )
        And,                  // && | and
        Or,                   // || | or
        Collon,               // :
        QuestionMark,         // ?
        Semicollon,           // ;
        OpenSquareBracket,    // [
        ClosedSquareBracket   // ]
    }
}
