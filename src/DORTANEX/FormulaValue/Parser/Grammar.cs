/*
 * Extends the Excel formula grammar so argument lists use a separator chosen at construction. A
 * dot also works as a left-associative infix operator with precedence 100.
 */
using Irony.Parsing;
using XLParser;

namespace DORTANEX.FormulaValue.Parser
{
    [Language("Expression", "1.0", "Dynamic geometry expression evaluator")]
    class Grammar : ExcelFormulaGrammar
    {
        readonly string _argSeparator;
        private static class Precedence
        {
            public const int Point = 100;
        }
        public Terminal PointOperator => ToTerm(".");
        public Terminal ArgSeparator => ToTerm(_argSeparator);
        public Grammar(string argSeparator)
        {
            _argSeparator = argSeparator;
            Arguments.Rule = MakeStarRule(Arguments, ArgSeparator, Argument);
            InfixOp.Rule |= PointOperator;
            RegisterOperators(Precedence.Point, Associativity.Left, PointOperator);
        }
    }
}
