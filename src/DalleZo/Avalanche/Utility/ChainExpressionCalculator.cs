/*
 * Combines the chains and symbols of several expressions into one ChainInfo XML string.
 * CalculateValue reads the month count and relative flag, puts one empty slot per expression into
 * myResults, and then starts one ExpPreprocessorFCChain per expression. Each PreprocessingFinished
 * callback fills the slot for its code. Only when every slot is filled are the results merged and
 * published through FireValueCalculated. myResults is the state shared between the start call and
 * the callbacks, so all slots are seeded before any preprocessor starts, in case a preprocessor
 * finishes during Preprocess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JaltaZa.Interfaces;
using CommonUtility;
using DalleZo.Avalanche;
using AvalancheValueLinks.Preprocessing;
using DalleZo.Avalanche.TimeSeriesSuite;
using StatusSource = DalleZo.Avalanche.StatusSource;
using StatusCode = DalleZo.Avalanche.StatusCode;
using StatusChanged = DalleZo.Avalanche.StatusChanged;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche.Expressions;
namespace DalleZo.Avalanche.Utility
{
    // Creates calculators
    public class ChainExpressionCalculatorFactory : IFunctionValueCalculatorFactory
    {
        #region IFunctionValueCalculatorFactory Members

        public IFunctionValueCalculator Create()
        {
            // Each Create returns a new calculator, so the myResults state of one use is never
            // seen by another.
            return new ChainExpressionCalculator();
        }

        #endregion
    }

    public class ChainExpressionCalculator : BaseFunctionCalculator
    {
        /// <summary>
        /// One entry per input expression, keyed by the expression string. Item2 stays null until
        /// that expression's preprocessing finishes. Two identical expression strings get two
        /// entries, and the callback for that code fills both.
        /// </summary>
        List<Tuple<String, ChainPreprocessorResult>> myResults = new List<Tuple<string /*feed code*/, ChainPreprocessorResult>>();
        string myFilter;
        int myMaxNumber;
        bool myIsRelative;

        public override void CalculateValue(List<IExpValue> parameters)
        {
            // Parameters are read as expression array, filter, month count and relative flag. If
            // any of them is not calculated yet, NotCalculatedValue is published instead of a
            // result.
            if (parameters.Any(p => ExpValue.IsNotCalculated(p)))
            {
                FireValueCalculated(this, ExpValue.NotCalculatedValue);
                return;
            }

            this.CalculateValue(parameters[0], parameters[1]/*filter*/, parameters[2]/*number_of_month*/, parameters[3]/*isRelative*/);
        }

        public void CalculateValue(IExpValue expression, IExpValue filter, IExpValue numberOfMonth, IExpValue isRelative)
        {
            // Replaced on every evaluation so that results of a previous evaluation can't be
            // merged into this one.
            myResults = new List<Tuple<string, ChainPreprocessorResult>>();
            NameProvider np = new NameProvider();

            // "all", in any letter case, becomes 0 before it is passed to the preprocessor. Any
            // other value must convert through AsLong, and it is then cast to int.
            if (numberOfMonth.AsString.Equals("all", StringComparison.InvariantCultureIgnoreCase))
            {
                this.myMaxNumber = 0;
            }
            else
            {
                try
                {
                    this.myMaxNumber = (int)numberOfMonth.AsLong;
                }
                catch
                {
                    // A month count that can't be converted stops the evaluation before any
                    // preprocessor is started.
                    FireValueCalculated(this, ExpValue.CreateError("Invalid aggregation string"));
                    return;
                }
            }

            myIsRelative = isRelative.AsBool;

            // Seeding every slot first keeps TryMergeChainResults from seeing a complete set after
            // only the first preprocessor has reported.
            foreach (IExpValue ev in expression.AsArray)
            {
                myResults.Add(new Tuple<string, ChainPreprocessorResult>(ev.AsString, null));
            }

            foreach (IExpValue ev in expression.AsArray)
            {
                var fcPreprocessor = new ExpPreprocessorFCChain(CommonExpressionEngineValueLinkFactory.CurrentKit, ev.AsString, filter.AsString, myMaxNumber, myIsRelative);
                // Every preprocessor reports to the same handler, which finds its slot by the code
                // passed back.
                fcPreprocessor.PreprocessingFinished += new Action<String, ChainPreprocessorResult>(fcPreprocessor_PreprocessingFinished);
                fcPreprocessor.Preprocess();
            }
        }

        void fcPreprocessor_PreprocessingFinished(String code, ChainPreprocessorResult result)
        {
            // The loop does not stop at the first match, so duplicate expression strings all
            // receive the same result.
            for (int i = 0; i < myResults.Count; i++)
            {
                if (myResults[i].Item1 == code)
                {
                    myResults[i] = new Tuple<string, ChainPreprocessorResult>(code, result);
                }
            }

            // The merge returns null while any slot is still empty. Earlier callbacks therefore
            // publish nothing, and the last callback to arrive publishes the value.
            var mergedResult = TryMergeChainResults();

            if (mergedResult != null)
            {
                // Counts are listed in myResults order, the same order in which the merge appended
                // the chains. For example, counts 2 and 3 mean merged chains 0–1 come from the
                // first expression and chains 2–4 from the second.
                var countByExpression = new List<Tuple<string, int>>();
                foreach (var r in myResults)
                {
                    countByExpression.Add(new Tuple<string, int>(r.Item1, r.Item2.ChainExpressions.Count));
                }
                var expValue = new ExpValue(CreateChainXML(mergedResult, countByExpression));
                FireValueCalculated(this, expValue);
            }
        }

        ChainPreprocessorResult TryMergeChainResults()
        {
            ChainPreprocessorResult mergedResult = new ChainPreprocessorResult();

            // The merge is all-or-nothing: a single unfinished expression makes it return null.
            if (myResults.All(v => v.Item2 != null))
            {
                foreach (ChainPreprocessorResult result in myResults.Select(r => r.Item2))
                {
                    // Chain expressions are appended in slot order, and duplicates are kept.
                    foreach (String chainExpression in result.ChainExpressions)
                    {
                        mergedResult.ChainExpressions.Add(chainExpression);
                    }
                    // Symbols are combined with Union, so a symbol used by several expressions
                    // appears once.
                    mergedResult.Symbols = mergedResult.Symbols.Union(result.Symbols).ToList();
                }
            }
            else
            {
                return null;
            }

            return mergedResult;
        }

        private string CreateChainXML(ChainPreprocessorResult chainResult, List<Tuple<String, int>> countByExpression)
        {
            XDocument document = new XDocument();

            // Output shape: ChainInfo holds MetaData/Order with one ExpressionCount per expression
            // (text is the code, Count is an attribute), then Chains/Chain/Expression, then
            // Symbols/Symbol/Name.
            XElement chainInfoEL = new XElement("ChainInfo");

            XElement metaDataEL = new XElement("MetaData");

            XElement orderEL = new XElement("Order");
            foreach (var r in countByExpression)
            {
                var expressionCountEL = new XElement("ExpressionCount", r.Item1, new XAttribute("Count", r.Item2));
                orderEL.Add(expressionCountEL);
            }
            metaDataEL.Add(orderEL);

            chainInfoEL.Add(metaDataEL);

            XElement chainsEL = new XElement("Chains");
            foreach (String chain in chainResult.ChainExpressions)
            {
                XElement chainEL = new XElement("Chain", new XElement("Expression", chain));
                chainsEL.Add(chainEL);
            }

            chainInfoEL.Add(chainsEL);

            XElement symbolsEL = new XElement("Symbols");
            foreach (String symbol in chainResult.Symbols)
            {
                XElement symbolEL = new XElement("Symbol", new XElement("Name", symbol));
                symbolsEL.Add(symbolEL);
            }
            chainInfoEL.Add(symbolsEL);

            document.Add(chainInfoEL);

            return document.ToString();
        }
    }
}
