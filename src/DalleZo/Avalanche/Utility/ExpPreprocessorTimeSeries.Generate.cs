using System.Collections.Generic;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    public partial class ExpPreprocessorTimeSeries
    {
        /// <summary>
        /// A call of a known study, optionally followed by ":Field", becomes
        /// Study("name", "field", "aggregation", arguments...), the order StudyCalculator reads.
        /// Each argument is converted on its own, so a symbol argument becomes its TimeSeries call.
        /// </summary>
        public string GenerateStudy(ExpUnit[] units, int startIndex, out int endIndex, IExpPreprocessOptions options, out string errorMessage)
        {
            endIndex = startIndex;
            errorMessage = string.Empty;
            var function = units[startIndex] as ExpUnitFunction;
            if (function == null || !IsExactlyStudy(function.Name))
                return null;

            string field = string.Empty;
            if (startIndex + 2 < units.Length && units[startIndex + 1] is ExpUnitGrammarSymbol && units[startIndex + 2] is ExpUnitName
                && (units[startIndex + 1] as ExpUnitGrammarSymbol).SymbolType == GrammarSymbolType.Collon)
            {
                field = (units[startIndex + 2] as ExpUnitName).Name.Trim();
                endIndex = startIndex + 2;
            }

            var parameters = new List<string> { AddQuotes(function.Name), AddQuotes(field), AddQuotes(myAggregationString) };
            foreach (var parameter in function.Parameters)
            {
                string converted = convertArgument(parameter, options, out errorMessage);
                if (converted == null)
                    return null;
                parameters.Add(converted);
            }

            string result = GenerateFunction("Study", parameters.ToArray());
            if (options is ExpPreprocessTSOptions && (options as ExpPreprocessTSOptions).GenerateIndexOrDate)
            {
                result = GenerateFunction("ElementAt", new string[] { result, AddQuotes(myDateTimeString), AddQuotes(myIndexString) });
            }
            errorMessage = string.Empty;
            return result;
        }

        /// <summary>
        /// Any other unit keeps its text; a function call keeps its name and has its arguments
        /// converted. An invalid unit reports an error.
        /// </summary>
        public string GenerateUnprocessed(ExpUnit[] units, int startIndex, out int endIndex, IExpPreprocessOptions options, out string errorMessage)
        {
            endIndex = startIndex;
            errorMessage = string.Empty;
            var unit = units[startIndex];
            if (unit is ExpUnitInvalid)
            {
                errorMessage = string.Format("Invalid expression at position {0}", unit.Position);
                return (unit.Definition ?? string.Empty) + " ";
            }

            var function = unit as ExpUnitFunction;
            if (function != null)
            {
                var parameters = new List<string>();
                foreach (var parameter in function.Parameters)
                {
                    string converted = convertArgument(parameter, options, out errorMessage);
                    if (converted == null)
                        return null;
                    parameters.Add(converted);
                }
                errorMessage = string.Empty;
                return GenerateFunction(function.Name, parameters.ToArray()) + " ";
            }
            return (unit.Definition ?? string.Empty) + " ";
        }

        /// <summary>
        /// An argument comes parsed as a root holding its own units.
        /// </summary>
        private string convertArgument(ExpUnit parameter, IExpPreprocessOptions options, out string errorMessage)
        {
            var root = parameter as ExpUnitRoot;
            IEnumerable<ExpUnit> units = root != null ? (IEnumerable<ExpUnit>)root.Formulas : new[] { parameter };
            return Preprocess(units, argumentOptions(options), out errorMessage);
        }

        /// <summary>
        /// Arguments are whole series: the same options, but never wrapped in ElementAt.
        /// </summary>
        private static IExpPreprocessOptions argumentOptions(IExpPreprocessOptions options)
        {
            var tsOptions = options as ExpPreprocessTSOptions;
            if (tsOptions == null || !tsOptions.GenerateIndexOrDate)
                return options;
            return new ExpPreprocessTSOptions { GenerateIndexOrDate = false, EndDate = tsOptions.EndDate, IntradayTimeRange = tsOptions.IntradayTimeRange };
        }
    }
}
