/*
 * Gathers thirteen constructor arguments into public fields; only the two string sequences are
 * changed, each copied into a fresh list, and every other value is kept as passed.
 */
using System.Collections.Generic;
using System.Linq;

namespace SeltaNia
{
    public class PyTimeAndSalesRequest
    {
        public string ViewType;
        public List<string> Symbols;
        public List<string> Fields;
        public string Start;
        public string End;
        public int Count;
        public string PriceFilter;
        public string ValueFilter;
        public string SizeFilter;
        public string BrokerID;
        public int TypeFilter;
        public string Conditions;
        public string ConditionsLogicOperator;
        public PyTimeAndSalesRequest(string viewType, IEnumerable<string> symbols, IEnumerable<string> fields, string start, string end, int count, string priceFilter, string valueFilter, string sizeFilter, string brokerID, int typeFilter, string conditions, string conditionsLogicOperator)
        {
            ViewType = viewType;
            // ToList runs a deferred query once, so later changes to the source don't reach this
            // request, and a null sequence throws.
            Symbols = symbols.ToList();
            Fields = fields.ToList();
            // Start and End stay plain strings here, so they are not parsed or checked for order.
            Start = start;
            End = end;
            Count = count;
            PriceFilter = priceFilter;
            ValueFilter = valueFilter;
            SizeFilter = sizeFilter;
            BrokerID = brokerID;
            TypeFilter = typeFilter;
            Conditions = conditions;
            ConditionsLogicOperator = conditionsLogicOperator;
        }
    }
}
