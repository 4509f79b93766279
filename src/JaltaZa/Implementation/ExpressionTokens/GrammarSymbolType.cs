namespace JaltaZa.Implementation.ExpressionTokens
{
    public enum GrammarSymbolType
    {
        /// <summary>
        /// no symbol is associated with this word
        /// </summary>
        Undefined,
        Plus,
        Minus,
        Multiply,
        Divide,
        /// <summary>
        /// unary NOT
        /// </summary>
        Not,
        Equals,
        NotEquals,
        Greater,
        GreaterEquals,
        Less,
        LessEquals,
        /// <summary>
        /// Dot is needed in Terminal prefixes differentiation, e.g. .0.A
        /// </summary>
        Dot,
        Comma,
        OpenParenthesis,
        ClosedParenthesis,
        And,
        Or,
        /// <summary>
        /// Colon and question mark tokens, spelled as they stand.
        /// </summary>
        Collon,
        QuestionMark,
        Semicollon,
        OpenSquareBracket,
        ClosedSquareBracket
    }

    
}
