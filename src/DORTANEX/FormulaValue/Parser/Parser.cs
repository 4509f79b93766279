/*
 * Parses expression text with Irony using the grammar built for the given argument separator and
 * returns the tree on success. On errors, the first parser message, with its column, line and
 * position, becomes a SyntaxError; a generic one is thrown when there is no message.
 */
using System.Linq;
using Irony.Parsing;
using ExpressionEngine.Exceptions;
using SyntaxError = ExpressionEngine.Exceptions.SyntaxError;

namespace DORTANEX.FormulaValue.Parser
{
    class Parser : global::ExpressionEngine.Interfaces.IParser
    {
        readonly Irony.Parsing.Parser _parser;
        public Parser(string argSeparator)
        {
            _parser = new Irony.Parsing.Parser(new Grammar(argSeparator));
        }
        public ParseTree Parse(string expression)
        {
            var tree = _parser.Parse(expression);
            if (tree.HasErrors())
            {
                var message = tree.ParserMessages.FirstOrDefault();
                if (message is null)
                    throw new SyntaxError("Invalid expression");

                throw new SyntaxError($"Invalid input: \"{message.Message}\", Column {message.Location.Column}, Line {message.Location.Line}, Position {message.Location.Position}");
            }

            return tree;
        }
    }
}
