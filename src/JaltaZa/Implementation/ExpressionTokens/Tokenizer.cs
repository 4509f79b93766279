/*
 * Splits an expression string into a flat list of tokens: quoted literals, names, numbers, grammar
 * symbols, and invalid tokens for text nothing else accepts. Tokenizer owns one Parser whose
 * position is the shared cursor, and the Get*Token methods read from it in a fixed order chosen by
 * Tokenize. The second piece of shared state is myIndex. Each emitted token takes its current
 * value as its Index, and the counter then moves up by one. ExpTokenCollection stores such tokens
 * keyed and ordered by that Index.
 */
using CommonUtility;
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace JaltaZa.Implementation.ExpressionTokens
{
    [DebuggerDisplay("{Definition}")]
    public class ExpTokenGrammarSymbol : IExpToken
    {
        public int Index { get; set; }
        public int Position { get; set; }

        public GrammarSymbolType Type { get; set; }

        /// <summary>
        /// Returns false for null and for any token that is not a grammar symbol, so callers can
        /// pass any token without checking its type first.
        /// </summary>
        public static bool IsGrammarSymbolToken(IExpToken token, GrammarSymbolType symbolType)
        {
            return token is ExpTokenGrammarSymbol && (token as ExpTokenGrammarSymbol).Type == symbolType;
        }

        public string Definition { get; set; }
    }

    [DebuggerDisplay("{Definition}")]
    public class ExpTokenInvalid : IExpToken
    {
        public string Value { get; set; }
        public string Definition { get ; set ; }
        public int Index { get; set ; }
        public int Position { get; set; }
    }

    [DebuggerDisplay("{Definition}")]
    public class ExpTokenLiteral : IExpToken
    {
        public string Value { get; set; }
        public string Definition { get; set; }
        public int Index { get; set; }
        public int Position { get; set; }
    }


    [DebuggerDisplay("{Definition}")]
    public class ExpTokenName : IExpToken
    {
        public string Value { get; set; }
        public string Definition { get; set; }
        public int Index { get; set; }
        public int Position { get; set; }
    }

    [DebuggerDisplay("{Definition}")]
    public class ExpTokenNumeric : IExpToken
    {
        public object Value { get; set; }
        public string Definition { get; set; }
        public int Index { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// Holds tokens keyed by their Index, so enumeration runs in ascending Index order whatever
    /// order they were added in.
    /// </summary>
    public class ExpTokenCollection : IEnumerable<IExpToken>
    {
        protected SortedDictionary<int, IExpToken> myTokens { get; set; }

        public ExpTokenCollection()
        {
            myTokens = new SortedDictionary<int, IExpToken>();
        }
        /// <summary>
        /// If two tokens share an Index, the later one overwrites the earlier.
        /// </summary>
        public ExpTokenCollection(IEnumerable<IExpToken> tokens) : this()
        {
            foreach (var item in tokens)
            {
                this[item.Index] = item;
            }
        }


        public IExpToken this[int i]
        {
            get
            {
                // Returns null for an Index that has no token, rather than throwing.
                if (myTokens.TryGetValue(i,out var value ))
                {
                    return value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Replacing an existing key leaves myMaxTokenIndex alone. Only a newly added key
                // can raise it.
                if (myTokens.ContainsKey(i))
                {
                    myTokens[i] = value;
                }
                else
                {
                    myTokens.Add(i, value);
                    if (myMaxTokenIndex < i)
                    {
                        myMaxTokenIndex = i;  
                    }
                }
            }
        }

        public IEnumerator<IExpToken> GetEnumerator()
        {
            return ((IEnumerable<IExpToken>)myTokens.Values).GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Keys are never removed, so this always equals the largest key present. Starting at -1
        /// means the first token added at index 0 or above sets it.
        /// </summary>
        private int myMaxTokenIndex = -1;
        public int FirstTokenIndex
        {
            get
            {
                // Returns -1 when the collection is empty. Otherwise it returns the smallest
                // Index, which the sorted dictionary yields first.
                if (myTokens == null || myTokens.Count == 0) { return -1; }
                return myTokens.First().Key;
            }
        }

        public int LastTokenIndex
        {
            get
            {
                if (myTokens == null || myTokens.Count == 0) { return -1; }

                return myMaxTokenIndex;
            }
        }

        public int Count
        {
            get
            {
                if (myTokens == null) { return 0; }
                return myTokens.Count;
            }
        }
    }

    public class Tokenizer: ITokenizer
    {
        private Parser myParser;
        private int myIndex;
        private NameRecognizer myNameRecognizer;
        /// <summary>
        /// When set, literals are read with backslash escapes. The constructor leaves it false.
        /// </summary>
        public bool UseEscapeChar { get; set; }

        public bool UseRecognizer { get; set; }

        /// <summary>
        /// Only these strings can become grammar-symbol tokens. Anything else read as a symbol
        /// falls through to an invalid token.
        /// </summary>
        HashSet<string> supportedSymbols = new HashSet<string>()
        {
            "+", "-", "*", "/", "=", "<", ">", ">=", "<=", "!", "!=", "(", ")", ",", ".", "?", ":", "^", "'", ";", "&","|","$","\"","\\", "%","[","]"
        };
        /// <summary>
        /// Checked before the switch in GetGrammarSymbolType, so whatever string is stored here
        /// maps to Comma.
        /// </summary>
        private string listSeparator = ",";

        public Tokenizer(string text, bool useRecognizer = false)
        {
            myParser = new Parser(text);
            myNameRecognizer = new NameRecognizer();
            UseRecognizer = useRecognizer;
        }

        public List<IExpToken> Tokenize()
        {
            var resultTokens = new List<IExpToken>();
            // Each pass adds exactly one token. Literals are tried first so that ' and " start a
            // string rather than being read as symbols. Names come before numbers, and grammar
            // symbols are tried last.
            while (!myParser.IsEOS(true))
            {
                var resultToken = GetLiteralToken();

                if (resultToken != null)
                {
                    resultTokens.Add(resultToken);
                }
                else if(UseRecognizer&&((resultToken = GetKnownNameOrOtherToken()) != null))
                {
                    resultTokens.Add(resultToken);
                }
                else if ((resultToken = GetNameToken()) != null)
                {
                    resultTokens.Add(resultToken);
                }
                else if ((resultToken = GetNumericToken()) != null)
                {
                    resultTokens.Add(resultToken);
                }
                else if ((resultToken = GetGrammarSymbolToken()) != null)
                {
                    resultTokens.Add(resultToken);
                }
                else
                {
                    resultToken = GetInvalidToken();
                    resultTokens.Add(resultToken);
                }
            }
            return resultTokens;
        }

        /// <summary>
        /// Offers the recognizer match, a plain name and a number, all read from the same start and
        /// all given the same Index, and keeps the longest. For example, if the recognizer matched
        /// 2 characters and GetFloat reads 4, the numeric token replaces the recognizer token. When
        /// the recognizer reports Invalid, the parser is put back at the start and null is
        /// returned.
        /// </summary>
        private IExpToken GetKnownNameOrOtherToken()
        {
            myParser.SkipBlanks();

            IExpToken resultToken = null;
            int position = myParser.GetPos();
            // This is the offset the parser ends at. It stays at the start unless a token is
            // chosen.
            int lastToken = position;
            var recognitionResult = myNameRecognizer.Recognize(myParser);

            if (recognitionResult.Status != NameRecognitionStatus.Invalid)
            {
                IExpToken other = null;
                if (recognitionResult.Status == NameRecognitionStatus.Complete)
                {
                    resultToken = new ExpTokenName()
                    {
                        Index = myIndex,
                        Position = position,
                        Definition = recognitionResult.RecognizedString,
                        Value = recognitionResult.RecognizedString
                    };
                }
                else if (recognitionResult.Status == NameRecognitionStatus.Unfinished)
                {
                    resultToken = new ExpTokenUnfinished()
                    {
                        Index = myIndex,
                        Position = position,
                        Definition = recognitionResult.RecognizedString,
                        Value = recognitionResult.RecognizedString
                    };
                }
                // Each candidate reader starts again from the same position.
                myParser.SetPos(position);
                other = GetNameToken();
                if (other != null)
                {
                    // A plain name wins a tie in length against the recognizer match.
                    if (other.Definition.Length >= recognitionResult.RecognizedString.Length)
                    {
                        resultToken = other;
                        lastToken = myParser.GetPos();
                    }
                }
                if (other != null)
                {
                    // GetNameToken incremented myIndex, and this undoes that so the numeric
                    // candidate receives the same Index.
                    myIndex--;
                }

                myParser.SetPos(position);
                other = GetNumericToken();
                if (other != null)
                {
                    // The numeric candidate is checked last, so it wins over a name of equal or
                    // shorter length. Its length is compared with the trimmed recognized text.
                    if (other.Definition.Length >= recognitionResult.RecognizedString.Trim().Length)
                    {
                        resultToken = other;
                        lastToken = myParser.GetPos();
                    }
                }
                if (resultToken!=null)
                {
                    // Whichever candidate was kept, the counter ends one past its Index. The
                    // parser is placed just after that token, based on its Definition length.
                    myIndex = resultToken.Index + 1;
                    lastToken = resultToken.Position + resultToken.Definition.Length;
                }
            }
            myParser.SetPos(lastToken);
            return resultToken;
        }

        private IExpToken GetInvalidToken()
        {
            myParser.SkipBlanks();
            var position = myParser.GetPos();
            // Reads the next token whatever its form, so text that none of the other readers
            // accept still yields a token.
            var text = myParser.GetToken(false);
            return new ExpTokenInvalid()
            {
                Definition = text,
                Index = myIndex++,
                Position = position,
                Value = text
            };
        }

        private IExpToken GetLiteralToken()
        {
            myParser.SkipBlanks();

            var position = myParser.GetPos();
            char quote;
            // Only a single or double quote opens a literal, and the same character must close it.
            if (myParser.PeekChar(true) == '\'')
            {
                quote = '\'';
            }
            else if (myParser.PeekChar(true) == '"')
            {
                quote = '\"';
            }
            else
            {
                return null;
            }

            string literalValue = UseEscapeChar ? myParser.GetStringEsc(quote, '\\', true) : myParser.GetString(quote, true);

            // When the string reader returns null, everything that is left is consumed into one
            // invalid token. Its Definition has the opening quote but no closing one.
            if (literalValue == null)
            {
                literalValue = myParser.GetRemainingContent(true);
                return new ExpTokenInvalid()
                {
                    Definition = string.Format("{0}{1}", quote, literalValue),
                    Value = literalValue,
                    Index = myIndex++,
                    Position = position
                };
            }
            // Definition is rebuilt from the quote and the value rather than copied from the
            // source text. For example, a value of abc read with ' gives "'abc'".
            return new ExpTokenLiteral()
            {
                Definition = string.Format("{0}{1}{0}", quote, literalValue),
                Value = literalValue,
                Index = myIndex++,
                Position = position
            };
        }

        private IExpToken GetNameToken()
        {
            myParser.SkipBlanks();

            var position = myParser.GetPos();
            string nameString = myParser.GetNameToken(false);

            // A null or empty name means no token is produced here, and the caller moves on to the
            // numeric reader.
            if (String.IsNullOrEmpty(nameString))
            {
                return null;
            }
            else
            {
                return new ExpTokenName()
                {
                    Index = myIndex++,
                    Position = position,
                    Definition = nameString,
                    Value = nameString
                };
            }
        }

        private IExpToken GetNumericToken()
        {
            //Check for special cases(Potential subtraction OPERATOR)
            if (myParser.IsNextChar('-', true, true) || myParser.IsNextChar('+', true, true))
            {
                return null;
            }


            //Normal scenario
            myParser.SkipBlanks();
            var position = myParser.GetPos();
            var value = myParser.GetFloat(false);

            // The text is parsed with the invariant culture, so '.' is the decimal separator. If
            // parsing fails, the parser goes back to where it stood after skipping blanks.
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double resultValue))
            {
                myParser.SetPos(position);
                return null;
            }
            else
            {
                // Definition keeps the raw text and Value keeps the parsed double. For example,
                // "1.50" gives Definition "1.50" and Value 1.5.
                return new ExpTokenNumeric()
                {
                    Index = myIndex++,
                    Position = position,
                    Definition = value,
                    Value = resultValue
                };
            }
        }

        /// <summary>
        /// This method return unknown symbol token too !!!
        /// </summary>
        /// <returns></returns>
        private IExpToken GetGrammarSymbolToken()
        {
            var position = myParser.GetPos();
            myParser.SkipBlanks();
            var token = myParser.GetSymbolToken(false);
            if (!supportedSymbols.Contains(token))
            {
                return null;
            }
            // A following '=' is consumed and appended, so '<' then '=' becomes "<=" and later
            // maps to LessEquals.
            if (token == "<" || token == ">" || token == "!")
            {
                if (myParser.PeekChar() == '=')
                {
                    token += myParser.GetChar();
                }
            }

            if (String.IsNullOrEmpty(token))
            {
                return null;
            }
            else
            {
                GrammarSymbolType tokenType = GetGrammarSymbolType(token);
                return new ExpTokenGrammarSymbol()
                {
                    Index = myIndex++,
                    Position = position,
                    Definition = token,
                    Type = tokenType
                };
            }
        }

        /// <summary>
        /// Symbols in supportedSymbols without a case here, namely ^ ' $ " \ and %, map to
        /// Undefined but are still emitted as grammar-symbol tokens.
        /// </summary>
        private GrammarSymbolType GetGrammarSymbolType(string tokenExpression)
        {
            if (tokenExpression == listSeparator)
            {
                return GrammarSymbolType.Comma;
            }

            switch (tokenExpression)
            {
                case "+":
                    return GrammarSymbolType.Plus;
                case "-":
                    return GrammarSymbolType.Minus;
                case "*":
                    return GrammarSymbolType.Multiply;
                case "/":
                    return GrammarSymbolType.Divide;
                case "=":
                    return GrammarSymbolType.Equals;
                case "!=":
                    return GrammarSymbolType.NotEquals;
                case ">=":
                    return GrammarSymbolType.GreaterEquals;
                case ">":
                    return GrammarSymbolType.Greater;
                case "<=":
                    return GrammarSymbolType.LessEquals;
                case "<":
                    return GrammarSymbolType.Less;
                case "&":
                    return GrammarSymbolType.And;
                case "|":
                    return GrammarSymbolType.Or;
                case "!":
                    return GrammarSymbolType.Not;
                case ".":
                    return GrammarSymbolType.Dot;
                case ",":
                    return GrammarSymbolType.Comma;
                case "(":
                    return GrammarSymbolType.OpenParenthesis;
                case ")":
                    return GrammarSymbolType.ClosedParenthesis;
                case ":":
                    return GrammarSymbolType.Collon;
                case "?":
                    return GrammarSymbolType.QuestionMark;
                case ";":
                    return GrammarSymbolType.Semicollon;
                case "[":
                    return GrammarSymbolType.OpenSquareBracket;
                case "]":
                    return GrammarSymbolType.ClosedSquareBracket;
                default:
                    return GrammarSymbolType.Undefined;
            } 
        }
    }
}
