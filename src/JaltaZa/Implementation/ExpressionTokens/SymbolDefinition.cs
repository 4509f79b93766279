/*
 * Parses text of the form "(Root) text-text=digits" into a SymbolDefinition, and returns null
 * whenever the text does not fit. A single index walks the string once. Each optional segment ends
 * at its delimiter or at the end of input, where a space is stored as a sentinel so that later
 * delimiter checks fail. The parenthesized root only selects Type.
 */
using System.Text;

namespace JaltaZa.Implementation.ExpressionTokens
{
    public class SymbolDefinition
    {
        public SymbolType Type { get; set; }
        /// <summary>
        /// Filled from the text between the single whitespace and the first '-' or '=', not from
        /// the parenthesized root.
        /// </summary>
        public string BareRoot { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// Filled from the text between '-' and '='.
        /// </summary>
        public string ExchangeExtension { get; set; }
        /// <summary>
        /// Filled from the leading digits after '='.
        /// </summary>
        public string SessionExtension { get; set; }
    }

    public class SymbolDefinitionFactory
    {
        /// <summary>
        /// Worked example: "(Fut) AB-C=12" gives Type Future, BareRoot "AB", ExchangeExtension "C"
        /// and SessionExtension "12", with Symbol holding the whole input.
        /// </summary>
        public static SymbolDefinition Create(string rawDefinition)
        {
            if (string.IsNullOrEmpty(rawDefinition))
            {
                return null;
            }

            var result = new SymbolDefinition();
            result.Symbol = rawDefinition;

            int index = 0;
            // Index 0 exists here, because null and empty input has already returned.
            char currentCharacter = rawDefinition[index];
            StringBuilder bareRootBuilder = new StringBuilder();
            StringBuilder exchangeCodeBuilder = new StringBuilder();
            StringBuilder sessionCodeBuilder = new StringBuilder();

            if (currentCharacter != '(')
            {
                return null;
            }
            else
            {
                // Every advance checks the length first; running out inside a required part
                // returns null.
                if (++index >= rawDefinition.Length)
                {
                    return null;
                }
                currentCharacter = rawDefinition[index];
                // The root is collected up to the first ')' with no nesting, and a missing ')'
                // returns null.
                while (currentCharacter != ')')
                {
                    bareRootBuilder.Append(currentCharacter);
                    if (++index >= rawDefinition.Length)
                    {
                        return null;
                    }
                    currentCharacter = rawDefinition[index];
                }
            }

            var bareRoot = bareRootBuilder.ToString();
            // The comparison ignores case, so "IND" is rejected too.
            if (string.Equals(bareRoot, "Ind", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // indexes are not symbols
                return null;
            }

            if (++index >= rawDefinition.Length)
            {
                return null;
            }
            currentCharacter = rawDefinition[index];
            // Exactly one whitespace character is consumed; any further spaces become the start of
            // the BareRoot text.
            if (!char.IsWhiteSpace(currentCharacter))
            {
                return null;
            }

            if (++index >= rawDefinition.Length)
            {
                return null;
            }
            currentCharacter = rawDefinition[index];
            // Reaching the end here stores ' ', so neither the '-' branch nor the '=' branch runs
            // afterwards.
            while (currentCharacter != '-' && currentCharacter != '=')
            {
                exchangeCodeBuilder.Append(currentCharacter);
                if (++index >= rawDefinition.Length)
                {
                    currentCharacter = ' ';
                    break;
                }
                currentCharacter = rawDefinition[index];
            }

            if (currentCharacter == '-')
            {
                // A '-' at the very end returns null, while "-=" leaves this segment empty.
                if (++index >= rawDefinition.Length)
                {
                    return null;
                }
                currentCharacter = rawDefinition[index];
                // Any further '-' characters stay in this segment; only '=' ends it.
                while (currentCharacter != '=')
                {
                    sessionCodeBuilder.Append(currentCharacter);
                    if (++index >= rawDefinition.Length)
                    {
                        currentCharacter = ' ';
                        break;
                    }
                    currentCharacter = rawDefinition[index];
                }
            }

            StringBuilder monthCodeBuilder = new StringBuilder();
            if (currentCharacter == '=')
            {
                if (++index >= rawDefinition.Length)
                {
                    return null;
                }
                currentCharacter = rawDefinition[index];
                // Only a leading run of digits is kept, so "=12x" yields "12" and "=x" yields an
                // empty string.
                while (char.IsDigit(currentCharacter))
                {
                    monthCodeBuilder.Append(currentCharacter);
                    if (++index >= rawDefinition.Length)
                    {
                        currentCharacter = ' ';
                        break;
                    }
                    currentCharacter = rawDefinition[index];
                }
            }

            SymbolType symbolType;
            // The kind is picked only after parsing, so text with any other root is fully scanned
            // and then returns null.
            if (string.Equals(bareRoot, "Fut", System.StringComparison.InvariantCultureIgnoreCase))
            {
                symbolType = SymbolType.Future;
            }
            else if (string.Equals(bareRoot, "FutOpt", System.StringComparison.InvariantCultureIgnoreCase))
            {
                symbolType = SymbolType.FutureOption;
            }
            else if (string.Equals(bareRoot, "Spread", System.StringComparison.InvariantCultureIgnoreCase))
            {
                symbolType = SymbolType.Spread;
            }
            else
            {
                return null;
            }

            // The exchange builder feeds BareRoot, the session builder feeds ExchangeExtension and
            // the month builder feeds SessionExtension; a missing segment gives an empty string.
            result.BareRoot = exchangeCodeBuilder.ToString();
            result.ExchangeExtension = sessionCodeBuilder.ToString();
            result.SessionExtension = monthCodeBuilder.ToString();
            result.Type = symbolType;

            return result;
        }
    }
}
