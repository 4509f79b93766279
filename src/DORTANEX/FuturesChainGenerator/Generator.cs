/*
 * Tokenizes an expression made of symbols, numbers, double-quoted tokens and + - * / ( ). It feeds
 * each token to an ExpressionEvaluator and returns that evaluator's chain object, which may become
 * ready later because chain symbols resolve through a service. The filter letters, isRelative and
 * count are passed unchanged to every symbol operand.
 */
using DORTANEX.FuturesChainGenerator.Operands;
using DORTANEX.FuturesChainGenerator.Operators;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator
{
    public static class Generator
    {
        private static readonly HashSet<char> _operators = new HashSet<char>(new[] { '+', '-', '*', '/', '(', ')' });

        public static IExpressionsChain GenerateChain(string expression, string filter, bool isRelative, int? count = null)
        {
            var es = new ExpressionEvaluator();

            // A null or empty filter means no filtering. Otherwise letters match
            // case-insensitively through CharEqualityComparer.
            var filterMap = string.IsNullOrEmpty(filter) ? null : new HashSet<char>(filter, CharEqualityComparer.Instance);

            // Parse is lazy, so each operand is constructed, and may start its service request,
            // only as this loop reaches it.
            foreach (var item in Parse(expression, filterMap, isRelative, count))
                es.Add(item);

            return es.Evaluate();
        }

        /// <summary>
        /// i marks where the current token started. A quoted token runs from its opening quote to
        /// its closing quote, both quotes included, and any text before an opening quote must be
        /// blank or a syntax error is thrown. If a quote is never closed, the rest of the string
        /// from that quote becomes the last operand.
        /// </summary>
        private static IEnumerable<ExpressionItem> Parse(string expression, HashSet<char> filter, bool isRelative, int? count)
        {
            var i = 0;
            var n = expression.Length;

            var isQuoted = false;

            for (var j = 0; j < n; ++j)
            {
                var item = expression[j];

                if (isQuoted)
                {
                    if (item == '"')
                    {
                        isQuoted = false;

                        var str = expression.Substring(i, j - i + 1).Trim();

                        if (string.Empty != str)
                            yield return CreateOperands(str, filter, isRelative, count);

                        i = j + 1;

                        continue;
                    }
                }
                else
                {
                    if (item == '"')
                    {
                        var str = expression.Substring(i, j - i);

                        if (!string.IsNullOrWhiteSpace(str))
                            throw new InvalidOperationException($"Invalid input: Syntax error at position {j}.");

                        isQuoted = true;
                        i = j;

                        continue;
                    }

                    if (_operators.Contains(item))
                    {
                        // A '-' stays inside a token when it follows a non-space character and
                        // precedes a letter. So 'AB-C' is one token, while 'AB - C' and 'AB-1'
                        // both contain a subtraction.
                        if (item == '-' && (j != 0 && !char.IsWhiteSpace(expression[j - 1]) && j + 1 != expression.Length && char.IsLetter(expression[j + 1])))
                            continue;

                        var length = j - i;
                        var str = expression.Substring(i, length).Trim();

                        if (string.Empty != str)
                            yield return CreateOperands(str, filter, isRelative, count);

                        yield return CreateOperator(item);

                        i = j + 1;
                    }
                }
            }

            if (i < n)
            {
                var str = expression.Substring(i, n - i).Trim();

                if (string.Empty != str)
                    yield return CreateOperands(str, filter, isRelative, count);
            }
        }

        private static ExpressionItem CreateOperands(string token, HashSet<char> filter, bool isRelative, int? count)
        {
            // Tokens that VisualBasic's IsNumeric accepts become constants; every other token
            // becomes a symbol.
            if (Information.IsNumeric(token))
                return Operands.Factory.CreateConst(token);
            else
                return Operands.Factory.CreateSymbol(token, filter, isRelative, count);
        }

        private static ExpressionItem CreateOperator(char @operator)
        {
            return Operators.Factory.Create(@operator);
        }
    }
}
