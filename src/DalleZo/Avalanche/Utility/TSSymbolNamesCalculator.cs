/*
 * Produces the symbol names used by one or more expressions as a single string. The input is split
 * on "/\" into separate expressions. Each one is preprocessed with errors skipped, and its
 * recognized symbols are trimmed, de-duplicated and joined with "//". The groups from all
 * expressions are then de-duplicated and joined with "|". For example, "A+B/\C" gives "A//B|C" if
 * the preprocessor recognizes A and B in the first part and C in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;
using AvalancheValueLinks.Preprocessing;
using CommonUtility;


namespace DalleZo.Avalanche.Utility
{
    public class SymbolNamesCalculatorFactory : IFunctionValueCalculatorFactory
    {
        public IFunctionValueCalculator Create()
        {
            return new TSSymbolNamesCalculator();
        }
    }

    public class TSSymbolNamesCalculator : BaseFunctionCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            if (parameters.Any(p => ExpValue.IsNotCalculated(p)))
            {
                FireValueCalculated(this, ExpValue.NotCalculatedValue);
                return;
            }

            // Only the first parameter is used.
            this.CalculateValue(parameters[0]);
        }

        public virtual void CalculateValue(IExpValue expression)
        {
            String value = expression.AsString;
            List<String> expressions = new List<string>();

            // The test is > 0, so a separator at position 0 does not cause a split, and the whole
            // string is treated as one expression.
            if (value.IndexOf("/\\") > 0)
            {
                // RemoveEmptyEntries drops the empty pieces left by consecutive or trailing
                // separators.
                expressions = new List<string>(value.Split(new string[] { "/\\" }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                expressions.Add(value);
            }

            List<String> allExpressionResult = new List<string>();

            foreach (var expr in expressions)
            {   // Skipping possible errors
                // SkipErrors lets a bad expression still report whatever symbols were recognized
                // instead of stopping the whole list.
                var preprocessor = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, "D", "", "") { SkipErrors = true };

                String expressionWithReplacedKeys;
                // Prepare FE substituted with generated uniq symbols
                preprocessor.Preprocess(expr, new ExpPreprocessTSOptions { GenerateIndexOrDate = false }, out expressionWithReplacedKeys); 

                // Trimming happens before Distinct, so " A" and "A" count as one symbol. The order
                // of first appearance is kept.
                List<String> distinctKeys = preprocessor.RecognizedSymbols.Select(a => a.Trim()).Distinct().ToList(); // remove empty space and remove dublicated

                String interResult = "";

                if (distinctKeys.Count > 1) {
                    interResult = string.Join("//", distinctKeys.ToArray());
                } else if (distinctKeys.Count == 1) {
                    interResult = distinctKeys[0];
                }

                // Expressions without symbols add nothing. Groups are compared as whole joined
                // strings, so the same symbols in a different order are kept as separate groups.
                if ((interResult != "") && (!allExpressionResult.Contains(interResult))) {
                    allExpressionResult.Add(interResult);
                }



            }

            // Publishes an empty string when no expression had symbols.
            FireValueCalculated(this, new ExpValue(string.Join("|", allExpressionResult.ToArray()), JaltaZa.Interfaces.ExpressionValueType.String));

        }
    }
}
