/*
 * Recognizes a symbol name at the parser's current position in an expression and reports it as a
 * NameRecognitionResult whose status is Complete, Unfinished (the text so far could still grow
 * into a name) or Invalid. There are two ways in. The quick path, RecognizeQuick and its helpers,
 * works only from the shape of the characters: an optional bracketed currency before and after, a
 * form chosen by the first character, and an optional ':' second leg. The dictionary path,
 * Recognize, looks up definitions from SymbolRootManager by the leading text, tries each one
 * through Match and keeps the longest result that is not Invalid. Many helpers save the position
 * with GetPos and restore it with SetPos on failure, so that a caller can try another form from
 * the same start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonUtility;

namespace JaltaZa.Implementation.ExpressionTokens
{
    /// <summary>
    /// Has no instance fields. The only field is a static read-only set of month letters, so the
    /// recognition methods depend only on the Parser passed in and, for the dictionary path, on
    /// SymbolRootManager.Instance.
    /// </summary>
    public class SymbolNameRecognizer : INameRecognizer
    {
        public NameRecognitionResult Recognize(string expression)
        {
            // Wraps the raw expression in a new Parser and hands it to the dictionary-based
            // Recognize. The quick path is not reached from this entry point.
            Parser parser = new Parser(expression);
            return Recognize(parser);
        }

        /// <summary>
        /// Attempt to recognize a symbol name without checking against data dictionary
        /// </summary>
        public NameRecognitionResult RecognizeQuick(Parser parser)
        {
            // Stays null unless a leading '[' was seen. A non-null value later makes an incomplete
            // body count as Unfinished instead of Invalid.
            NameRecognitionResult currencyResult = null;

            // Saved so that an Invalid currency prefix can rewind to where the name began.
            int startPos = parser.GetPos();
            string beginCurrency = string.Empty;
            if (parser.PeekChar() == '[')
                currencyResult = RecognizeCurrency(parser);
            if (currencyResult != null)
            {
                if (currencyResult.Status == NameRecognitionStatus.Invalid)
                {
                    // Rewinds, then returns the Invalid currency result with its empty text.
                    parser.SetPos(startPos);
                    return currencyResult;
                }
                else if (currencyResult.Status == NameRecognitionStatus.Unfinished)
                    return currencyResult;
                else
                    beginCurrency = currencyResult.RecognizedString;
            }

            // Dispatches on the first character of the body: '%', '$', 'O', 'B' or the generic
            // form.
            NameRecognitionResult anyResult = RecognizeQuickAnything(parser);
            NameRecognitionResult endCurrencyResult = null;
            string endCurrency = string.Empty;

            // A body that is not Complete skips the ':' second-leg check. It can still take a
            // trailing currency, and that currency then sets the final status.
            if (anyResult.Status != NameRecognitionStatus.Complete)
            {
                // Example: "[USD]" followed by '+'. The generic body reads nothing and is Invalid,
                // so the result becomes "[USD]" with status Unfinished, a prefix still waiting for
                // its symbol.
                if (currencyResult != null)
                    anyResult.Status = NameRecognitionStatus.Unfinished;

                if (parser.PeekChar() == '[')
                    endCurrencyResult = RecognizeCurrency(parser);

                if (endCurrencyResult != null)
                {
                    // The suffix's status replaces the body's, whatever the body's status was.
                    anyResult.Status = endCurrencyResult.Status;
                    endCurrency = endCurrencyResult.RecognizedString;
                }

                // The prefix and suffix text are placed around the body text even when either one
                // is empty.
                anyResult.RecognizedString = beginCurrency + anyResult.RecognizedString + endCurrency;
                return anyResult;
            }
            else if (parser.PeekChar(false) == ':')
            {
                parser.SkipChar();
                // This is the position just after the ':'. It is kept so that a failed second leg
                // can be undone.
                int spreadEndPos = parser.GetPos();
                // The second leg is scanned with the looser RecognizeQuickSpreadEnd, which also
                // accepts '-' and '='.
                NameRecognitionResult spreadEndResult = RecognizeQuickSpreadEnd(parser);
                if (spreadEndResult.Status != NameRecognitionStatus.Invalid)
                    anyResult = new NameRecognitionResult(string.Format("{0}:{1}", anyResult.RecognizedString, spreadEndResult.RecognizedString), spreadEndResult.Status);
                else
                {
                    // When the second leg is Invalid, the text keeps its trailing ':' and is
                    // marked Unfinished. The rewind undoes the stopping character that
                    // RecognizeQuickSpreadEnd consumed without keeping it.
                    anyResult = new NameRecognitionResult(string.Format("{0}:", anyResult.RecognizedString), NameRecognitionStatus.Unfinished);
                    parser.SetPos(spreadEndPos);
                }
            }

            // A trailing currency is also accepted after a Complete body, with or without a second
            // leg.
            if (parser.PeekChar() == '[')
                endCurrencyResult = RecognizeCurrency(parser);

            if (endCurrencyResult != null)
            {
                anyResult.Status = endCurrencyResult.Status;
                endCurrency = endCurrencyResult.RecognizedString;
            }

            anyResult.RecognizedString = beginCurrency + anyResult.RecognizedString + endCurrency;
            return anyResult;
        }

        /// <summary>
        /// Consumes the '[' and then copies characters as GetChar returns them, up to and including
        /// the first ']'. The text between the brackets is not checked, so any characters are
        /// accepted. Reaching the end of the input first gives Unfinished with everything read so
        /// far.
        /// </summary>
        public static NameRecognitionResult RecognizeCurrency(Parser parser)
        {
            int startPos = parser.GetPos();

            // If the opening bracket can't be skipped, the result is Invalid and nothing else is
            // read.
            if (!parser.SkipChar('[', false, true))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            StringBuilder currencyBuilder = new StringBuilder();
            currencyBuilder.Append("[");
            while (!parser.IsEOS())
            {
                char c = parser.GetChar();
                currencyBuilder.Append(c);
                if (c == ']')
                    return new NameRecognitionResult(currencyBuilder.ToString(), NameRecognitionStatus.Complete);
            }

            return new NameRecognitionResult(currencyBuilder.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Chooses a recognizer by the first character. The '%' and '$' forms are final even when
        /// their result is Invalid. The 'O' and 'B' forms fall back to the generic form when they
        /// fail.
        /// </summary>
        public NameRecognitionResult RecognizeQuickAnything(Parser parser)
        {
            int startPos = parser.GetPos();

            // The check is case-sensitive here, so a lower-case 'o' or 'b' goes straight to the
            // generic form, even though the option and treasury helpers themselves accept either
            // case.
            char firstChar = parser.PeekChar(false);
            NameRecognitionResult res;
            // %
            if (firstChar == '%')
            {
                res = RecognizeQuickFuture(parser);
                return res;
            }

            // $
            if (firstChar == '$')
            {
                res = RecognizeQuickIndex(parser);
                return res;
            }

            // O
            if (firstChar == 'O')
            {
                // Example: "OIL" has no ':' after the 'O'. RecognizeQuickStockOptions returns
                // Invalid, and the text is then read as a generic name "OIL".
                res = RecognizeQuickStockOptions(parser);
                if (res.Status != NameRecognitionStatus.Invalid)
                    return res;
            }
            else if (firstChar == 'B')
            {
                res = RecognizeQuickTreasury(parser);
                if (res.Status != NameRecognitionStatus.Invalid)
                    return res;
            }

            // Rewinds to the start before the generic attempt, so nothing an O or B helper read
            // leaks into the generic name.
            parser.SetPos(startPos);
            res = RecognizeQuickGeneric(parser);
            return res;

        }

        /// <summary>
        /// Takes an optional leading '%' and then a generic name, and keeps the generic status only
        /// when it is Complete.
        /// </summary>
        public NameRecognitionResult RecognizeQuickFuture(Parser parser)
        {
            StringBuilder nameBuilder = new StringBuilder();

            if (parser.PeekChar(false) == '%')
            {
                parser.SkipChar();
                nameBuilder.Append("%");
            }
            NameRecognitionResult nameRes = RecognizeQuickGeneric(parser);
            // Invalid only when neither the '%' nor the name produced any text. A lone "%"
            // followed by '+' gives "%" with status Unfinished.
            if (string.IsNullOrEmpty(nameRes.RecognizedString) && string.IsNullOrEmpty(nameBuilder.ToString()))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            nameBuilder.Append(nameRes.RecognizedString);
            if (nameRes.Status == NameRecognitionStatus.Complete)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Requires a leading '$'. Once the '$' has been consumed, the result is never Invalid: a
        /// bare "$" with nothing usable after it is Unfinished.
        /// </summary>
        public NameRecognitionResult RecognizeQuickIndex(Parser parser)
        {
            int startPos = parser.GetPos();
            if (!parser.SkipChar('$', false))
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            StringBuilder nameBuilder = new StringBuilder();
            nameBuilder.Append("$");
            NameRecognitionResult nameRes = RecognizeQuickGeneric(parser);
            nameBuilder.Append(nameRes.RecognizedString);
            if (nameRes.Status == NameRecognitionStatus.Complete)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Requires the letter O in either case, immediately followed by ':', and then a generic
        /// name. The letter is kept as typed. "O:" with no valid name after it gives "O:" with
        /// status Unfinished.
        /// </summary>
        public NameRecognitionResult RecognizeQuickStockOptions(Parser parser)
        {
            StringBuilder nameBuilder = new StringBuilder();
            int startPos = parser.GetPos();

            if (parser.PeekChar(false).ToString().ToUpper() != "O")
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
            // The letter is consumed before the ':' test, which is why the failure path below
            // rewinds to the start.
            nameBuilder.Append(parser.GetChar(false));

            if (!parser.SkipChar(':', false))
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
            nameBuilder.Append(":");

            NameRecognitionResult nameRes = RecognizeQuickGeneric(parser);
            nameBuilder.Append(nameRes.RecognizedString);
            if (nameRes.Status == NameRecognitionStatus.Complete)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Same shape as the option form, with the letter B: the letter in either case, ':' at
        /// once, then a generic name. A failure before the name rewinds and returns Invalid.
        /// </summary>
        public NameRecognitionResult RecognizeQuickTreasury(Parser parser)
        {
            StringBuilder nameBuilder = new StringBuilder();
            int startPos = parser.GetPos();

            if (parser.PeekChar(false).ToString().ToUpper() != "B")
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
            nameBuilder.Append(parser.GetChar(false));

            if (!parser.SkipChar(':', false))
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
            nameBuilder.Append(":");

            NameRecognitionResult nameRes = RecognizeQuickGeneric(parser);
            nameBuilder.Append(nameRes.RecognizedString);
            if (nameRes.Status == NameRecognitionStatus.Complete)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Grammar: a symbol text, optionally followed by either '-' and a non-numeric second text,
        /// or a space, an exchange text and then an optional '=' session or '-' suffix. The '-'
        /// suffix may itself be followed by '=' and a session. Each part is read by
        /// RecognizeQuickSymbolText, which stops at spaces, '-' and '=', so the connecting
        /// character is left for this method to test.
        /// </summary>
        public NameRecognitionResult RecognizeQuickGeneric(Parser parser)
        {
            StringBuilder nameBuilder = new StringBuilder();

            NameRecognitionResult symbolRes = RecognizeQuickSymbolText(parser, true);
            // A first part that is not Complete is returned unchanged, for example "ES:" (ending
            // in a special character) or an empty Invalid result.
            if (symbolRes.Status != NameRecognitionStatus.Complete)
                return symbolRes;
            nameBuilder.Append(symbolRes.RecognizedString);
            // Only a space or '-' directly after the first part continues the name. Otherwise the
            // first part alone is the Complete result.
            if ((parser.PeekChar(false) != ' ') && (parser.PeekChar(false) != '-'))
                return symbolRes;
            char appendix = parser.GetChar(false);

            // check for spread    
            if (appendix == '-')
            {
                // Pure numbers are refused for this leg, so "ES-5" is Invalid as a whole name
                // instead of a two-part name.
                symbolRes = RecognizeQuickSymbolText(parser, false);
                if (symbolRes.Status == NameRecognitionStatus.Invalid)
                    return symbolRes;
                nameBuilder.Append(appendix);
                nameBuilder.Append(symbolRes.RecognizedString);
                // The two-part name takes the second leg's status, Complete or Unfinished.
                return new NameRecognitionResult(nameBuilder.ToString(), symbolRes.Status);
            }

            // check for exchange extension -F or -E
            symbolRes = RecognizeQuickSymbolText(parser, true);
            // The space is appended before the exchange text is checked. "ES +" therefore yields
            // "ES " with status Unfinished.
            nameBuilder.Append(appendix);
            if (symbolRes.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            if (symbolRes.Status == NameRecognitionStatus.Unfinished)
            {
                nameBuilder.Append(symbolRes.RecognizedString);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            }

            nameBuilder.Append(symbolRes.RecognizedString);
            // After a complete exchange text, only '=' or '-' can extend the name further.
            if ((parser.PeekChar(false) != '=') && (parser.PeekChar(false) != '-'))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            // check for session extension "=I" or "-30MIN"
            appendix = parser.GetChar();
            if (appendix == '=')
            {
                nameBuilder.Append('=');
                // The session text may be numeric. If it is Invalid, the name is returned with its
                // trailing '=' and marked Unfinished.
                symbolRes = RecognizeQuickSymbolText(parser, true);
                if (symbolRes.Status == NameRecognitionStatus.Invalid)
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                nameBuilder.Append(symbolRes.RecognizedString);
                return new NameRecognitionResult(nameBuilder.ToString(), symbolRes.Status);
            }

            // "KCN1-F-30MIN"
            symbolRes = RecognizeQuickSymbolText(parser, false);
            if (symbolRes.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            if (symbolRes.Status == NameRecognitionStatus.Unfinished)
            {
                // The '-' is only added once the text after it is usable. An Invalid tail leaves
                // the name without the dash, but with status Unfinished.
                nameBuilder.Append('-');
                nameBuilder.Append(symbolRes.RecognizedString);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            }

            nameBuilder.Append('-');
            nameBuilder.Append(symbolRes.RecognizedString);
            if (parser.PeekChar(false) != '=')
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            // A '=' after the time suffix starts a session text, which follows the same rule as
            // the session branch above.
            parser.GetChar(false); //skip =
            symbolRes = RecognizeQuickSymbolText(parser, true);
            if (symbolRes.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            nameBuilder.Append('=');
            nameBuilder.Append(symbolRes.RecognizedString);
            return new NameRecognitionResult(nameBuilder.ToString(), symbolRes.Status);
        }

        /// <summary>
        /// Collects a run of supported characters, meaning symbol characters plus '-' and '='. The
        /// result is Complete when the run ends in a name character and Unfinished when it ends in
        /// a special or appendix character, as in "NQ-".
        /// </summary>
        public NameRecognitionResult RecognizeQuickSpreadEnd(Parser parser)
        {
            StringBuilder spreadEnd = new StringBuilder();
            bool stoppedOnChar = false;
            // GetChar consumes the character that ends the loop, even though it is not appended to
            // the run.
            while (!parser.IsEOS())
            {
                char c = parser.GetChar();
                if (!IsSupportedChar(c))
                {
                    stoppedOnChar = true;
                    break;
                }
                spreadEnd.Append(c);
            }
            string res = spreadEnd.ToString();

            // An empty run is Invalid. The caller rewinds past the stopping character that was
            // consumed.
            if (string.IsNullOrEmpty(res))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            if (IsSymbolNameChar(res[res.Length - 1]))
            {
                // When the loop stopped on a character, GetChar consumed it. Stepping back one leaves
                // that position for the caller when the collected text ends in a name character.
                if (stoppedOnChar)
                    parser.SetPos(parser.GetPos() - 1);
                return new NameRecognitionResult(res, NameRecognitionStatus.Complete);
            }

            return new NameRecognitionResult(res, NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Wider than IsSymbolChar because it also admits the '-' and '=' connectors. Only the
        /// second-leg scan uses it.
        /// </summary>
        public bool IsSupportedChar(char c)
        {
            if (IsSymbolChar(c) || IsAppendixChar(c))
                return true;
            return false;
        }

        /// <summary>
        /// The set IsMonth tests against, after upper-casing, so lower-case letters are matched as
        /// well.
        /// </summary>
        private static readonly HashSet<Char> myMonthLetters = new HashSet<Char>() { 'F', 'G', 'H', 'J', 'K', 'M', 'N', 'Q', 'U', 'V', 'X', 'Z' };

        public bool IsSymbolChar(char c)
        {
            return IsSymbolNameChar(c) || IsSymbolSpecialChar(c);
        }

        /// <summary>
        /// '!' and '#' are in both this set and the name set. RecognizeQuickSymbolText tests this
        /// set first outside the first-character position, so there they act as special characters.
        /// </summary>
        public bool IsSymbolSpecialChar(char c)
        {

            if (c == '&' || c == ':' || c == '\\' || c == '@' || c == '!' || c == '#')
                return true;
            return false;
        }

        public bool IsSymbolNameChar(char c)
        {
            // char.IsLetterOrDigit also accepts Unicode letters and digits outside ASCII.
            if (char.IsLetterOrDigit(c) || c == '!' || c == '%' || c == '_' || c == '#' || c == ';')
                return true;
            return false;
        }

        public bool IsAppendixChar(char c)
        {
            if (c == '-' || c == '=')
                return true;
            return false;
        }

        /// <summary>
        /// Scans one symbol text. The first character, and the character after every special
        /// character, must be a name character. This means special characters can neither lead the
        /// text nor appear twice in a row. Example: "A&amp;&amp;B" stops after "A&amp;" and,
        /// because it ends in '&amp;', gives Unfinished. "A!!" is read as 'A', special '!', name
        /// '!', and is Complete.
        /// </summary>
        public NameRecognitionResult RecognizeQuickSymbolText(Parser parser, bool isPureNumberAllowed)
        {
            StringBuilder nameBuilder = new StringBuilder();
            bool isFirstDecide = true;

            while (!parser.IsEOS())
            {
                // The test runs at the top of each pass, so it fires only while the collected text
                // is exactly "agg@" in any case. The input is then copied as it stands up to and
                // including the next ']', without checking any character class.
                if (nameBuilder.ToString().Equals("agg@", StringComparison.OrdinalIgnoreCase))
                {
                    while (!parser.IsEOS())
                    {
                        char ch = parser.GetChar(false);
                        nameBuilder.Append(ch);
                        if (ch == ']')
                            break;
                    }
                    // End of the input during or right after the bracket copy ends the scan with
                    // the text collected so far.
                    if (parser.IsEOS())
                        break;
                }

                char c = parser.GetChar(false);
                if (isFirstDecide)
                { // First decide, allow symbol name or symbol special, depends upon user's expression
                    // A name character here clears the first-position flag. The following special
                    // character sets it again.
                    if (IsSymbolNameChar(c))
                    {
                        isFirstDecide = false;
                        nameBuilder.Append(c);
                        continue;
                    }
                    else
                    {
                        // Steps back so that the rejected character stays in the input for
                        // whatever is parsed next.
                        parser.SetPos(parser.GetPos() - 1);
                        break;
                    }
                }

                // Second decide, test special char first
                if (IsSymbolSpecialChar(c))
                {
                    isFirstDecide = true;
                    nameBuilder.Append(c);
                }
                else if (IsSymbolNameChar(c))
                {
                    nameBuilder.Append(c);
                }
                else
                {
                    // Same step-back as above, for a character that is neither special nor a name
                    // character.
                    parser.SetPos(parser.GetPos() - 1);
                    break;
                }
            }
            string symbolText = nameBuilder.ToString();
            // Nothing collected means Invalid, for example when the first character is '-' or a
            // space.
            if (string.IsNullOrEmpty(symbolText))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            double d;
            // double.TryParse uses the current culture and the default float styles, so text such
            // as "30" or "1E5" counts as a pure number and is refused when numbers are not
            // allowed.
            if (!isPureNumberAllowed && double.TryParse(symbolText, out d))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            // Text that ends in a special character, such as "ES:", is Unfinished because it needs
            // another name character to be complete.
            if (IsSymbolNameChar(symbolText[symbolText.Length - 1]))
                return new NameRecognitionResult(symbolText, NameRecognitionStatus.Complete);

            return new NameRecognitionResult(symbolText, NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Matches against the definitions registered for the leading root. Each definition is
        /// tried from the same start position.
        /// </summary>
        public NameRecognitionResult Recognize(Parser parser)
        {
            try
            {
                int startPos = parser.GetPos();
                NameRecognitionResult res = new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                // The root is the text ahead of the first space. Empty text means there is nothing
                // to look up, so the result is Invalid.
                string root = parser.PeekUpToDelimiter(' ', true);
                if (string.IsNullOrEmpty(root))
                    return res;
                // Peek the symbol up to first appendix and ignore whitespaces
                NameRecognitionResult matchRes;
                // Definitions are tried in the order GetSymbolDefinition returns them. A later
                // result replaces the kept one only when its text is strictly longer, so among
                // results of equal length the first one stays, whether it is Complete or
                // Unfinished.
                foreach (SymbolDefinition definition in SymbolRootManager.Instance.GetSymbolDefinition(root))
                {
                    parser.SetPos(startPos);
                    matchRes = Match(definition, parser);
                    if (matchRes.Status != NameRecognitionStatus.Invalid)
                    {
                        if (res.Status == NameRecognitionStatus.Invalid)
                            res = matchRes;
                        else if (matchRes.RecognizedString.Length > res.RecognizedString.Length)
                            res = matchRes;
                    }
                }
                return res;
            }
            catch (Exception)
            {
                // Any exception raised by the lookup or by the parser turns into an Invalid result
                // with empty text.
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
        }

        /// <summary>
        /// Tries the spread form and the plain form from the same start. The spread result is used
        /// when the plain form is Invalid, or when it is longer, or equally long and Complete; the
        /// parser then moves to the spread's end.
        /// </summary>
        private NameRecognitionResult Match(SymbolDefinition symbolDefinition, Parser parser)
        {
            int startPos = parser.GetPos();
            // The spread form is tried first. Its end position is stored so the parser can be
            // moved back to it if the spread result wins.
            NameRecognitionResult spreadRes = MatchSpread(symbolDefinition, parser);
            NameRecognitionResult symbolRes = new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            int spreadPos = parser.GetPos();

            parser.SetPos(startPos);
            // A Spread definition has no plain form, so only the spread attempt can match it.
            // Types not listed here also leave the plain result Invalid.
            switch (symbolDefinition.Type)
            {
                case SymbolType.Future:
                    symbolRes = MatchFuture(symbolDefinition, parser);
                    break;
                case SymbolType.FutureOption:
                    symbolRes = MatchFutureOptions(symbolDefinition, parser);
                    break;
                case SymbolType.Spread:
                    break;
            }
            if (spreadRes.Status != NameRecognitionStatus.Invalid)
            {
                if (symbolRes.Status == NameRecognitionStatus.Invalid ||
                    (spreadRes.RecognizedString.Length > symbolRes.RecognizedString.Length) ||
                    (spreadRes.RecognizedString.Length == symbolRes.RecognizedString.Length && spreadRes.Status == NameRecognitionStatus.Complete))
                {
                    parser.SetPos(spreadPos);
                    symbolRes = spreadRes;
                }
            }

            // When neither form matched, the parser is put back at the start for the next
            // definition.
            if (symbolRes.Status == NameRecognitionStatus.Invalid)
                parser.SetPos(startPos);
            return symbolRes;
        }

        /// <summary>
        /// Reads the first leg with a required space between root and contract, then ':', then a
        /// second leg written without that space. The exchange extension is taken from the first
        /// leg's definition.
        /// </summary>
        private NameRecognitionResult MatchSpread(SymbolDefinition symbolDefinition, Parser parser)
        {
            int startPos = parser.GetPos();

            StringBuilder nameBuilder = new StringBuilder();

            NameRecognitionResult spreadBegin = MatchFutureSymbolName(symbolDefinition, parser, false);
            if (spreadBegin.Status == NameRecognitionStatus.Unfinished || spreadBegin.Status == NameRecognitionStatus.Invalid)
                return spreadBegin;
            nameBuilder.Append(spreadBegin.RecognizedString);
            // Example: a first leg such as a root plus a month code at the end of the input is
            // Unfinished while it waits for ':'.
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            if (!parser.SkipChar(':', false))
            {
                // Rewinds, but the returned Invalid result still carries the first-leg text.
                parser.SetPos(startPos);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            }
            nameBuilder.Append(":");

            NameRecognitionResult spreadEnd = null;
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            // A definition with an empty root and empty extensions. It lets the second leg match
            // as contract text alone, for example a month and a year without a root.
            SymbolDefinition dummyDefinition = new SymbolDefinition
            {
                BareRoot = string.Empty,
                ExchangeExtension = string.Empty,
                SessionExtension = string.Empty,
                Symbol = string.Empty,
                Type = SymbolType.Future
            };
            int spreadEndPos = parser.GetPos();
            spreadEnd = MatchFutureSymbolName(dummyDefinition, parser, true);  // Ignore '&*\.' chars within Spread Appendix

            int newSpreadEndPos = parser.GetPos();
            parser.SetPos(spreadEndPos);
            // Candidate roots are every BareRoot that equals, ignoring case, the same number of
            // characters at the second-leg position, expanded into their definitions. ToList
            // evaluates the query in full before the loop moves the parser.
            foreach (SymbolDefinition definition in SymbolRootManager.Instance.BareRoots.Where(br => string.Equals(parser.PeekLiteral(br.Length, false), br, StringComparison.InvariantCultureIgnoreCase)).SelectMany(br => SymbolRootManager.Instance.GetSymbolDefinition(br)).ToList())
            {
                parser.SetPos(spreadEndPos);
                NameRecognitionResult res = MatchFutureSymbolName(definition, parser, true);
                if (res.Status == NameRecognitionStatus.Complete || res.Status == NameRecognitionStatus.Unfinished)
                {
                    // Only text length is compared. A candidate replaces the current pick, even an
                    // Invalid dummy result that carries text, only when its text is strictly
                    // longer.
                    if (spreadEnd.RecognizedString.Length < res.RecognizedString.Length)
                    {
                        spreadEnd = res;
                        newSpreadEndPos = parser.GetPos(); // This line is just for easy to record where parser required to position
                    }
                }
            }
            // When neither the dummy nor any candidate matched, the whole spread is Invalid and
            // keeps the first-leg text.
            if (spreadEnd.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            parser.SetPos(newSpreadEndPos);

            nameBuilder.Append(spreadEnd.RecognizedString);
            if (spreadEnd.Status == NameRecognitionStatus.Unfinished)
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            // A complete second leg at the end of the input finishes the spread without an
            // exchange extension.
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            NameRecognitionResult exchRes = MatchExchangeExtension(symbolDefinition, parser);
            // A failed extension leaves the spread Complete. MatchExchangeExtension has already
            // rewound its own failed attempt.
            if (exchRes.Status == NameRecognitionStatus.Complete)
                nameBuilder.Append(exchRes.RecognizedString);

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Reads the option contract name, then an optional exchange extension, then an optional
        /// session extension. An extension that was started but cut off by the end of the input
        /// makes the whole result Unfinished.
        /// </summary>
        private NameRecognitionResult MatchFutureOptions(SymbolDefinition symbolDefinition, Parser parser)
        {
            int startPos = parser.GetPos();
            StringBuilder nameBuilder = new StringBuilder();

            NameRecognitionResult symbolRes = MatchFutureOptionsSymbolName(symbolDefinition, parser, false);
            // Only a Complete contract name continues. Unfinished or Invalid is passed up as it
            // is.
            if (symbolRes.Status == NameRecognitionStatus.Invalid || symbolRes.Status == NameRecognitionStatus.Unfinished)
                return symbolRes;
            nameBuilder.Append(symbolRes.RecognizedString);

            NameRecognitionResult exchRes;
            // Test if this is an expression only had index name
            if (!parser.IsEOS(skipWhitespace: true))
                exchRes = MatchExchangeExtension(symbolDefinition, parser);
            else
                return symbolRes;

            // An Invalid exchange extension is skipped silently. It rewinds, so the session test
            // begins at the same place.
            if (exchRes.Status == NameRecognitionStatus.Complete)
                nameBuilder.Append(exchRes.RecognizedString);
            else if (exchRes.Status == NameRecognitionStatus.Unfinished)
            {
                nameBuilder.Append(exchRes.RecognizedString);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            }

            NameRecognitionResult sessionRes;
            if (!parser.IsEOS(skipWhitespace: true))
                sessionRes = MatchSessionExtension(symbolDefinition, parser);
            else
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);

            // An Invalid session extension is likewise ignored, and the name stays Complete.
            if (sessionRes.Status == NameRecognitionStatus.Complete)
                nameBuilder.Append(sessionRes.RecognizedString);
            else if (sessionRes.Status == NameRecognitionStatus.Unfinished)
            {
                nameBuilder.Append(sessionRes.RecognizedString);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            }

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Builds the text as root, one space (unless whitespace is ignored), an optional month
        /// letter with digits, an optional put or call letter, and a strike read by GetNumToken.
        /// </summary>
        private NameRecognitionResult MatchFutureOptionsSymbolName(SymbolDefinition symbolDefinition, Parser parser, bool ignoreWhitespaces)
        {
            StringBuilder nameBuilder = new StringBuilder();

            // Peek future option name
            for (int p = 0; p < symbolDefinition.BareRoot.Length; p++)
            {
                if (parser.IsEOS(skipWhitespace: true))
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                // The root is compared character by character and is case-sensitive, unlike the
                // future form, which uses SkipLiteral.
                if (Equals(symbolDefinition.BareRoot[p], parser.PeekChar(false)))
                    nameBuilder.Append(parser.GetChar(false));
                else
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            }
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            if (!ignoreWhitespaces)
            {
                if (parser.SkipChar(' ', skipWhitespace: true)) // Skip ' ' where expression not start with "S:..."
                {
                    nameBuilder.Append(' ');
                }
                else
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            }
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            // Peek future month
            string future;
            if (IsMonth(parser.PeekChar(skipWhitespace: true)))
            {
                char month = parser.GetChar();
                future = parser.GetInt(false);
                // A month letter with no digits after it makes the result Invalid with empty text.
                // MatchFutureSymbolName instead separates a null result from an empty one.
                if (string.IsNullOrEmpty(future))
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                nameBuilder.Append(month);
                nameBuilder.Append(future);
            }
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            string cpMark = string.Empty;
            // GetLiteral takes the next character. Only P or C, in either case, is added to the
            // text.
            string putCall = parser.GetLiteral(1, false);
            cpMark = putCall;
            if (string.Equals(putCall, "P", StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(cpMark, "C", StringComparison.InvariantCultureIgnoreCase))
                nameBuilder.Append(cpMark);
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            future = parser.GetNumToken(true);
            nameBuilder.Append(future);
            // With no strike, the result is Unfinished at the end of the input or before a
            // non-letter, and Invalid before a letter.
            if (string.IsNullOrEmpty(future))
            {
                if (parser.IsEOS(skipWhitespace: true))
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                if (char.IsLetter(parser.PeekChar()))
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            }

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Reads a future contract name, then an optional exchange extension and session extension.
        /// Only Complete extensions are added. Unfinished and Invalid ones are dropped without
        /// affecting the status.
        /// </summary>
        private NameRecognitionResult MatchFuture(SymbolDefinition symbolDefinition, Parser parser)
        {
            NameRecognitionResult symbolRes = MatchFutureSymbolName(symbolDefinition, parser, false);
            if (symbolRes.Status == NameRecognitionStatus.Unfinished || symbolRes.Status == NameRecognitionStatus.Invalid)
                return symbolRes;

            StringBuilder nameBuilder = new StringBuilder();
            nameBuilder.Append(symbolRes.RecognizedString);

            if (!parser.IsEOS(skipWhitespace: true))
            {
                NameRecognitionResult exchRes = MatchExchangeExtension(symbolDefinition, parser);
                if (exchRes.Status == NameRecognitionStatus.Complete)
                    nameBuilder.Append(exchRes.RecognizedString);
            }
            else
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            if (!parser.IsEOS(skipWhitespace: true))
            {
                NameRecognitionResult sessionRes = MatchSessionExtension(symbolDefinition, parser);
                if (sessionRes.Status == NameRecognitionStatus.Complete)
                    nameBuilder.Append(sessionRes.RecognizedString);
            }
            else
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// After the root and a required space (unless whitespace is ignored), accepts one of three
        /// contract forms: a month letter with an integer, an integer followed by '!', or '#'
        /// followed by F, V or OI in any case.
        /// </summary>
        private static NameRecognitionResult MatchFutureSymbolName(SymbolDefinition symbolDefinition, Parser parser, bool ignoreWhitespaces)
        {
            int startPos = parser.GetPos();
            StringBuilder nameBuilder = new StringBuilder();

            if (!parser.SkipLiteral(symbolDefinition.BareRoot, true, true))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            nameBuilder.Append(symbolDefinition.BareRoot);
            // The end of the input directly after the root gives Unfinished with just the root.
            if (parser.IsEOS(skipWhitespace: false))
                return new NameRecognitionResult(symbolDefinition.BareRoot, NameRecognitionStatus.Unfinished);

            if (!ignoreWhitespaces)
            {
                if (parser.SkipChar(' ', skipWhitespace: true)) // Skip ' ' where expression not start with "S:..."
                {
                    nameBuilder.Append(' ');
                }
                else
                {
                    parser.SetPos(startPos);
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                }
            }

            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);

            string tempString;
            // The month test comes first, so a letter from the month set is always read as a
            // month, never as part of another form.
            if (IsMonth(parser.PeekChar(skipWhitespace: true)))
            {
                char month = parser.GetChar();
                nameBuilder.Append(month);
                tempString = parser.GetInt(false);
                // A null from GetInt is treated as Unfinished, and an empty string as Invalid with
                // a rewind.
                if (tempString == null)
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                else if (tempString == string.Empty)
                {
                    parser.SetPos(startPos);
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                }
                nameBuilder.Append(tempString);
            }
            else if (!string.IsNullOrEmpty(tempString = parser.GetInt(false)))
            {
                nameBuilder.Append(tempString);
                if (parser.IsEOS(skipWhitespace: true))
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                // The integer form needs a '!' right after the number. Without it, the parser
                // rewinds and the result is Invalid, although it keeps the text read so far.
                if (parser.SkipChar('!', skipWhitespace: true))
                    nameBuilder.Append("!");
                else
                {
                    parser.SetPos(startPos);
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                }
            }
            else if (parser.SkipChar('#', skipWhitespace: true))
            {
                nameBuilder.Append('#');
                if (parser.IsEOS(skipWhitespace: true))
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                // The one-letter codes are checked before the two-letter "OI". Each accepted code
                // is appended in the case it was typed.
                if (string.Equals(tempString = parser.PeekLiteral(1, false), "F", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    nameBuilder.Append(tempString);
                }
                else if (string.Equals(tempString = parser.PeekLiteral(1, false), "V", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    nameBuilder.Append(tempString);
                }
                else if (string.Equals(tempString = parser.PeekLiteral(2, false), "OI", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    parser.SkipChar();
                    nameBuilder.Append(tempString);
                }
                else
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            }
            else
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
            }

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Needs '-' and then, character by character and case-sensitively, the definition's
        /// ExchangeExtension. With extension "F", "-F" is Complete and "-E" rewinds and is Invalid.
        /// A definition with no extension rejects any '-'.
        /// </summary>
        private static NameRecognitionResult MatchExchangeExtension(SymbolDefinition symbolDefinition, Parser parser)
        {
            int startPos = parser.GetPos();
            StringBuilder nameBuilder = new StringBuilder();

            if (parser.SkipChar('-', skipWhitespace: true))
            {
                nameBuilder.Append("-");
                if (string.IsNullOrEmpty(symbolDefinition.ExchangeExtension))
                {
                    parser.SetPos(startPos);
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                }
                for (int p = 0; p < symbolDefinition.ExchangeExtension.Length; p++)
                {
                    if (parser.IsEOS(skipWhitespace: true))
                        return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                    if (Equals(symbolDefinition.ExchangeExtension[p], parser.PeekChar(false)))
                        nameBuilder.Append(parser.GetChar(false));
                    else
                    {
                        parser.SetPos(startPos);
                        return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                    }
                }
            }
            else
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Same shape as the exchange check, but with '=' and the definition's SessionExtension. A
        /// missing extension, a mismatch or an absent '=' rewinds and returns Invalid.
        /// </summary>
        private static NameRecognitionResult MatchSessionExtension(SymbolDefinition symbolDefinition, Parser parser)
        {
            int startPos = parser.GetPos();
            StringBuilder nameBuilder = new StringBuilder();

            if (parser.SkipChar('=', skipWhitespace: true))
            {
                nameBuilder.Append("=");
                if (string.IsNullOrEmpty(symbolDefinition.SessionExtension))
                {
                    parser.SetPos(startPos);
                    return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                }
                for (int p = 0; p < symbolDefinition.SessionExtension.Length; p++)
                {
                    // The end of the input partway through the session extension gives Unfinished
                    // with the characters matched so far.
                    if (parser.IsEOS(skipWhitespace: true))
                        return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Unfinished);
                    if (Equals(symbolDefinition.SessionExtension[p], parser.PeekChar(false)))
                        nameBuilder.Append(parser.GetChar(false));
                    else
                    {
                        parser.SetPos(startPos);
                        return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Invalid);
                    }
                }
            }
            else
            {
                parser.SetPos(startPos);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            return new NameRecognitionResult(nameBuilder.ToString(), NameRecognitionStatus.Complete);
        }

        private static bool IsMonth(char symbol)
        {
            // Upper-cases the character first, so 'h' and 'H' are both months.
            return myMonthLetters.Contains(char.ToUpper(symbol));
        }
    }
}
