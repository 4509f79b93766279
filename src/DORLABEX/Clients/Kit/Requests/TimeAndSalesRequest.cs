/*
 * Keeps every setting of a time-and-sales query in private properties and exposes them only as an
 * ordered string list through GetFnParams. The constructor stores the thirteen values unchecked.
 * GetResponse passes this request and the connector to a TimeAndSalesResponse.
 */
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;

namespace DORLABEX.Clients.Kit.Requests
{
    public class TimeAndSalesRequest : Request<IKitConnector>
    {
        private string ViewType { get; }
        /// <summary>
        /// Each entry maps a symbol to the fields requested for it, and GetFnParams expands the
        /// pairs into symbol.field items.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string[]>> SymbolsAndFields { get;  }

        private string Start { get; }

        private string End { get; }

        private string Count { get; }

        private string PriceFilter { get;  }

        private string ValueFilter { get; }

        private string SizeFilter { get; }

        private string BrokerID { get; }

        private int TypeFilter { get; }

        private string Conditions { get; }

        private string ConditionsLogic { get; }

        private string ClientID { get; }

        public TimeAndSalesRequest(string viewType, IEnumerable<KeyValuePair<string, string[]>> symbolsAndFields, string start, string end, 
                                    string count, string priceFilter, string valueFilter, string sizeFilter, string brokerID, int typeFilter,
                                    string conditions, string conditionsLogic, string clientID)
        {
            ViewType = viewType;
            SymbolsAndFields = symbolsAndFields;
            Start = start;
            End = end;
            Count = count;
            PriceFilter = priceFilter;
            ValueFilter = valueFilter;
            SizeFilter = sizeFilter;
            BrokerID = brokerID;
            TypeFilter = typeFilter;
            Conditions = conditions;
            ConditionsLogic = conditionsLogic;
            ClientID = clientID;
        }

        /// <summary>
        /// Always yields thirteen items in the same order, nulls included, so each value keeps a
        /// fixed position. TypeFilter, the only non-string, is sent as its decimal text.
        /// </summary>
        public IEnumerable<string> GetFnParams()
        {
            yield return ViewType;
            // Flattens symbols and fields into one string joined by "//". For example,
            // {A:[Bid,Ask], B:[Last]} becomes "A.Bid//A.Ask//B.Last", and a symbol with an empty
            // field array adds nothing.
            yield return string.Join("//", SymbolsAndFields.SelectMany(symbolsAndFields => symbolsAndFields.Value.Select(field => symbolsAndFields.Key + "." + field)));
            yield return Start;
            yield return End;
            yield return Count; ;
            yield return PriceFilter;
            yield return ValueFilter;
            yield return SizeFilter; ;
            yield return BrokerID;
            yield return TypeFilter.ToString(); ;
            yield return Conditions;
            yield return ConditionsLogic;
            yield return ClientID;
        }

        protected override IResponse GetResponse(IKitConnector dp) => 
            new TimeAndSalesResponse(this, dp);
    }
}
