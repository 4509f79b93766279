using Irony;
using Irony.Parsing;

using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

using System.Linq;
using SyntaxError = ExpressionEngine.Exceptions.SyntaxError;

namespace ExpressionEngine.Parser
{
    /// <summary>
    /// Singleton wykorzystujący algorytm Irony do przetwarzania wyrażeń gramatycznych
    /// </summary>
    internal class Parser : IParser
    {
        /// <summary>
        /// Instancja Ironowego Parsera
        /// </summary>
        private readonly Irony.Parsing.Parser _parser;

        /// <summary>
        /// Instacja singletona
        /// </summary>
        private static readonly Parser _instance = new Parser();

        /// <summary>
        /// Statyczna metoda pobierająca instancję singletona
        /// </summary>
        public static Parser Instance => _instance;

        /// <summary>
        /// Konstruktor singletona inicjalizujący ironowy parser oraz gramatykę która zostanie użyta
        /// </summary>
        private Parser() => _parser = new Irony.Parsing.Parser(grammar: Grammar.Instance);

        /// <summary>
        /// Parsowanie wyrażenia matematycznego
        /// </summary>
        /// <param name="expression">Wyrażenie na podstawie którego zostanie frasowane drzewo gramatyczne</param>
        /// <returns>Drzewo gramatyczne</returns>
        public ParseTree Parse(string expression)
        {
            // The Irony parser and grammar are built once and shared by every engine that uses
            // this singleton.
            ParseTree result = _parser.Parse(expression);

            // Only the first parser message is reported, together with its column, line and
            // position.
            if (result.HasErrors())
            {
                LogMessage parserMessage = result.ParserMessages.FirstOrDefault();
                if (parserMessage is null)
                    throw new SyntaxError(message: "Invalid expression");
                throw new SyntaxError(message: $"Invalid input: \"{parserMessage.Message}\", Column {parserMessage.Location.Column}, Line {parserMessage.Location.Line}, Position {parserMessage.Location.Position}");
            }

            return result;
        }
    }
}
