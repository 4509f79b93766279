/*
 * Matches the start of the input against the field names from SymbolFieldNameManager, one
 * character at a time and ignoring case. It narrows the candidate list with each character and
 * stops when no candidate takes the next character or the input ends. The result is Complete if
 * the text read equals a whole name, Unfinished if it is only a prefix, and Invalid otherwise. A
 * '[' right after the name passes control to SymbolNameRecognizer.RecognizeCurrency, whose status
 * replaces the name's status and whose text is appended. On Invalid the parser is moved back to
 * where it started; on other results it stays after the consumed text.
 */
using CommonUtility;
using JaltaZa.Interfaces;
using System;
using System.Linq;
using System.Text;
using SymbolFieldNameManager = UI.Common.Data.SymbolFieldNameManager;

namespace JaltaZa.Implementation.ExpressionTokens
{
    public class FieldNameRecognizer : INameRecognizer
    {
        /// <summary>
        /// Wraps the string in a new Parser, so the position left after the call cannot be seen by
        /// the caller.
        /// </summary>
        public NameRecognitionResult Recognize(string stream)
        {
            Parser parser = new Parser(stream);
            return Recognize(parser);
        }

        public NameRecognitionResult Recognize(Parser parser)
        {
            int beginIndex = parser.GetPos();
            var charIndex = 0;
            // A copy of the names, so narrowing it never touches the manager's list.
            var parseNames = SymbolFieldNameManager.Instance.FieldNames.ToList();
            var recognizedString = new StringBuilder();

            while (!parser.IsEOS() && parseNames.Count() != 0)
            {
                var currentChar = parser.PeekChar();

                // Keeps names long enough to have a character at charIndex that matches the peeked
                // one. Example with names "Open" and "OpenInt" and input "openi": both survive
                // "open", then at charIndex 4 "Open" drops out because it has only four
                // characters.
                var namesCopy = parseNames.Where(f => charIndex < f.Length && char.ToLowerInvariant(f[charIndex]) == char.ToLowerInvariant(currentChar))
                    .ToList();
                charIndex++;

                if (namesCopy.Count() == 0)
                {
                    // The character that matched nothing was only peeked, not consumed. If it is a
                    // letter the word runs on past every name, as "Closer" does past "Close", so
                    // the result is Invalid; a non-letter such as '+' ends the name normally.
                    if (char.IsLetter(currentChar) || string.IsNullOrEmpty(recognizedString.ToString()))
                    {
                        parser.SetPos(beginIndex);
                        return new NameRecognitionResult(recognizedString.ToString(), NameRecognitionStatus.Invalid);
                    }

                    NameRecognitionStatus status;
                    // Complete when the text read equals any remaining candidate, ignoring case, as
                    // at the end of the input.
                    if (parseNames.Any(f => f.Equals(recognizedString.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                        status = NameRecognitionStatus.Complete;
                    else
                        status = NameRecognitionStatus.Unfinished;


                    NameRecognitionResult currencyResult = null;
                    if (parser.PeekChar() == '[')
                        currencyResult = SymbolNameRecognizer.RecognizeCurrency(parser);

                    if (currencyResult != null)
                    {
                        status = currencyResult.Status;
                        recognizedString.Append(currencyResult.RecognizedString);
                    }

                    // A failed currency part makes the whole result Invalid, and the name text
                    // read before it is given back as well.
                    if (status == NameRecognitionStatus.Invalid)
                        parser.SetPos(beginIndex);

                    return new NameRecognitionResult(recognizedString.ToString(), status);
                }

                // Narrow the candidates first, then consume the character and keep it in its
                // original case.
                parseNames = namesCopy.ToList();

                recognizedString.Append(parser.GetChar(false));
            }

            // The input ran out while names were still possible; the same Complete or Unfinished
            // test as above applies.
            if (parseNames.Count > 0)
            {
                NameRecognitionStatus status;
                if (parseNames.Any(f => f.Equals(recognizedString.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                    status = NameRecognitionStatus.Complete;
                else
                    status = NameRecognitionStatus.Unfinished;

                NameRecognitionResult currencyResult = null;
                if (parser.PeekChar() == '[')
                    currencyResult = SymbolNameRecognizer.RecognizeCurrency(parser);

                if (currencyResult != null)
                {
                    status = currencyResult.Status;
                    recognizedString.Append(currencyResult.RecognizedString);
                }

                if (status == NameRecognitionStatus.Invalid)
                    parser.SetPos(beginIndex);

                return new NameRecognitionResult(recognizedString.ToString(), status);

            }

            // Reached only when there were no field names to match against.
            parser.SetPos(beginIndex);
            return new NameRecognitionResult(recognizedString.ToString(), NameRecognitionStatus.Invalid);
        }
    }
}
