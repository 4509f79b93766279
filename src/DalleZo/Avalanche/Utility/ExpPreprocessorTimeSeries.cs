/*
 * Rewrites a parsed expression into TimeSeries function calls. Preprocess walks the unit array
 * left to right, and at each position GetNextCode tries GenerateStudy, then GenerateTimeSeries,
 * then GenerateUnprocessed. The generator that applies reports the last unit it consumed through
 * endIndex, and the loop resumes one past it. A name, optionally followed by a colon and a field,
 * becomes TimeSeries(name, field, aggregation[, endDate][, range]), optionally wrapped in
 * UnitOfMeasure and ElementAt. Every name reaching GenerateTimeSeries is appended to
 * RecognizedSymbols, which keeps growing across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.TimeSeriesSuite;
using CommonUtility;

namespace DalleZo.Avalanche.Utility
{
    public partial class ExpPreprocessorTimeSeries : ExpPreprocessor
    {
        /// <summary>returns a list of all symbols recognized in the preprocessing stage</summary>
        public List<string> RecognizedSymbols { get; private set; }
        /// <summary>
        /// Passed as the third TimeSeries argument; the index and date-time strings below are used
        /// only as ElementAt arguments.
        /// </summary>
        string myAggregationString;
        string myIndexString;
        string myDateTimeString;

        public ExpPreprocessorTimeSeries(INameProvider nameProvider, string aggregationString, string indexString, string dateTimeString)
            : base (nameProvider)
        {
            myAggregationString = aggregationString;
            myIndexString = indexString;
            myDateTimeString = dateTimeString;
            RecognizedSymbols = new List<string>();
        }

        public override string Preprocess(IEnumerable<ExpUnit> expUnits, IExpPreprocessOptions options, out string errorMessage)
        {
            var resultBuilder = new StringBuilder();
            var unitsArray = expUnits.ToArray();

            // ii advances inside the body rather than in the loop header, because one step may
            // consume several units.
            for (int ii = 0; ii < unitsArray.Length;)
            {
                int newII;
                var replacement = GetNextCode(unitsArray, ii, out newII, options, out errorMessage);
                if (!SkipErrors)
                {
                    // With SkipErrors off, the first error aborts and returns null. With it on,
                    // errors are ignored and the message is reset to empty at the end.
                    if (!string.IsNullOrEmpty(errorMessage)) return null;
                }
                if (replacement == null)
                {
                    // A null replacement ends the walk, so any units after that point produce no
                    // output.
                    break; // nothing found
                }
                ii = newII + 1;
                resultBuilder.Append(replacement);
            }            

            errorMessage = string.Empty;
            return resultBuilder.ToString().TrimEnd();
        }

        public string GetNextCode(ExpUnit[] units, int startIndex, out int endIndex, IExpPreprocessOptions options, out string errorMessage)
        {
            string code = GenerateStudy(units, startIndex, out endIndex, options, out errorMessage);
            if (!SkipErrors)
            { 
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return null;
                }
            }
            
            // An empty result means the generator did not apply, so the next one is tried; each
            // attempt overwrites endIndex.
            if (string.IsNullOrEmpty(code))
            {
                code = GenerateTimeSeries(units, startIndex, out endIndex, options, out errorMessage);
                if (!SkipErrors)
                {
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(code))
                {
                    code = GenerateUnprocessed(units, startIndex, out endIndex, options, out errorMessage);
                    if (!SkipErrors)
                    {
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            return null;
                        }
                    }
                }
            }
            return code;
        }

        public string GenerateTimeSeries(ExpUnit[] units, int startIndex, out int endIndex, IExpPreprocessOptions options, out string errorMessage)
        {
            endIndex = startIndex;
            if (units[startIndex] is ExpUnitName)
            {
                string name = (units[startIndex] as ExpUnitName).Name;
                RecognizedSymbols.Add(name);

                string field = string.Empty;
                string unitOfMeasure = null;
                // Recognises the name:field form: units Name(X), Colon, Name(Y) give field Y.
                // endIndex moves two units ahead so that Y is not processed again as a name.
                if (startIndex + 2 < units.Length && units[startIndex + 1] is ExpUnitGrammarSymbol && units[startIndex + 2] is ExpUnitName)
                {
                    if (startIndex + 2 < units.Length && (units[startIndex + 1] as ExpUnitGrammarSymbol).SymbolType == GrammarSymbolType.Collon)
                    {
                        field = (units[startIndex + 2] as ExpUnitName).Name.Trim();

                        // A field carrying a unit has the unit split off and keeps the bare item.
                        // A field carrying a currency becomes item[currency], replacing whatever
                        // field the unit split left.
                        ItemWithUnitOfMeasure fieldWithUnit = new ItemWithUnitOfMeasure(field);
                        if (fieldWithUnit.hasUnit)
                        {
                            unitOfMeasure = fieldWithUnit.postfixUnit;
                            field = fieldWithUnit.item;
                        }
                        if (fieldWithUnit.hasCurrency)
                        {
                            field = String.Format("{0}[{1}]", fieldWithUnit.item, fieldWithUnit.postfixCurrency);                            
                        }
					
                        endIndex = startIndex + 2;
                    }
                }
                // The name is checked for a postfix unit only when the field supplied none; the
                // name itself is passed on unchanged.
                if (unitOfMeasure == null)
                {
                    ItemWithUnitOfMeasure symbolWithUnit = new ItemWithUnitOfMeasure(name);
                    if (symbolWithUnit.hasPostfixUnit)
                    {
                        unitOfMeasure = symbolWithUnit.postfixUnit;
                    }
                }

                string result;
                var optionsTS = options as ExpPreprocessTSOptions;
                // A non-minimum EndDate adds the date as the fourth argument, plus the intraday
                // range as the fifth when one is set. With no end date but a range, an empty
                // string fills the fourth slot so the range keeps its position.
                if (options is ExpPreprocessTSOptions && optionsTS.EndDate != DateTime.MinValue)
                {
                    if (!string.IsNullOrEmpty(optionsTS.IntradayTimeRange))
                    {
                        result = GenerateFunction("TimeSeries", new string[] { AddQuotes(name), AddQuotes(field), AddQuotes(myAggregationString), AddQuotes(optionsTS.EndDate.ToString()), AddQuotes(optionsTS.IntradayTimeRange) });
                    }
                    else
                    {
                        result = GenerateFunction("TimeSeries", new string[] { AddQuotes(name), AddQuotes(field), AddQuotes(myAggregationString), AddQuotes(optionsTS.EndDate.ToString()) });
                    }
                }
                else if (options is ExpPreprocessTSOptions && !string.IsNullOrEmpty(optionsTS.IntradayTimeRange) )
                {                    
                    result = GenerateFunction("TimeSeries", new string[] { AddQuotes(name), AddQuotes(field), AddQuotes(myAggregationString), AddQuotes(""), AddQuotes(optionsTS.IntradayTimeRange) });
                }
                else 
                {
                    result = GenerateFunction("TimeSeries", new string[] { AddQuotes(name), AddQuotes(field), AddQuotes(myAggregationString) });
                }

                // The wrapping order gives, for name A, no field and aggregation D,
                // ElementAt(UnitOfMeasure(TimeSeries("A", "", "D"), "u"), dateTime, index).
                if (unitOfMeasure != null)
                {
                    result = GenerateFunction("UnitOfMeasure", new string[] { result, AddQuotes(unitOfMeasure) });
                }

                if (options is ExpPreprocessTSOptions && (options as ExpPreprocessTSOptions).GenerateIndexOrDate)
                {
                    result = GenerateFunction("ElementAt", new string[] { result, AddQuotes(myDateTimeString), AddQuotes(myIndexString) });
                }
                errorMessage = string.Empty;
                return result;
            }
            errorMessage = string.Empty;
            // A unit that is not a name yields null, so GetNextCode falls through to
            // GenerateUnprocessed.
            return null;
        }

        private string GenerateFunction(string name, params string[] parameters)
        {
            return string.Format("{0}({1})", name,
                string.Join(", ", parameters));
        }

        private string AddQuotes(string textToQuote)
        {
            // Surrounding double quotes are stripped before quoting, so both abc and "abc" become
            // "abc".
            return string.Format("\"{0}\"", textToQuote.Trim('"'));
        }
    }

    /// <summary>
    /// Only this options type enables end dates, intraday ranges and ElementAt wrapping; any other
    /// IExpPreprocessOptions gets the three-argument TimeSeries call.
    /// </summary>
    public class ExpPreprocessTSOptions : IExpPreprocessOptions
    {
        public bool GenerateIndexOrDate { get; set; }
        public DateTime EndDate { get; set; }
        public string IntradayTimeRange { get; set; }
    }
}
