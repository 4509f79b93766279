/*
 * Recognizes a trading symbol name at the current position of a CommonUtility parser and reports
 * the matched text with a status: Complete, Unfinished for text that could still grow into a valid
 * name, or Invalid. There are two independent paths. RecognizeQuick works from character classes
 * alone: optional bracketed groups around a body, a dispatch on a leading '%', '$', 'O:' or 'B:',
 * and legs joined by space, '-', '=' or ':'. Recognize(Parser) takes the text up to the first
 * space, asks SymbolRootManager.Instance for matching SymbolDefinitions, and for each one compares
 * a spread reading with a future or future-option reading, keeping the longest. The parser
 * position is the shared state: each matcher advances past what it accepted and many restore a
 * saved position on rejection, so the position must be reset before another alternative is tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UI.Common.Data.Interfaces;
using Parser = CommonUtility.Parser;
using UI.Common.Data;

namespace UI.FormulaBuilder.Model.Implementations
{
    /// <summary>
    /// Recognize symbol name with root manager.
    /// </summary>
    public class SymbolNameRecognizer : INameRecognizer
    {
        #region I_NameRecognizer Members

        /// <summary>
        /// Takes the definition-based path, not RecognizeQuick. The parser is local, so the caller
        /// gets only the matched text and status, not where the name ended.
        /// </summary>
        public NameRecognitionResult Recognize(string expression)
        {
            Parser parser = new Parser(expression);
            return Recognize(parser);
        }

        /// <summary>
        /// Reads the pattern [bracket] body [bracket]. A leading bracket group becomes a prefix,
        /// the body goes through RecognizeQuickAnything, and a trailing bracket group becomes an
        /// appendix whose status replaces the body's. Example: '[A]ESH8[B]' gives '[A]ESH8[B]'
        /// Complete, because the body read of 'ESH8' stops at '[' and the second group closes.
        /// </summary>
        public NameRecognitionResult RecognizeQuick(Parser parser)
        {
            NameRecognitionResult currencyResult = null;
            // Saved so that an Invalid leading bracket leaves the parser where it started.
            int oldPos = parser.GetPos();
            string prefix = string.Empty;

            if (parser.PeekChar() == '[')
            {
                currencyResult = RecognizeCurrency(parser);
            }

            if (currencyResult != null)
            {
                // An Invalid bracket restores the start. An Unfinished one has no closing ']' and
                // is returned as is, with the parser at the end of input.
                if (currencyResult.Status == NameRecognitionStatus.Invalid)
                {
                    parser.SetPos(oldPos);
                    return currencyResult;
                }
                else if (currencyResult.Status == NameRecognitionStatus.Unfinished)
                    return currencyResult;
                // The whole bracket group, brackets included, is later prepended to the body text.
                prefix = currencyResult.RecognizedString;
            }

            NameRecognitionResult recognitionResult = RecognizeQuickAnything(parser);

            NameRecognitionResult endCurrencyResult = null;
            string appendix = string.Empty;
            if (recognitionResult.Status != NameRecognitionStatus.Complete)
            {
                // After a leading bracket group, an incomplete or Invalid body is reported as
                // Unfinished. For example, '[A]' alone yields '[A]' Unfinished, since the body
                // read at end of input is Invalid with empty text.
                if (currencyResult != null)
                {
                    recognitionResult.Status = NameRecognitionStatus.Unfinished;

                }

                //MATCH CURRENCY
                if (parser.PeekChar() == '[')
                {
                    endCurrencyResult = RecognizeCurrency(parser);
                }

                // A trailing bracket group overrides the status chosen above, so a closed group
                // makes the result Complete again.
                if (endCurrencyResult != null)
                {
                    recognitionResult.Status = endCurrencyResult.Status;
                    appendix = endCurrencyResult.RecognizedString;
                }

                recognitionResult.RecognizedString = prefix + recognitionResult.RecognizedString + appendix;
                return recognitionResult;
            }
            else
            {
                // A ':' directly after a Complete body starts a spread end, which
                // RecognizeQuickSpreadEnd reads.
                if (parser.PeekChar(false) == ':')
                {
                    //MATCH SPREAD
                    parser.SkipChar();
                    // This is the position just after the colon. It is restored when the spread
                    // end is Invalid, so characters read past it are given back, but the colon
                    // itself stays consumed.
                    int prevPos = parser.GetPos();

                    NameRecognitionResult end = RecognizeQuickSpreadEnd(parser);

                    // The joined text takes the end's status. An end such as 'B-' is Unfinished,
                    // which makes 'body:B-' Unfinished as a whole.
                    if (end.Status != NameRecognitionStatus.Invalid)
                        recognitionResult = new NameRecognitionResult(string.Format("{0}:{1}", recognitionResult.RecognizedString, end.RecognizedString), end.Status);
                    else
                    {
                        // With no valid end, the result keeps the colon as 'body:' and is
                        // Unfinished.
                        recognitionResult = new NameRecognitionResult(string.Format("{0}:", recognitionResult.RecognizedString), NameRecognitionStatus.Unfinished);
                        parser.SetPos(prevPos);
                    }

                }

                //MATCH CURRENCY
                if (parser.PeekChar() == '[')
                {
                    endCurrencyResult = RecognizeCurrency(parser);
                }

                // A trailing bracket group is appended and its status wins. A Complete body
                // followed by an unclosed '[' therefore becomes Unfinished.
                if (endCurrencyResult != null)
                {
                    recognitionResult.Status = endCurrencyResult.Status;
                    appendix = endCurrencyResult.RecognizedString;
                }

                recognitionResult.RecognizedString = prefix + recognitionResult.RecognizedString + appendix;
                return recognitionResult;
            }
        }

        /// <summary>
        /// Accepts '[' and copies every following character up to and including the first ']'. A
        /// nested '[' is copied like any other character. Example: '[USD]x' gives '[USD]' Complete
        /// with the parser on 'x', and '[US' gives '[US' Unfinished with the parser at the end of
        /// input.
        /// </summary>
        public static NameRecognitionResult RecognizeCurrency(Parser parser)
        {
            int prev = parser.GetPos();
            // When SkipChar does not accept '[', the result is Invalid with empty text.
            if (!parser.SkipChar('[', false, true))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            while (!parser.IsEOS())
            {
                char c = parser.GetChar();
                sb.Append(c);
                if (c == ']')
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
            }

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Chooses a recognizer by the first character. '%' and '$' commit to their recognizers
        /// even when those return Invalid. 'O' and 'B' commit only when followed by ':'; otherwise
        /// the text is read generically, so 'BOND' stays a plain symbol. These comparisons are
        /// case-sensitive, so a lowercase 'o' or 'b' goes straight to the generic path.
        /// </summary>
        public NameRecognitionResult RecognizeQuickAnything(Parser parser)
        {
            int prev = parser.GetPos();
            char c = parser.PeekChar(false);

            NameRecognitionResult value;
            // future spread
            if (c == '%')
            {
                value = RecognizeQuickFuture(parser);
                return value;
            }
            // index
            else if (c == '$')
            {
                value = RecognizeQuickIndex(parser);
                return value;
            }
            // stock options
            else if (c == 'O')
            {
                value = RecognizeQuickStockOptions(parser);
                if (value.Status != NameRecognitionStatus.Invalid)
                    return value;
            }
            // treasury
            else if (c == 'B')
            {
                value = RecognizeQuickTreasury(parser);
                if (value.Status != NameRecognitionStatus.Invalid)
                    return value;
            }

            // Rewinds to the first character, so the generic read always starts from the same
            // place as this method.
            parser.SetPos(prev);
            value = RecognizeQuickGeneric(parser);
            return value;
        }

        /// <summary>
        /// Reads an optional '%' and then a generic name. It is Invalid only when both parts are
        /// empty. A lone '%' gives '%' Unfinished, and any generic result short of Complete makes
        /// the whole result Unfinished. Example: '%ESH8 ESM8' gives '%ESH8 ESM8' Complete.
        /// </summary>
        public NameRecognitionResult RecognizeQuickFuture(Parser parser)
        {
            // match '%'
            StringBuilder sb = new StringBuilder();
            if (parser.PeekChar(false) == '%')
            {
                parser.SkipChar();
                sb.Append("%");
            }

            // match root
            NameRecognitionResult result = RecognizeQuickGeneric(parser);

            if (string.IsNullOrEmpty(result.RecognizedString) && string.IsNullOrEmpty(sb.ToString()))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            sb.Append(result.RecognizedString);

            if (result.Status != NameRecognitionStatus.Complete)
            {
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Requires '$' at the current position; otherwise the position is restored and Invalid is
        /// returned.
        /// </summary>
        public NameRecognitionResult RecognizeQuickIndex(Parser parser)
        {
            int prev = parser.GetPos();

            if (!parser.SkipChar('$', skipWhitespace: false))
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("$");

            NameRecognitionResult result = RecognizeQuickGeneric(parser);
            // The generic part is appended whatever its status. Anything short of Complete,
            // Invalid included, makes the result Unfinished, so '$' alone gives '$' Unfinished.
            sb.Append(result.RecognizedString);

            if(result.Status != NameRecognitionStatus.Complete)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Accepts 'O' in either case, directly followed by ':', and then a generic name. The
        /// letter keeps the case it was typed in. Without the colon, the position is restored and
        /// Invalid is returned, which lets RecognizeQuickAnything fall back to the generic read.
        /// 'O:' alone gives 'O:' Unfinished, and 'O:AAPL' gives 'O:AAPL' Complete.
        /// </summary>
        public NameRecognitionResult RecognizeQuickStockOptions(Parser parser)
        {
            StringBuilder sb = new StringBuilder();

            int prev = parser.GetPos();
            string prefix = parser.PeekChar(false).ToString().ToUpper();
            if (prefix != "O")
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            sb.Append(parser.GetChar(false));

            if (!parser.SkipChar(':', skipWhitespace: false))
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            sb.Append(":");
            NameRecognitionResult result = RecognizeQuickGeneric(parser);

            sb.Append(result.RecognizedString);
            if (result.Status != NameRecognitionStatus.Complete)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Works like RecognizeQuickStockOptions, with 'B' as the required letter before ':'. For
        /// example, 'B:912828' is Complete, because the generic read allows a pure number in its
        /// first leg.
        /// </summary>
        public NameRecognitionResult RecognizeQuickTreasury(Parser parser)
        {
            StringBuilder sb = new StringBuilder();

            int prev = parser.GetPos();
            string prefix = parser.PeekChar(false).ToString().ToUpper();
            if (prefix != "B")
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            sb.Append(parser.GetChar(false));

            if (!parser.SkipChar(':', skipWhitespace: false))
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }

            sb.Append(":");
            NameRecognitionResult result = RecognizeQuickGeneric(parser);

            sb.Append(result.RecognizedString);
            if (result.Status != NameRecognitionStatus.Complete)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Reads legs of symbol text in the shapes A, A-B, A B, A B=C, A B-D and A B-D=E. Only a
        /// leg that follows '-' may not be a pure number. A first leg that is not Complete is
        /// returned unchanged. Examples: 'ADH8 ADN8' is Complete, and 'ADH8-5' is Invalid because
        /// '5' parses as a number.
        /// </summary>
        public NameRecognitionResult RecognizeQuickGeneric(Parser parser)
        {
            StringBuilder sb = new StringBuilder();

            NameRecognitionResult result = RecognizeQuickSymbolText(parser, true);
            if (result.Status != NameRecognitionStatus.Complete)
                return result;

            sb.Append(result.RecognizedString);

            // Any other following character, end of input included, ends the name after one leg.
            if (parser.PeekChar(false) != ' ' && parser.PeekChar(false) != '-')
                return result;

            // The delimiter is consumed here. A space is written to the text once the second leg
            // is tried, while '-' is written only when the leg after it is valid.
            char appendix = parser.GetChar(false); // DELIMETER

            // intercommodity spread: "O:AAPL  150317C00050000-150317C00053000"
            if (appendix == '-')
            {
                // A leg after '-' may not be a pure number. If this leg is Invalid, the whole
                // result is Invalid with empty text.
                result = RecognizeQuickSymbolText(parser, false);
                if (result.Status == NameRecognitionStatus.Invalid)
                    return result;

                sb.Append(appendix);
                sb.Append(result.RecognizedString);

                return new NameRecognitionResult(sb.ToString(), result.Status);
            }

            //match calendar spread: "ADH8 ADN8"
            result = RecognizeQuickSymbolText(parser, true);
            sb.Append(appendix);

            // A space followed by no valid symbol text gives 'A ' with the space kept, as
            // Unfinished.
            if (result.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            else if (result.Status == NameRecognitionStatus.Unfinished)
            {
                sb.Append(result.RecognizedString);

                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            sb.Append(result.RecognizedString);

            // After a Complete second leg, only '=' or '-' continues the name; anything else ends
            // it as Complete 'A B'.
            if (parser.PeekChar(false) != '=' && parser.PeekChar(false) != '-')
            {
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
            }

            appendix = parser.GetChar(); // DELIMETER

            // '=' joins a third leg that may be a pure number. If that leg is missing, the result
            // is 'A B=' Unfinished; otherwise the result takes the leg's status.
            if (appendix == '=')
            {
                sb.Append('=');
                result = RecognizeQuickSymbolText(parser, true);

                if (result.Status == NameRecognitionStatus.Invalid)
                {
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                }

                sb.Append(result.RecognizedString);

                return new NameRecognitionResult(sb.ToString(), result.Status);
            }
            else // appendix == '-'
            {
                // '-' joins a leg that may not be a pure number. If that leg is Invalid, the text
                // stays 'A B' without the dash, but the status is Unfinished.
                result = RecognizeQuickSymbolText(parser, false);

                if (result.Status == NameRecognitionStatus.Invalid)
                {
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                }

                if (result.Status == NameRecognitionStatus.Unfinished)
                {
                    sb.Append('-');
                    sb.Append(result.RecognizedString);
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                }

                sb.Append('-');
                sb.Append(result.RecognizedString);

                // A Complete 'A B-D' may still take '=E'. If no valid E follows '=', the text
                // leaves out the '=' and the result is Unfinished.
                if (parser.PeekChar(false) != '=')
                {
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
                }
                appendix = parser.GetChar(false);

                result = RecognizeQuickSymbolText(parser, true);

                if (result.Status == NameRecognitionStatus.Invalid)
                {
                    return new NameRecognitionResult(sb.ToString(),NameRecognitionStatus.Unfinished);
                }

                sb.Append('=');

                sb.Append(result.RecognizedString);

                return new NameRecognitionResult(sb.ToString(), result.Status);
            }
        }

        /// <summary>
        /// Reads a run of characters that IsSupportedChar accepts, reading the first unsupported
        /// character as the stop. Empty input or an immediate stop gives Invalid. A run that ends
        /// in a symbol-name character is Complete; any other run is Unfinished. Example:
        /// 'ESM8-ESU8+1' gives 'ESM8-ESU8' Complete with the parser back on '+', and 'ESM8=' gives
        /// Unfinished.
        /// </summary>
        public NameRecognitionResult RecognizeQuickSpreadEnd(Parser parser)
        {
            StringBuilder sb = new StringBuilder();
            // Tells apart a run ended by an unsupported character, which was already read, from a
            // run ended by the end of input.
            bool stoppedOnChar = false;

            while (!parser.IsEOS())
            {
                char c = parser.GetChar();

                if (!IsSupportedChar(c))
                {
                    stoppedOnChar = true;
                    break;
                }

                sb.Append(c);
            }

            string recog = sb.ToString();
            if (string.IsNullOrEmpty(recog))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            // Only a stop character that was read is stepped back over; at the end of input
            // nothing extra was consumed.
            if (IsSymbolNameChar(recog[recog.Length - 1]))
            {
                if (stoppedOnChar)
                    parser.SetPos(parser.GetPos() - 1);
                return new NameRecognitionResult(recog, NameRecognitionStatus.Complete);
            }

            return new NameRecognitionResult(recog, NameRecognitionStatus.Unfinished);
        }

        /// <summary>
        /// Lists the characters allowed anywhere in a spread end: symbol-name characters, special
        /// characters, '-' and '='.
        /// </summary>
        public bool IsSupportedChar(char c)
        {
            return IsSymbolChar(c) || IsAppendixChar(c);
        }

        public bool IsSymbolChar(char c)
        {
            return IsSymbolNameChar(c) || IsSymbolSpecialChar(c);
        }

        /// <summary>
        /// Lists the characters that join parts of a symbol text. '!' and '#' are also symbol-name
        /// characters, so in RecognizeQuickSymbolText they reset the state, yet a text ending in
        /// them is still Complete. ':', '&amp;', '\\' and '@' must be followed by a name character
        /// for the text to be Complete.
        /// </summary>
        public bool IsSymbolSpecialChar(char c)
        {
            switch (c)
            {
                case '&':
                case ':':
                case '\\':
                case '@':
                case '!':
                case '#':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Accepts letters and digits as char.IsLetterOrDigit defines them, which covers Unicode
        /// and not only ASCII, plus '!', '%', '_', '#' and ';'. A symbol text must start with one
        /// of these and must end with one to be Complete.
        /// </summary>
        public bool IsSymbolNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '!' || c == '%' || c == '_' || c == '#' || c == ';';
        }

        /// <summary>
        /// These characters separate legs on the quick path. On the definition path they introduce
        /// the exchange and session extensions.
        /// </summary>
        public bool IsAppendixChar(char c)
        {
            return c == '-' || c == '=';
        }

        /// <summary>
        /// Reads one leg as a small state machine. It must start with a symbol-name character. A
        /// special character may follow a name character but must itself be followed by one. The
        /// first character that fits neither rule is given back. Examples: 'AB:CD' is Complete,
        /// 'AB:' and 'AB::' both give 'AB:' Unfinished, and ':AB' is Invalid with nothing kept.
        /// </summary>
        public NameRecognitionResult RecognizeQuickSymbolText(Parser parser, bool isPureNumberAllowed)
        {
            StringBuilder sb = new StringBuilder();
            char c;
            // This is true while the next character has to be a symbol-name character, which is
            // the case at the start and after each special character.
            bool unfinished = true;
            while (!parser.IsEOS())
            {
                c = parser.GetChar(false);
                if (unfinished)
                {
                    if (IsSymbolNameChar(c))
                    {
                        unfinished = false;
                        sb.Append(c);
                    }
                    else
                    {
                        // The rejected character was already read, so stepping back one leaves it
                        // for the caller.
                        parser.SetPos(parser.GetPos() - 1);
                        break;
                    }
                }
                else
                {
                    if (IsSymbolSpecialChar(c))
                    {
                        unfinished = true;
                        sb.Append(c);
                    }
                    else if (IsSymbolNameChar(c))
                    {
                        sb.Append(c);
                    }
                    else
                    {
                        parser.SetPos(parser.GetPos() - 1);
                        break;
                    }
                }
            }

            string result = sb.ToString();
            if (string.IsNullOrEmpty(result))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            double temp;
            // When pure numbers are disallowed, any text that double.TryParse accepts under the
            // current culture, such as '5' or '50000', returns Invalid with empty text.
            if (!isPureNumberAllowed && double.TryParse(result, out temp))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            // The result is Complete only when the last character is a name character, which
            // excludes a trailing ':', '&', '\\' or '@'.
            if (IsSymbolNameChar(result[result.Length - 1]))
                return new NameRecognitionResult(result, NameRecognitionStatus.Complete);
            return new NameRecognitionResult(result, NameRecognitionStatus.Unfinished);
        }

        #region Symbol Name Recognition

        /// <summary>
        /// Matches every SymbolDefinition that SymbolRootManager returns for the text ahead of the
        /// first space, each from the same start, and keeps the longest result that is not Invalid.
        /// Only a strictly longer result replaces the current one, so on equal length the earlier
        /// definition wins. Any exception from the lookup or the matchers becomes an Invalid
        /// result.
        /// </summary>
        public NameRecognitionResult Recognize(Parser parser)
        {
            try
            {
                int begin = parser.GetPos();
                NameRecognitionResult result = new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                // Used only as the lookup key; the loop below sets the position back to begin
                // before every match.
                string root = parser.PeekUpToDelimiter(' ', true);

                // if empty condition, return invalid
                if (string.IsNullOrEmpty(root))
                    return result;

                NameRecognitionResult tempResult = null;
                foreach (SymbolDefinition def in SymbolRootManager.Instance.GetSymbolDefinition(root))
                {
                    // Each definition must start from the same position, because the previous
                    // Match may have moved it.
                    parser.SetPos(begin);

                    tempResult = Match(def, parser);

                    // Recognize the longest name.
                    // EX: Differentiate SPX and SPX.XO, return SPX.XO since it is longer than SPX.
                    if (tempResult.Status != NameRecognitionStatus.Invalid)
                    {
                        if (result.Status == NameRecognitionStatus.Invalid)
                            result = tempResult;
                        else if (tempResult.RecognizedString.Length > result.RecognizedString.Length)
                            result = tempResult;
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
        }

        /// <summary>
        /// Tries the spread reading first and remembers where it ended, then rewinds and tries the
        /// reading for the definition's type. Types other than Future and FutureOption have no
        /// outright reading, so only the spread can succeed for them. The parser is left at the end
        /// of the chosen reading, or at the start when both readings are Invalid.
        /// </summary>
        private NameRecognitionResult Match(SymbolDefinition symbolDefinition, Parser parser)
        {
            int begin = parser.GetPos();
            NameRecognitionResult SpreadResult = MatchSpread(symbolDefinition, parser);
            NameRecognitionResult result = new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            int endOfSpread = parser.GetPos();
            // The outright reading must start where the spread reading started.
            parser.SetPos(begin);

            switch (symbolDefinition.Type)
            {

                case SymbolType.Future:
                    result = MatchFuture(symbolDefinition, parser);
                    break;
                case SymbolType.FutureOption:
                    result = MatchFutureOptions(symbolDefinition, parser);
                    break;

                case SymbolType.Spread:
                    break;
            }


            // A spread reading replaces the outright reading when that is Invalid, or when it is
            // longer, or equally long and Complete; a tie with an Unfinished spread keeps the outright.
            if (SpreadResult.Status != NameRecognitionStatus.Invalid && (result.Status == NameRecognitionStatus.Invalid
            || SpreadResult.RecognizedString.Length > result.RecognizedString.Length ||
            (SpreadResult.RecognizedString.Length == result.RecognizedString.Length && SpreadResult.Status == NameRecognitionStatus.Complete)))
            {
                // The outright matcher moved the position last, so the spread's end is restored
                // along with its result.
                parser.SetPos(endOfSpread);
                result = SpreadResult;
            }

            if (result.Status == NameRecognitionStatus.Invalid)
                parser.SetPos(begin);

            return result;
        }

        #region MatchSpread
        /// <summary>
        /// Reads 'first leg:second leg', with an optional exchange extension. The first leg is a
        /// future name with this definition's root followed by a space. The second leg is read
        /// without that space and may use any known root. Input that ends after the first leg or
        /// after the colon gives Unfinished.
        /// </summary>
        private NameRecognitionResult MatchSpread(SymbolDefinition symbolDefinition, Parser parser)
        {
            int prev = parser.GetPos();
            StringBuilder sb = new StringBuilder();

            NameRecognitionResult result = MatchFutureSymbolName(symbolDefinition, parser, false);
            if (result.Status == NameRecognitionStatus.Unfinished || result.Status == NameRecognitionStatus.Invalid)
                return result;
            sb.Append(result.RecognizedString);

            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            // The colon must come directly after the first leg; otherwise the position is restored
            // and the result is Invalid.
            if (!parser.SkipChar(':', skipWhitespace: false))
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
            }
            sb.Append(":");

            NameRecognitionResult legResult = null;
            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            // This second-leg candidate has an empty BareRoot and empty extensions. Its result is
            // the baseline that root-based candidates must beat in length.
            SymbolDefinition overallSpreadSymbolDefinition = new SymbolDefinition()
            {
                BareRoot = string.Empty,
                ExchangeExtension = string.Empty,
                SessionExtension = string.Empty,
                Symbol = string.Empty,
                Type = SymbolType.Future
            };


            int prevLegSym = parser.GetPos();
            legResult = MatchFutureSymbolName(overallSpreadSymbolDefinition, parser, true);
            int nextOverallSpreadStartPos = parser.GetPos();

            // Every bare root whose text matches the upcoming characters case-insensitively
            // contributes all of its definitions. The query is deferred and only runs at ToList,
            // so the SetPos just below must come first; otherwise PeekLiteral would look past the
            // baseline leg.
            var defs = from br in SymbolRootManager.Instance.BareRoots
                       where string.Equals(parser.PeekLiteral(br.Length, false), br, StringComparison.InvariantCultureIgnoreCase)
                       from def in SymbolRootManager.Instance.GetSymbolDefinition(br)
                       select def;

            parser.SetPos(prevLegSym);
            foreach (var def in defs.ToList())
            {
                parser.SetPos(prevLegSym);
                NameRecognitionResult temp = MatchFutureSymbolName(def, parser, true);
                // Only a strictly longer Complete or Unfinished candidate replaces the baseline,
                // and the end position of the best candidate is kept.
                if (temp.Status == NameRecognitionStatus.Complete || temp.Status == NameRecognitionStatus.Unfinished)
                {
                    if (legResult.RecognizedString.Length < temp.RecognizedString.Length)
                    {
                        legResult = temp;
                        nextOverallSpreadStartPos = parser.GetPos();
                    }
                }
            }

            if (legResult.Status == NameRecognitionStatus.Invalid)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);

            // Resumes after the chosen leg, not after whichever candidate ran last.
            parser.SetPos(nextOverallSpreadStartPos);
            sb.Append(legResult.RecognizedString);
            if (legResult.Status == NameRecognitionStatus.Unfinished)
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            if (parser.IsEOS(skipWhitespace: true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);

            // The exchange extension comes from the outer definition. Any result short of Complete
            // is left out, and the spread still counts as Complete.
            NameRecognitionResult overallSpreadResult = MatchExchangeExtension(symbolDefinition, parser);
            if (overallSpreadResult.Status == NameRecognitionStatus.Complete)
                sb.Append(overallSpreadResult.RecognizedString);

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);

        }
        #endregion

        #region MatchFutureOption
        /// <summary>
        /// Reads an option name with the definition's root and a space, then an optional '-'
        /// exchange extension and an optional '=' session extension. Unlike MatchFuture, end of
        /// input after any complete part gives Complete. An Unfinished extension makes the whole
        /// result Unfinished. An Invalid extension is skipped, and its matcher restores the
        /// position.
        /// </summary>
        private NameRecognitionResult MatchFutureOptions(SymbolDefinition symbolDefinition, Parser parser)
        {
            int prev = parser.GetPos();
            StringBuilder sb = new StringBuilder();

            NameRecognitionResult firstLegResult = MatchFutureOptionsSymbolName(symbolDefinition, parser, false);
            if (firstLegResult.Status == NameRecognitionStatus.Invalid || firstLegResult.Status == NameRecognitionStatus.Unfinished)
                return firstLegResult;
            sb.Append(firstLegResult.RecognizedString);

            NameRecognitionResult exchResult = null;
            if (!parser.IsEOS(skipWhitespace: true))
                exchResult = MatchExchangeExtension(symbolDefinition, parser);
            else
                return firstLegResult;

            if (exchResult.Status == NameRecognitionStatus.Complete)
                sb.Append(exchResult.RecognizedString);
            else if (exchResult.Status == NameRecognitionStatus.Unfinished)
            {
                sb.Append(exchResult.RecognizedString);
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            NameRecognitionResult sessionExtensionResult = null;
            if (!parser.IsEOS(skipWhitespace: true))
                sessionExtensionResult = MatchSessionExtension(symbolDefinition, parser);
            else
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);

            if (sessionExtensionResult.Status == NameRecognitionStatus.Complete)
                sb.Append(sessionExtensionResult.RecognizedString);
            else if (sessionExtensionResult.Status == NameRecognitionStatus.Unfinished)
            {
                sb.Append(sessionExtensionResult.RecognizedString);
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }


            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Matches the root one character at a time, case-sensitively. Input that ends inside the
        /// root gives the partial root as Unfinished, and a different character gives Invalid with
        /// the partial text.
        /// </summary>
        private NameRecognitionResult MatchFutureOptionsSymbolName(SymbolDefinition symbolDefinition, Parser parser, bool ignoreWhitespaces)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < symbolDefinition.BareRoot.Length; i++)
            {
                if (parser.IsEOS(true))
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

                if (object.Equals(symbolDefinition.BareRoot[i], parser.PeekChar(false)))
                    sb.Append(parser.GetChar(false));
                else
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
            }

            if (parser.IsEOS(true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            // Unless whitespace is ignored, a space must follow the root, and it is written to the
            // text as a single ' '.
            if (!ignoreWhitespaces)
            {
                if (parser.SkipChar(' ', skipWhitespace: true))
                    sb.Append(' ');
                else
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
            }

            if (parser.IsEOS(true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            string literal;
            // An optional month code followed by digits. A month code with no digits after it
            // makes the name Invalid with empty text.
            if (IsMonth(parser.PeekChar()))
            {
                char monthSymbol = parser.GetChar();

                literal = parser.GetInt(false);

                if (string.IsNullOrEmpty(literal))
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

                sb.Append(monthSymbol);
                sb.Append(literal);
            }

          
            if (parser.IsEOS(true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

           
            
            // GetLiteral reads one character here. It joins the text only when it is 'P' or 'C',
            // in either case.
            literal = parser.GetLiteral(1, false);
            string text = literal;
            if (string.Equals(literal, "P", StringComparison.InvariantCultureIgnoreCase) || string.Equals(text, "C", StringComparison.InvariantCultureIgnoreCase))
                sb.Append(text);

            if (parser.IsEOS(true))
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

            // The trailing number completes the name. Without one, end of input or a following
            // non-letter gives Unfinished, and a following letter gives Invalid.
            literal = parser.GetNumToken(true);
            sb.Append(literal);
            if (string.IsNullOrEmpty(literal))
            {
                if (parser.IsEOS(true))
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                else if (Char.IsLetter(parser.PeekChar()))
                {
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                }
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }
        #endregion

        #region MatchFuture
        /// <summary>
        /// Reads a future name and then tries the exchange and session extensions, appending only
        /// the ones that are Complete. End of input after the name or after the exchange step gives
        /// Unfinished. A Complete result therefore needs more text that neither extension takes: a
        /// name followed by ' + 1' is Complete, while the same name at the end of input is
        /// Unfinished.
        /// </summary>
        private NameRecognitionResult MatchFuture(SymbolDefinition symbolDefinition, Parser parser)
        {
            NameRecognitionResult outrightResult = MatchFutureSymbolName(symbolDefinition, parser, false);
            if (outrightResult.Status == NameRecognitionStatus.Unfinished || outrightResult.Status == NameRecognitionStatus.Invalid)
                return outrightResult;

            StringBuilder sb = new StringBuilder();
            sb.Append(outrightResult.RecognizedString);

            if (!parser.IsEOS(skipWhitespace: true))
            {
                NameRecognitionResult exchResult = MatchExchangeExtension(symbolDefinition, parser);

                if (exchResult.Status == NameRecognitionStatus.Complete)
                    sb.Append(exchResult.RecognizedString);
            }
            else
            {
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            if (!parser.IsEOS(skipWhitespace: true))
            {
                NameRecognitionResult sessionExtensionResult = MatchSessionExtension(symbolDefinition, parser);

                if (sessionExtensionResult.Status == NameRecognitionStatus.Complete)
                    sb.Append(sessionExtensionResult.RecognizedString);
            }
            else
            {
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }

        /// <summary>
        /// Reads the root with SkipLiteral, a space unless whitespace is ignored, and then one of
        /// three tails: a month code with digits, digits followed by '!', or '#' followed by 'F',
        /// 'V' or 'OI' in either case. Input that ends after the root, after the space or partway
        /// through a tail gives Unfinished. Other rejections give Invalid, and most of them restore
        /// the position first.
        /// </summary>
        private static NameRecognitionResult MatchFutureSymbolName(SymbolDefinition symbolDefinition, Parser parser, bool ignoreWhitespaces)
        {
            int prev = parser.GetPos();
            StringBuilder sb = new StringBuilder();

            // root
            if (!parser.SkipLiteral(symbolDefinition.BareRoot, true, true))
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);

            sb.Append(symbolDefinition.BareRoot);

            if (parser.IsEOS(false))
                return new NameRecognitionResult(symbolDefinition.BareRoot, NameRecognitionStatus.Unfinished);

            // space
            if (!ignoreWhitespaces)
            {
                if (parser.SkipChar(' ', skipWhitespace: true))
                    sb.Append(' ');
                else
                {
                    parser.SetPos(prev);
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                }
            }

            string literal;
            if (parser.IsEOS(true))
            {
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
            }


            if (IsMonth(parser.PeekChar()))
            {
                // month letter
                char monthSymbol = parser.GetChar();

                // month value
                sb.Append(monthSymbol);
                literal = parser.GetInt(false);
                // GetInt returning null gives Unfinished; returning an empty string gives Invalid
                // after the position is restored.
                if (literal == null)
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                else if (literal == string.Empty)
                {
                    parser.SetPos(prev);
                    return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
                }

                sb.Append(literal);
            }
            else if (!string.IsNullOrEmpty((literal = parser.GetInt(false))))
            {
                sb.Append(literal);

                if (parser.IsEOS(true))
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

                if (parser.SkipChar('!', skipWhitespace: true))
                    sb.Append("!");
                else
                {
                    parser.SetPos(prev);
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                }
            }
            else if (parser.SkipChar('#', skipWhitespace: true))
            {
                sb.Append('#');

                if (parser.IsEOS(true))
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

                if (String.Equals(literal = parser.PeekLiteral(1, false), "F", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    sb.Append(literal);
                }
                else if (String.Equals(literal = parser.PeekLiteral(1, false), "V", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    sb.Append(literal);
                }
                else if (String.Equals(literal = parser.PeekLiteral(2, false), "OI", StringComparison.InvariantCultureIgnoreCase))
                {
                    parser.SkipChar();
                    parser.SkipChar();
                    sb.Append(literal);
                }
                else
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
            }
            else
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
            }

            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }
        #endregion

        #region MatchExchangeExtension
        /// <summary>
        /// Accepts '-' followed by the definition's ExchangeExtension, compared case-sensitively
        /// one character at a time. A definition without an extension, a mismatched character or a
        /// missing '-' restores the position and gives Invalid. Input that ends partway gives the
        /// partial text as Unfinished, with the position left at the end.
        /// </summary>
        private static NameRecognitionResult MatchExchangeExtension(SymbolDefinition symbolDefinition, Parser parser)
        {
            int prev = parser.GetPos();
            StringBuilder sb = new StringBuilder();

            if (parser.SkipChar('-', skipWhitespace: true))
            {
                sb.Append("-");
                if (string.IsNullOrEmpty(symbolDefinition.ExchangeExtension))
                {
                    parser.SetPos(prev);
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                }

                for (int i = 0; i < symbolDefinition.ExchangeExtension.Length; i++)
                {
                    if (parser.IsEOS(true))
                        return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);

                    if (object.Equals(symbolDefinition.ExchangeExtension[i], parser.PeekChar(false)))
                        sb.Append(parser.GetChar(false));
                    else
                    {
                        parser.SetPos(prev);
                        return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                    }
                }
            }
            else
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }


            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }
        #endregion

        #region MatchSysRepresentation
        /// <summary>
        /// Follows the same rules as MatchExchangeExtension, using '=' and SessionExtension.
        /// </summary>
        private static NameRecognitionResult MatchSessionExtension(SymbolDefinition symbolDefinition, Parser parser)
        {
            int prev = parser.GetPos();
            StringBuilder sb = new StringBuilder();

            if (parser.SkipChar('=', skipWhitespace: true))
            {
                sb.Append("=");
                if (string.IsNullOrEmpty(symbolDefinition.SessionExtension))
                {
                    parser.SetPos(prev);
                    return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                }

                for (int i = 0; i < symbolDefinition.SessionExtension.Length; i++)
                {
                    if (parser.IsEOS(true))
                        return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Unfinished);
                    if (object.Equals(symbolDefinition.SessionExtension[i], parser.PeekChar(false)))
                        sb.Append(parser.GetChar(false));
                    else
                    {
                        parser.SetPos(prev);
                        return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Invalid);
                    }
                }
            }
            else
            {
                parser.SetPos(prev);
                return new NameRecognitionResult(string.Empty, NameRecognitionStatus.Invalid);
            }
            return new NameRecognitionResult(sb.ToString(), NameRecognitionStatus.Complete);
        }
        #endregion

        #endregion

        /// <summary>
        /// Accepts the twelve futures month codes in either case, from F for January through Z for
        /// December.
        /// </summary>
        private static bool IsMonth(char symbol)
        {
            return myMonthLetters.Contains(char.ToUpper(symbol));
        }

        /// <summary>
        /// Holds only upper-case letters, because IsMonth converts the character before testing it.
        /// </summary>
        private static readonly HashSet<char> myMonthLetters = new HashSet<char>  { 'F', 'G', 'H', 'J', 'K', 'M', 'N', 'Q', 'U', 'V', 'X', 'Z' } ;

        #endregion



 
    }
}
