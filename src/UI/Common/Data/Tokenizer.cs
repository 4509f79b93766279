/*
 * Splits an expression string into a list of typed tokens (literals, names, numbers, grammar
 * symbols and invalid fragments) by walking a shared Parser cursor. Tokenize tries each token
 * reader in a fixed order at the current position. Each reader either consumes text and returns a
 * token, or returns null so the next reader can try. When UseRecognizer is set, a NameRecognizer
 * result competes with the plain name and number readers, and the longer match wins. Every token
 * gets a running Index from myIndex and a source Position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UI.Common.Data.Interfaces;
using Parser = CommonUtility.Parser;

namespace UI.Common.Data
{
    public class Tokenizer : ITokenizer
    {
        /// <summary>
        /// Cursor over the input text, shared by every reader; readers move it forward or rewind it
        /// with SetPos.
        /// </summary>
        private Parser myParser;
        /// <summary>
        /// Sequence number for the next token; each successful reader post-increments it.
        /// </summary>
        private int myIndex;
        private NameRecognizer myNameRecognizer;

        /// <summary>
        /// Only symbols in this set become grammar symbol tokens; anything else falls through to an
        /// invalid token.
        /// </summary>
        private readonly HashSet<string> supportedSymbols = new HashSet<string>()
        {
            "+", "-", "*", "/", "=", "<", ">", ">=", "<=", "!", "!=", "(", ")", ",", ".", "?", ":", "^", "'", ";",  "&","|", "$", "\"","\\", "%", "[", "]" ,
        };
        /// <summary>
        /// Compared before the switch in GetGrammarSymbolType, so this text always maps to Comma.
        /// </summary>
        private string listSeparator = ",";
        //====================================================================
        public Tokenizer(string text, bool useRecognizer = false)
        {
            this.myParser = new Parser(text);
            this.myNameRecognizer = new NameRecognizer();
            this.UseRecognizer = useRecognizer;
        }

        //--------------------------------------------------------------------
        public bool UseEscapeChar { get; set; }

        /// <summary>
        /// When true, Tokenize asks the NameRecognizer before the plain name reader.
        /// </summary>
        public bool UseRecognizer { get; set; }

        //--------------------------------------------------------------------
        public List<IExpToken> Tokenize()
        {
            var result = new List<IExpToken>();

            // Each pass adds exactly one token; the invalid reader at the end is the fallback that
            // always returns one.
            while (!myParser.IsEOS(true))
            {
                // Literals go first, so quoted text is read whole before the name or symbol
                // readers see its characters.
                IExpToken currentToken = GetLiteralToken();
                if (currentToken != null)
                {
                    result.Add(currentToken);
                    continue;
                }

                if (UseRecognizer)
                {
                    currentToken = GetKnownNameOrOtherToken();
                    if (currentToken != null)
                    {
                        result.Add(currentToken);
                        continue;
                    }
                }

                currentToken = GetNameToken();
                if (currentToken != null)
                {
                    result.Add(currentToken);
                    continue;
                }

                // Numbers come after names, so text the name reader accepts is never read as a
                // number.
                currentToken = GetNumericToken();
                if (currentToken != null)
                {
                    result.Add(currentToken);
                    continue;
                }

                currentToken = GetGrammarSymbolToken();
                if (currentToken != null)
                {
                    result.Add(currentToken);
                    continue;
                }

                currentToken = GetInvalidToken();
                result.Add(currentToken);
            }

            return result;
        }

        //--------------------------------------------------------------------
        private IExpToken GetKnownNameOrOtherToken()
        {
            myParser.SkipBlanks();
            IExpToken currentToken = null;
            int begin = myParser.GetPos();
            int eventualEnd = begin;

            // The recognizer status decides whether any token is produced here; Invalid skips
            // straight to rewinding to begin and returning null.
            NameRecognitionResult nrr = myNameRecognizer.Recognize(myParser);
            if (nrr.Status != NameRecognitionStatus.Invalid)
            {
                IExpToken alternateCurrentToken = null;
                int recognizedLen = nrr.RecognizedString.Length;

                if (nrr.Status == NameRecognitionStatus.Complete)
                {
                    currentToken = new ExpTokenName()
                    {
                        Index = myIndex,
                        Position = begin,
                        Definition = nrr.RecognizedString,
                        Value = nrr.RecognizedString
                    };
                }
                else if (nrr.Status == NameRecognitionStatus.Unfinished)
                {
                    currentToken = new ExpTokenUnfinished()
                    {
                        Index = myIndex,
                        Position = begin,
                        Definition = nrr.RecognizedString,
                        Value = nrr.RecognizedString
                    };
                }

                // Rewind so the plain name reader sees the same text; its token replaces the
                // recognized one when its Definition is at least as long.
                myParser.SetPos(begin);
                alternateCurrentToken = GetNameToken();
                if (alternateCurrentToken != null && alternateCurrentToken.Definition.Length >= nrr.RecognizedString.Length)
                {
                    currentToken = alternateCurrentToken;
                    eventualEnd = myParser.GetPos();
                }

                // GetNameToken advanced myIndex, so step it back to keep every candidate on the
                // same Index.
                if (alternateCurrentToken != null)
                    --myIndex;

                myParser.SetPos(begin);
                // The number reader gets the same chance; its length is compared against the
                // recognized text with surrounding blanks trimmed.
                alternateCurrentToken = GetNumericToken();
                if (alternateCurrentToken != null && alternateCurrentToken.Definition.Length >= nrr.RecognizedString.Trim().Length)
                {
                    currentToken = alternateCurrentToken;
                    eventualEnd = myParser.GetPos();
                }

                // For the chosen candidate, the next index is one past its Index and the parser
                // end is its Position plus its Definition length, e.g. Position 4 and Definition
                // abc give end 7.
                if (currentToken != null)
                {
                    myIndex = currentToken.Index + 1;
                    eventualEnd = currentToken.Position + currentToken.Definition.Length;
                }
            }

            // Leave the parser just after the chosen token, or at begin when nothing was chosen,
            // so Tokenize can fall through to the other readers.
            myParser.SetPos(eventualEnd);
            return currentToken;
        }

        //--------------------------------------------------------------------
        private IExpToken GetInvalidToken()
        {
            // Takes whatever the parser gives as the next raw token, so unreadable text still
            // appears in the output with its position.
            myParser.SkipBlanks();
            int cut_left = myParser.GetPos();
            string def = myParser.GetToken(false);

            return new ExpTokenInvalid()
            {
                Definition = def,
                Index = this.myIndex++,
                Position = cut_left,
                Value = def
            };
        }

        //--------------------------------------------------------------------
        private IExpToken GetLiteralToken()
        {
            myParser.SkipBlanks();
            int cut_left = myParser.GetPos();
            char myDelimiter;

            // Only a single or double quote starts a literal, and that quote is passed on as the
            // delimiter to read up to.
            if (myParser.PeekChar(true) == '\'')
                myDelimiter = '\'';
            else if (myParser.PeekChar(true) == '\"')
                myDelimiter = '\"';
            else
                return null;

            string s = UseEscapeChar ? myParser.GetStringEsc(myDelimiter, '\\', true) :  myParser.GetString(myDelimiter, true);
            // A null read turns all remaining content into one invalid token whose Definition is
            // prefixed with the opening quote.
            if (s == null)
            {
                s = myParser.GetRemainingContent(true);

                return new ExpTokenInvalid()
                {
                    Definition = string.Format("{0}{1}", myDelimiter, s),
                    Value = s,
                    Index = this.myIndex++,
                    Position = cut_left
                };
            }

            // Definition wraps the value in the delimiter again, e.g. Value abc with a single
            // quote gives Definition 'abc'.
            return new ExpTokenLiteral()
            {
                Definition = string.Format("{0}{1}{0}", myDelimiter, s), 
                Value = s,
                Index = this.myIndex++,
                Position = cut_left
            };
        }

        //--------------------------------------------------------------------
        private IExpToken GetNameToken()
        {
            myParser.SkipBlanks();
            int cut_left = myParser.GetPos();
            string def = myParser.GetNameToken(false);
            // Null or empty means no name starts here, leaving the next reader to try.
            if (string.IsNullOrEmpty(def))
                return null;

            return new ExpTokenName()
            {
                Index = this.myIndex++,
                Position = cut_left,
                Definition = def,
                Value = def
            };
        }

        //--------------------------------------------------------------------
        private IExpToken GetNumericToken()
        {
            // A leading sign is refused so that + and - become Plus or Minus symbols, e.g. -5
            // gives the tokens - and 5.
            if (myParser.IsNextChar('-', true, true) || myParser.IsNextChar('+', true, true)) return null;
            myParser.SkipBlanks();
            int cut_left = myParser.GetPos();
            string def = myParser.GetFloat(false);
            double number;
            // Parsed with the invariant culture, so 1.5 means one and a half whatever the machine
            // locale; on failure the reader rewinds to cut_left.
            bool isNumber = Double.TryParse(def, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
            if (!isNumber)
            {
                myParser.SetPos(cut_left);
                return null;
            }

            return new ExpTokenNumeric()
            {
                Index = this.myIndex++,
                Position = cut_left,
                Definition = def,
                Value = number
            };
        }

        //--------------------------------------------------------------------
        private IExpToken GetGrammarSymbolToken()
        {
            // Unlike the other readers, Position is taken before blanks are skipped, so it can
            // point at leading whitespace.
            int cut_left = myParser.GetPos();
            myParser.SkipBlanks();
            string def = myParser.GetSymbolToken(false);
            if (!supportedSymbols.Contains(def)) return null;
            // A single <, > or ! absorbs a following = into a two-character operator, e.g. ! then
            // = becomes != and maps to NotEquals.
            if (def == "<" || def == ">" || def == "!")
                if (myParser.PeekChar() == '=') def = def + myParser.GetChar();
            if (string.IsNullOrEmpty(def))
                return null;
            var symbolType = GetGrammarSymbolType(def);
            return new ExpTokenGrammarSymbol()
            {
                Index = this.myIndex++,
                Position = cut_left,
                Definition = def,
                Type = symbolType
            };
        }

        //--------------------------------------------------------------------
        private GrammarSymbolType GetGrammarSymbolType(string tokenExpression)
        {
            if (tokenExpression == listSeparator)
                return GrammarSymbolType.Comma;

            // Symbols in the supported set that have no case here, such as ^, %, $ or quotes, get
            // Undefined.
            switch (tokenExpression)
            {
                case "+": return GrammarSymbolType.Plus;
                case "-": return GrammarSymbolType.Minus;
                case "*": return GrammarSymbolType.Multiply;
                case "/": return GrammarSymbolType.Divide;
                case "=": return GrammarSymbolType.Equals;
                case "!=": return GrammarSymbolType.NotEquals;
                case ">=": return GrammarSymbolType.GreaterEquals;
                case ">": return GrammarSymbolType.Greater;
                case "<=": return GrammarSymbolType.LessEquals;
                case "<": return GrammarSymbolType.Less;
                case "&": return GrammarSymbolType.And;
                case "|": return GrammarSymbolType.Or;
                case "!": return GrammarSymbolType.Not;
                case ".": return GrammarSymbolType.Dot;
                case ",": return GrammarSymbolType.Comma;
                case "(": return GrammarSymbolType.OpenParenthesis;
                case ")": return GrammarSymbolType.ClosedParenthesis;
                case ":": return GrammarSymbolType.Collon;
                case "?": return GrammarSymbolType.QuestionMark;
                case ";": return GrammarSymbolType.Semicollon;
                case "[": return GrammarSymbolType.OpenSquareBracket;
                case "]": return GrammarSymbolType.ClosedSquareBracket;
                default: return GrammarSymbolType.Undefined;
            }
        }
    }
}
