/*
 * Defines a forward-curve preprocessor on top of ExpPreprocessor. It takes a name provider plus
 * aggregation, index and date-time strings, and it starts with an empty RecognizedSymbols list.
 * Its Preprocess override ignores the units and options it receives: it reports a null error
 * message and returns an empty string. A nested options type carries a single GenerateIndexOrDate
 * flag for callers that pass options through IExpPreprocessOptions.
 */
using System.Collections.Generic;

namespace AvalancheValueLinks.Preprocessing
{
    using JaltaZa;
    using JaltaZa.Implementation.ExpressionTokens;
    using JaltaZa.Implementation.ExpressionUnits;
    using JaltaZa.Interfaces;

    using DalleZo.Avalanche;
    using DalleZo.Avalanche.ExpressionFunctions;
    using DalleZo.Avalanche.KitSupport;
    using DalleZo.Avalanche.Utility;

    using Tokenizer = JaltaZa.Implementation.ExpressionTokens.Tokenizer;
    using ShortNodeForwardCurve = JaltaZa.Implementation.ForwardCurves.ShortNodeForwardCurve;

    public class ExpPreprocessorForwardCurves : ExpPreprocessor
    {
        public List<string> RecognizedSymbols { get; private set; }

        private string myAggregationString;
        private string myIndexString;
        private string myDateTimeString;

        public ExpPreprocessorForwardCurves(INameProvider nameProvider, string aggregationString, string indexString, string dateTimeString) : base(nameProvider)
        {
            myAggregationString = aggregationString;
            myIndexString = indexString;
            myDateTimeString = dateTimeString;
            RecognizedSymbols = new List<string>();
        }

        public override string Preprocess(IEnumerable<ExpUnit> expUnits, IExpPreprocessOptions options, out string errorMessage)
        {
            errorMessage = null;
            return string.Empty;
        }

        public class ExpPreprocessFCOptions : IExpPreprocessOptions
        {
            public bool GenerateIndexOrDate { get; set; }

            public ExpPreprocessFCOptions()
            {
            }
        }
    }
}
