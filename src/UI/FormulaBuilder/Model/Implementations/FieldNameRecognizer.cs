/*
 * Reads a formula stream one character at a time and matches the text, ignoring case, against the
 * field names from SymbolFieldNameManager. The list of candidates narrows at each position. When
 * no candidate continues, or the stream ends, the result is Complete if the text read equals a
 * candidate, and Unfinished otherwise. SymbolNameRecognizer.RecognizeCurrency may then extend the
 * result with a bracketed part that follows. Every Invalid result rewinds the parser to the
 * position where recognition started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UI.Common.Data;
using UI.Common.Data.Interfaces;
using Parser = CommonUtility.Parser;

namespace UI.FormulaBuilder.Model.Implementations
{
    /// <summary>
    /// Recognize field name in formula text
    /// </summary>
    public class FieldNameRecognizer : INameRecognizer
    {
        /// <summary>
        /// Wraps the raw text in a new Parser and hands it to the parser overload.
        /// </summary>
        public NameRecognitionResult Recognize(string stream)
        {
            Parser parser = new Parser(stream);
            return Recognize(parser);
        }

        public NameRecognitionResult Recognize(Parser parser)
        {
            // The starting position, which every Invalid return restores.
            int prePos = parser.GetPos();
            char nextChar;
            int n = 0;
            // The candidates are copied fresh on each call and only ever shrink while matching.
            List<string> names = UI.Common.Data.SymbolFieldNameManager.Instance.FieldNames.ToList();
            StringBuilder recognizedString = new StringBuilder();
            while (!parser.IsEOS() && names.Count() != 0)
            {
                nextChar = parser.PeekChar();
                // Keeps the names whose character at index n equals the peeked character, ignoring
                // case; because names narrow at each step, n is also the length of the text read
                // so far.
                List<string> matchNames = names.Where(f => n < f.Length && System.Object.Equals(char.ToLowerInvariant(f[n]), char.ToLowerInvariant(nextChar))).ToList();
                n++;
                if (matchNames.Count() == 0)
                {
                    // With the names "Bid" and "BidSize", a letter that fits no candidate makes
                    // "bidx" Invalid, and a non-letter with nothing read yet is Invalid too. A
                    // non-letter after some matched text ends the name, so "bids+" yields "bids"
                    // as Unfinished.
                    if (char.IsLetter(nextChar) || string.IsNullOrEmpty(recognizedString.ToString()))
                    {
                        parser.SetPos(prePos);
                        return new NameRecognitionResult(recognizedString.ToString(), NameRecognitionStatus.Invalid);
                    }
                
                    NameRecognitionStatus status;
                    // As at the end of the stream, the name is Complete if the text read equals any
                    // remaining candidate, ignoring case: with names "Bid" and "BidSize", typing
                    // "bid)" is Complete when ')' is read.
                    if (names.Any(f => f.Equals(recognizedString.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        status = NameRecognitionStatus.Complete;
                    }
                    else
                    {
                        status = NameRecognitionStatus.Unfinished;
                    }
                
                    NameRecognitionResult currencyResult = null;
                    // A bracket right after the name goes to the currency recognizer, and its
                    // status replaces the one computed above.
                    if (parser.PeekChar() == '[')
                    {
                        currencyResult = SymbolNameRecognizer.RecognizeCurrency(parser);
                    }
                
                    if (currencyResult != null)
                    {
                        status = currencyResult.Status;
                        recognizedString.Append(currencyResult.RecognizedString);    
                    }

                    if (status == NameRecognitionStatus.Invalid)
                    {
                        parser.SetPos(prePos);
                    }

                    return new NameRecognitionResult(recognizedString.ToString(), status);
                }
                else
                {
                    names = matchNames.ToList();
                    // Only matching characters are consumed, so the character that ends the name
                    // stays in the stream for the caller.
                    recognizedString.Append(parser.GetChar(false));
                }
            }

            //  Catch up case that field name is at end of the document
            if (names.Count > 0)
            {
                // Reached when the stream ends while candidates remain; the same Complete,
                // Unfinished and currency rules apply.
                NameRecognitionStatus status;
                if (names.Any(f => f.Equals(recognizedString.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    status = NameRecognitionStatus.Complete;
                }
                else
                {
                    status = NameRecognitionStatus.Unfinished;
                }

                NameRecognitionResult currencyResult = null;
                if (parser.PeekChar() == '[')
                {
                    currencyResult = SymbolNameRecognizer.RecognizeCurrency(parser);
                }

                if (currencyResult != null)
                {
                    status = currencyResult.Status;
                    recognizedString.Append(currencyResult.RecognizedString);
                }

                if (status == NameRecognitionStatus.Invalid)
                {
                    parser.SetPos(prePos);
                }

                return new NameRecognitionResult(recognizedString.ToString(), status);
            }

            // Reached only when the field name list was empty from the start, because the loop
            // returns before the candidates can run out.
            parser.SetPos(prePos);
            return new NameRecognitionResult(recognizedString.ToString(), NameRecognitionStatus.Invalid);
        }
    }
}
