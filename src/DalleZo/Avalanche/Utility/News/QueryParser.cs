/*
 * Checks the syntax of a query made of terms joined by AND, OR or NOT, with parenthesized groups,
 * without building any result. CheckQuerySyntax wraps a lexer in a recursive-descent parser that
 * walks its tokens. Read0Level reads a sequence of terms and operators, Read1Level descends into
 * parentheses, and small helpers test or consume the lexer's current token. Every syntax error
 * surfaces as an ExpressionException carrying the token's position, so the check never returns
 * false.
 */
using System;
using DalleZo.Avalanche.Expressions;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility.News
{
    public class QueryParser
    {
        /// <summary>
        /// Errors are raised as ExpressionException carrying the offending token's position. The
        /// returned flag is true once the whole query has been read without error.
        /// </summary>
        public static bool CheckQuerySyntax(string exp, SymbolValidityChecker verify)
        {
            ExpressionLexer lex = ExpressionLexer.Create(exp, verify);
            ParserImpl parser = new ParserImpl(lex);
            return parser.IsSyntaxValid();     
        }

        private class ParserImpl
        {
            public ParserImpl(ExpressionLexer lexer)
            {
                myLexer = lexer;
            }

            /// <summary>
            /// Upper-cases only the first character; s must be non-empty, and every call here
            /// passes a non-empty literal.
            /// </summary>
            private static String Capitalize(string s, bool capitalLetter)
            {
                if (capitalLetter)
                    return Char.ToUpper(s[0]) + s.Substring(1);
                return s;
            }

            /// <summary>
            /// Builds the token text used in error messages. For example, '+' gives "Symbol '+'",
            /// ')' gives "Character ')'", and the integer 42 gives "Number 42". End of input is
            /// never capitalized.
            /// </summary>
            static String DescribeToken(LexerToken token, bool capitalLetter)
            {
                if (token is CharToken)
                {
                    CharToken ct = (CharToken)token;
                    String description;
                    if (Char.IsLetter(ct.Value))
                        description = "letter";
                    else if (Char.IsDigit(ct.Value))
                        description = "number";
                    else if (Char.IsSymbol(ct.Value))
                        description = "symbol";
                    else
                        description = "character";
                    return Capitalize(description, capitalLetter) + " '" + ct.Value + "'";
                }
                else if (token is IntToken)
                {
                    IntToken it = (IntToken)token;
                    return Capitalize("number ", capitalLetter) + it.Value;
                }
                else if (token is DoubleToken)
                {
                    DoubleToken dt = (DoubleToken)token;
                    return Capitalize("number ", capitalLetter) + dt.Value;
                }
                else if (token is StringValueToken)
                {
                    StringValueToken sv = (StringValueToken)token;
                    return Capitalize("string ", capitalLetter) + sv.Value;
                }
                else if (token is EofToken)
                {
                    return "end of input";
                }
                return Capitalize("unknown token", capitalLetter);
            }

            /// <summary>
            /// Always throws. A stray ')' produces "Character ')' does not make sense here." at
            /// that token's position.
            /// </summary>
            void TokenDoesntMakeSense(LexerToken t)
            {
                throw new ExpressionException(
                    DescribeToken(t, true) + " does not make sense here.", t.Position);
            }

            void ThrowIfNotEof()
            {
                if (!(myLexer.Current is EofToken))
                    TokenDoesntMakeSense(myLexer.Current);
            }

            /// <summary>
            /// Checks the syntax, throws ExpressionException if something is wrong, throws SymbolNotFoundException if symbol not found.
            /// </summary>
            public bool IsSyntaxValid()
            {
                // Read0Level stops at end of input or in front of an unmatched ')', so this
                // end-of-input check is what rejects an input such as "a)".
                Read0Level();
                ThrowIfNotEof();
                return true;
            }

            bool Read0Level()
            {
                // A query may not begin with AND, OR or ')'; a leading NOT passes this check.
                if (IsNext("AND") || IsNext("OR") || IsNext(')'))
                {
                    TokenDoesntMakeSense(myLexer.Current);
                }

                // Consumes a leading parenthesized group; a plain first term is left for the loop
                // to skip.
                bool isNotOperator = Read1Level();

                while (true)
                {
                    if (myLexer.Current is EofToken)
                        return isNotOperator;
                    // The ')' stays in place for the enclosing Read1Level to consume through
                    // ReadExpected.
                    if (IsNext(')'))
                        return true;
                    if (IsNext("AND") || IsNext("OR") || IsNext("NOT"))
                    {
                        // The current token is the operator, not '(', so Read1Level returns true
                        // and the operator is consumed here.
                        if (Read1Level())
                            MoveToNextToken();
                        // Rejects a trailing operator, as in "a AND", and an operator directly
                        // before ')', as in "(a OR)".
                        if (myLexer.Current is EofToken)
                            TokenDoesntMakeSense(myLexer.Current);
                        if (!(myLexer.Current is SymbolOrIdentifierTokenImpl))
                        {
                            if (IsNext(')'))
                                TokenDoesntMakeSense(myLexer.Current);
                        }
                    }
                    else
                    {
                        // A plain term token is skipped, while a parenthesized group is consumed
                        // by Read1Level itself and needs no extra move. In "a AND (b)", a is
                        // skipped, AND is consumed, and then Read1Level reads "(b)".
                        if (Read1Level())
                            MoveToNextToken();
                    }
                }
            }

            bool Read1Level()
            {
                // True means no group was read and nothing was consumed.
                bool isNotOperator = true;

                // Paren
                if (IsNext('('))
                {
                    CharToken c = ReadNextChar();
                    isNotOperator = Read0Level();
                    ReadExpected(')');
                    // After a group this is false, whatever the inner Read0Level returned, which
                    // tells the caller not to skip another token.
                    isNotOperator = false;
                }

                return isNotOperator;
            }
            bool Read1aLevel()
            {
                bool isNotOperator = Read1Level();
                return isNotOperator;
            }

            bool IsNext(char c)
            {
                LexerToken t = myLexer.Current;
                CharToken ct = t as CharToken;
                return ct != null && ct.Value == c;
            }

            bool IsNext(string s)
            {
                LexerToken t = myLexer.Current;
                SymbolOrIdentifierTokenImpl sv = t as SymbolOrIdentifierTokenImpl;
                // The comparison ignores case, so "and" and "And" both count as AND; only symbol
                // or identifier tokens can match.
                return sv != null && sv.Value.ToUpper() == s.ToUpper();
            }

            CharToken ReadNextChar()
            {
                LexerToken t = myLexer.Current;
                CharToken ct = t as CharToken;
                if (ct != null)
                {
                    MoveToNextToken();
                    return ct;
                }
                else
                    throw new ExpressionException("Expected a character", t.Position);
            }

            /// <summary>
            /// Consumes the token only when it is the expected character. Otherwise the error names
            /// the expected character, or, for a token that is not a character at all, just asks
            /// for one.
            /// </summary>
            CharToken ReadExpected(char c)
            {
                LexerToken t = myLexer.Current;
                CharToken ct = t as CharToken;
                if (ct != null)
                {
                    if (ct.Value != c)
                        throw new ExpressionException("Expected the " + c + " character.", t.Position);
                    MoveToNextToken();
                    return ct;
                }
                else
                    throw new ExpressionException("Expected a character", t.Position);
            }

            LexerToken MoveToNextToken()
            {
                LexerToken previous = myLexer.Current;
                myLexer.MoveToNext();
                return previous;
            }

            ExpressionLexer myLexer;
        }
    }
}
