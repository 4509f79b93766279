using Irony.Parsing;

namespace ExpressionEngine.Parser
{
    /// <summary>
    /// Gramatyka języka wejściowego
    /// </summary>
    [Language(
        languageName: "Expression",
        version: "1.0",
        description: "Dynamic geometry expression evaluator")]
    public class Grammar : XLParser.ExcelFormulaGrammar
    {
        /// <summary>
        /// Poziomy ważności programu
        /// </summary>
        private static class Precedence
        {
            /// <summary>
            /// Wysoki priorytet ||
            /// </summary>
            public const int LogicalOR = -2;

            /// <summary>
            /// Wysoki priorytet &&
            /// </summary>
            public const int LogicalAND = -1;

            /// <summary>
            /// Priorytet operatorów prefixowych
            /// </summary>
            public const int UnaryPreFix = 7;
        }

        /// <summary>
        /// Statyczna instancja gramatyki
        /// </summary>
        private static readonly Grammar _instance = new Grammar();

        /// <summary>
        /// Konstruktor gramatyki
        /// </summary>
        private Grammar()
        {
            // Adds !, ++ and -- as prefix operators alongside the inherited Excel prefix
            // operators, all at the same prefix precedence.
            PrefixOp.Rule = PrefixOp.Rule
                          | ImplyPrecedenceHere(Precedence.UnaryPreFix) + NotOperator
                          | ImplyPrecedenceHere(Precedence.UnaryPreFix) + IncrementOperator
                          | ImplyPrecedenceHere(Precedence.UnaryPreFix) + DecrementOperator;

            // Adds || and && as infix operators next to the Excel infix operators.
            InfixOp.Rule = InfixOp.Rule
                         | OrOperator
                         | AndOperator;

            // The negative precedences make || bind looser than &&, and both bind looser than the
            // inherited operators; both are left-associative.
            RegisterOperators(Precedence.LogicalOR, Associativity.Left, OrOperator);
            RegisterOperators(Precedence.LogicalAND, Associativity.Left, AndOperator);
        }

        /// <summary>
        /// Statyczna właściwość do instancji gramaytyki
        /// </summary>
        public static Grammar Instance => _instance;

        /// <summary>
        /// Zdefiniowany operator !
        /// </summary>
        public Terminal NotOperator => ToTerm(text: "!");

        /// <summary>
        /// Zdefiniowany operator &&
        /// </summary>
        public Terminal AndOperator => ToTerm(text: "&&");

        /// <summary>
        /// Zdefiniowany operator ||
        /// </summary>
        public Terminal OrOperator => ToTerm(text: "||");

        /// <summary>
        /// Zdefiniowany operator ++
        /// </summary>
        public Terminal IncrementOperator => ToTerm(text: "++");

        /// <summary>
        /// Zdefiniowany operator --
        /// </summary>
        public Terminal DecrementOperator => ToTerm(text: "--");
    }
}
