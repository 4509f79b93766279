/*
 * Combines a main exchange, passed to the base constructor, with further exchanges added by id,
 * and answers membership and availability questions for the group as a whole. Each query asks the
 * base part first and then each added exchange, returning true on the first hit. Field updates go
 * to the base and to every exchange added so far, so exchanges have to be added before those
 * updates to receive them.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using RenviRio;


namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {
    public class GroupedFlexExchange : FlexExchange {
        private Dictionary<int, FlexExchange> myGroupedExchanges;

        public GroupedFlexExchange(FlexExchange mainExch) : base(mainExch) {
            myGroupedExchanges = new Dictionary<int, FlexExchange>();
        }

        public override bool ContainsExchange(string exchange) {
            if (base.ContainsExchange(exchange)) {
                return true;
            }

            foreach (var flexExchange in myGroupedExchanges.Values) {
                if (flexExchange.ContainsExchange(exchange)) {
                    return true;
                }
            }

            return false;
        }

        public override bool ContainsExchangeBasedOnSymbolSuffix(string symbol)
        {
            if (base.ContainsExchangeBasedOnSymbolSuffix(symbol))
            {
                return true;
            }

            foreach (FlexExchange flexExchange in myGroupedExchanges.Values)
            {
                if (flexExchange.ContainsExchangeBasedOnSymbolSuffix(symbol))
                {
                    return true;
                }
            }

            return false;
        }

        public override bool IsAvailableFor(Aggregation aggregation) {
            if (base.IsAvailableFor(aggregation)) {
                return true;
            }

            foreach (var flexExchange in myGroupedExchanges.Values) {
                if (flexExchange.IsAvailableFor(aggregation)) {
                    return true;
                }
            }

            return false;
        }

        protected internal override bool GroupedExchange {
            get { return true; }
        }

        protected internal override void AddExchange(FlexExchange exchange) {
            // Adding another exchange with the same Id replaces the earlier one.
            myGroupedExchanges[exchange.Id] = exchange;
        }

        public override FlexExchange ResolveExchange(Aggregation aggregation, string symbolExchange) {
            // Both conditions must hold for the same part; an exchange found in one member and an
            // aggregation available only in another are not matched here, and the call falls
            // through to the base resolution. When several added exchanges qualify, the
            // dictionary's enumeration order decides.
            if (base.IsAvailableFor(aggregation) && base.ContainsExchange(symbolExchange)) {
                return this;
            } else {
                foreach (var flexExchange in myGroupedExchanges.Values) {
                    if (flexExchange.IsAvailableFor(aggregation) && flexExchange.ContainsExchange(symbolExchange)) {
                        return flexExchange;
                    }
                }

                return 	base.ResolveExchange(aggregation, symbolExchange);
            }
        }

        protected internal override void UpdateDateTimeTypeBasedFields(HashSet<TimeSeriesField> setOfDTFields) {
            base.UpdateDateTimeTypeBasedFields(setOfDTFields);
            foreach (var flexExchange in myGroupedExchanges.Values) {
                flexExchange.UpdateDateTimeTypeBasedFields(setOfDTFields);
            }
        }

        protected internal override Dictionary<TimeSeriesField, TimeSeriesField> FieldsMapping {
            set {
                // The same dictionary object is handed to the base and to every member.
                base.FieldsMapping = value;
                foreach (var flexExchange in myGroupedExchanges.Values) {
                    flexExchange.FieldsMapping = value;
                }
            }
        }

    }
}
