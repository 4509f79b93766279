/*
 * Prepares data aggregator series and tick requests through the flex preparator. Before
 * delegating, it adds a FILTERQUERY option taken from the aggregator symbol, and it converts
 * symbols with the aggregator utilities before they go into the message.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.dataaggregator;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public class DataAggregatorRequestPreparator : FlexRequestPreparator
    {
        public DataAggregatorRequestPreparator()
        {
        }

        /// <summary>
        /// Registers the filter consumer before delegating; the consumer is appended again on every
        /// call.
        /// </summary>
        public override IRequestOutputData PrepareRequest(IRequestInputData inputData)
        {
            AddFilterQueryOptions();
            return base.PrepareRequest(inputData);
        }

        public override IRequestOutputData PrepareTickRequest(IRequestInputData inputData)
        {
            AddFilterQueryOptions();
            return base.PrepareTickRequest(inputData);
        }

        private void AddFilterQueryOptions()
        {
            AppendAdditionalOptions(delegate(IDictionary<string, string> stringStringMap, IRequestInputData iRequestInputData) {
                DataAggregatorSymbol symbol = DataAggregatorSymbol.Create(iRequestInputData.SymbolName);
                if (symbol != null)
                {
                    // Both the key and the query are upper-cased and the query is put in quotes,
                    // so query abc gives "ABC". A symbol that does not parse sets an empty value.
                    stringStringMap["FilterQuery".ToUpper()] = "\"" + symbol.Query.ToUpper() + "\"";
                }
                else
                {
                    stringStringMap["FilterQuery".ToUpper()] = "";
                }
            });
        }

        protected internal override string ConvertSymbolForMessage(string symbol)
        {
            return DataAggregatorSymbolUtils.GenerateServerSymbol(symbol);
        }
    }
}
