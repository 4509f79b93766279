using UI.Common.Data.Interfaces;
using UI.FormulaBuilder.Model.Implementations;
using Parser = CommonUtility.Parser;

namespace UI.Common.Data
{
    /// <summary>
    /// Recognizes a field or a symbol name at the parser's position and keeps the longer match (the
    /// field on equal length); the parser is left at the end of the match returned.
    /// </summary>
    public class NameRecognizer : INameRecognizer
    {
        private readonly SymbolNameRecognizer mySymbolNameRecognizer = new SymbolNameRecognizer();
        private readonly FieldNameRecognizer myFieldNameRecognizer = new FieldNameRecognizer();

        public NameRecognitionResult Recognize(string stream)
        {
            return Recognize(new Parser(stream));
        }

        public NameRecognitionResult Recognize(Parser parser)
        {
            int begin = parser.GetPos();
            NameRecognitionResult field = myFieldNameRecognizer.Recognize(parser);
            int fieldEnd = parser.GetPos();

            parser.SetPos(begin);
            NameRecognitionResult symbol = mySymbolNameRecognizer.RecognizeQuick(parser);

            if (field.Status == NameRecognitionStatus.Invalid)
                return symbol;

            bool symbolCompetes = symbol.Status == NameRecognitionStatus.Complete
                || (field.Status == NameRecognitionStatus.Unfinished && symbol.Status == NameRecognitionStatus.Unfinished);
            if (symbolCompetes && symbol.RecognizedString.Length > field.RecognizedString.Length)
                return symbol;

            parser.SetPos(fieldEnd);
            return field;
        }
    }
}
