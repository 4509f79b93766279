/*
 * Carries the inputs for one waterfall cell: the symbols, a field name, a row, and trade filters.
 * WaterfallCellResponse reads these values to check the symbols and field and to build its
 * time-and-sales filter.
 */
using DORLABEX.ConnectionManager.Factory.Kit;
using System.Collections.Generic;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class WaterfallCellRequest : Request<IKitConnector>
    {
        public IEnumerable<string> Symbols { get; }
        public string Field { get; }
        public int Row { get; }
        /// <summary>
        /// The response strips one enclosing pair of single quotes from the price, value, size and
        /// broker filters before use.
        /// </summary>
        public string PriceFilter { get; }
        public string ValueFilter { get; }
        public string SizeFilter { get; }
        public string BrokerIDFilter { get; }
        /// <summary>
        /// The response casts this straight to the tick-type filter enum.
        /// </summary>
        public int TypeFilter { get; }
        /// <summary>
        /// The response joins these with commas, and a null sequence becomes an empty string.
        /// </summary>
        public IEnumerable<string> ConditionsFilter { get; }
        public string ConditionsLogic { get; }
        public WaterfallCellRequest(IEnumerable<string> symbols, string field, int row, string priceFilter, string valueFilter, string sizeFilter, string brokerIDFilter, int typeFilter, IEnumerable<string> conditionsFilter, string conditionsLogic)
        {
            Symbols = symbols;
            Field = field;
            Row = row;
            PriceFilter = priceFilter;
            ValueFilter = valueFilter;
            SizeFilter = sizeFilter;
            BrokerIDFilter = brokerIDFilter;
            TypeFilter = typeFilter;
            ConditionsFilter = conditionsFilter;
            ConditionsLogic = conditionsLogic;
        }

        protected override IResponse GetResponse(IKitConnector dp) =>
            new WaterfallCellResponse(this, dp);
    }
}
