/*
 * Runs two recognizers over the same input and keeps the longer match. The field recognizer runs
 * first, its end offset is saved, and the parser is rewound so the symbol recognizer's quick pass
 * starts at the same point. The chosen result decides where the parser is left. When the field
 * match wins, the parser is moved back to the saved field end. When the symbol match wins, the
 * parser stays wherever the symbol recognizer stopped.
 */
using CommonUtility;

namespace JaltaZa.Implementation.ExpressionTokens
{
    public class NameRecognizer : INameRecognizer
    {
        private SymbolNameRecognizer mySymbolNameRecognizer;
        private FieldNameRecognizer myFieldNameRecognizer;

        public NameRecognizer()
        {
            mySymbolNameRecognizer = new SymbolNameRecognizer();
            myFieldNameRecognizer = new FieldNameRecognizer();
        }

        /// <summary>
        /// Wraps the string in a new Parser, so the caller never sees the end position.
        /// </summary>
        public NameRecognitionResult Recognize(string stream)
        {
            var parser = new Parser(stream);
            return Recognize(parser);
        }

        /// <summary>
        /// Both recognizers start from the parser's current position, which the caller must have
        /// set beforehand.
        /// </summary>
        public NameRecognitionResult Recognize(Parser parser)
        {
            int length = parser.GetPos();
            var fieldRecognitionResult = myFieldNameRecognizer.Recognize(parser);

            int lengthField = parser.GetPos();

            // Rewinding here is what lets the second recognizer see the same characters as the
            // first. Without it, the symbol recognizer would start after the field match.
            parser.SetPos(length);

            var symbolObjectRecognitionResult = mySymbolNameRecognizer.RecognizeQuick(parser);

            switch (fieldRecognitionResult.Status)
            {
                case NameRecognitionStatus.Complete:
                    // A complete field match loses only to a complete symbol match that is
                    // strictly longer. Ties go to the field result.
                    if (symbolObjectRecognitionResult.Status == NameRecognitionStatus.Complete)
                    {
                        // For example, a field match of "ab" (2 characters) loses to a symbol
                        // match of "ab.c" (4 characters), but a symbol match of "ab" does not
                        // replace it.
                        if (symbolObjectRecognitionResult.RecognizedString.Length > fieldRecognitionResult.RecognizedString.Length)
                        {
                            return symbolObjectRecognitionResult;
                        }
                        else
                        {
                            // The parser is currently at the symbol recognizer's end, so it has to
                            // be moved back to the end of the field match.
                            parser.SetPos(lengthField);

                            return fieldRecognitionResult;
                        }
                    }
                    else
                    {
                        parser.SetPos(lengthField);

                        return fieldRecognitionResult;
                    }
                case NameRecognitionStatus.Unfinished:
                    // An unfinished field match can be replaced by a symbol match that is complete
                    // or unfinished, provided it is strictly longer.
                    if (symbolObjectRecognitionResult.Status == NameRecognitionStatus.Complete || symbolObjectRecognitionResult.Status == NameRecognitionStatus.Unfinished)
                    {
                        if (symbolObjectRecognitionResult.RecognizedString.Length > fieldRecognitionResult.RecognizedString.Length)
                        {
                            return symbolObjectRecognitionResult;
                        }
                        else
                        {
                            parser.SetPos(lengthField);

                            return fieldRecognitionResult;
                        }
                    }
                    else
                    {
                        parser.SetPos(lengthField);

                        return fieldRecognitionResult;
                    }

                // When the field match is invalid, the symbol result is returned whatever its own
                // status, and the parser is left where the symbol pass stopped.
                case NameRecognitionStatus.Invalid:
                    return symbolObjectRecognitionResult;
                default:
                    return symbolObjectRecognitionResult;
            }
        }
    }
}
