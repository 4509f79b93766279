using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Utility;

namespace DORLABEX.Providers.KitProvider
{
    /// <summary>
    /// Lists the symbols a formula names, in order of first use, the way the symbol-name
    /// calculators read them: a daily time-series preprocessing that skips errors.
    /// </summary>
    public class FormulaSymbolsExtractor
    {
        public static readonly FormulaSymbolsExtractor Instance = new FormulaSymbolsExtractor();

        private FormulaSymbolsExtractor()
        {
        }

        public List<string> GetSymbols(string formula)
        {
            var preprocessor = new ExpPreprocessorTimeSeries(CommonExpressionEngineValueLinkFactory.NameProvider, "D", "", "") { SkipErrors = true };
            preprocessor.Preprocess(formula, new ExpPreprocessTSOptions { GenerateIndexOrDate = false }, out string _);
            return preprocessor.RecognizedSymbols.Select(a => a.Trim()).Distinct().ToList();
        }
    }
}
