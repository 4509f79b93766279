/*
 * Extracts the symbol names recognized in an expression string and returns them as one string
 * value. Both calculators return NotCalculated when any parameter is not calculated, and otherwise
 * read only the first parameter. They run a time-series preprocessor over its text with errors
 * skipped, then trim and deduplicate the recognized symbols. One joins the symbols with a vertical
 * bar; the other first splits the input on the /\ separator, handles each part on its own and
 * joins the parts back with that separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;

namespace DalleZo.Avalanche.Utility
{
    public class FBSymbolNamesCalculator : TSSymbolNamesCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            if (parameters.Any(p => p.IsNotCalculated()))
            {
                this.FireValueCalculated(this, ExpValue.NotCalculatedValue);
            }
            else
            {
                this.CalculateValue(parameters[0]);
            }
        }

        public override void CalculateValue(IExpValue expression)
        {
            var s = expression.AsString;
            var splits = new List<string>();
            // Only a separator found after the first character triggers the split, and empty
            // pieces are dropped. If the preprocessor recognizes A and B in "A+B/\C" and C in the
            // second part, the result is A//B/\C.
            if (s.IndexOf(@"/\") > 0) splits = new List<string>(s.Split(new string[] { @"/\" }, StringSplitOptions.RemoveEmptyEntries));
            else splits.Add(s);
            var distinctList = new List<string>();
            foreach (var inputstring in splits)
            {
                var p = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, "D", "", "") { SkipErrors = true };
                string outStr;
                p.Preprocess(inputstring, new ExpPreprocessTSOptions() { GenerateIndexOrDate = false }, out outStr);
                var symbols = p.RecognizedSymbols.Select(a => a.Trim()).Distinct().ToList();
                var symbol = "";
                if (symbols.Count > 1) symbol = string.Join("//", symbols.ToArray());
                else if (symbols.Count == 1) symbol = symbols[0];
                // A part that yields no symbols, or the same joined string as an earlier part, is
                // left out.
                if (symbol != "" && !distinctList.Contains(symbol)) distinctList.Add(symbol);
            }
            this.FireValueCalculated(this, new ExpValue(string.Join(@"/\", distinctList.ToArray()), ExpressionValueType.String));
        }
    }

    public class FCSymbolNamesCalculator : BaseFunctionCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            if (parameters.Any(p => p.IsNotCalculated()))
            {
                this.FireValueCalculated(this, ExpValue.NotCalculatedValue);
            }
            else
            {
                this.CalculateValue(parameters[0]);
            }
        }

        public void CalculateValue(IExpValue expression)
        {
            var p = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, "D", "", "") { SkipErrors = true };
            string outStr;
            p.Preprocess(expression.AsString, new ExpPreprocessTSOptions() { GenerateIndexOrDate = false }, out outStr);
            var symbols = p.RecognizedSymbols.Select(a => a.Trim()).Distinct().ToList();
            // Symbols are joined in order, e.g. A|B; no symbols gives an empty string.
            var symbol = symbols.Count > 0 ? symbols.Aggregate((a, b) => a + '|' + b) : string.Empty;
            this.FireValueCalculated(this, new ExpValue(symbol, ExpressionValueType.String));
        }
    }
}
