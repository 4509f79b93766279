/*
 * Holds two sets of chart aggregations, the available ones and the legacy protocol ones, both
 * created empty; the fields cannot be reassigned, but the sets stay open to changes.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;


namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils {
    public class FlexAggregationData {
        public readonly HashSet<Aggregation> myAvailableAggregations;
        public readonly HashSet<Aggregation> myLegacyProtocolAggregations;

        public FlexAggregationData() {
            myAvailableAggregations = new HashSet<Aggregation>();
            myLegacyProtocolAggregations = new HashSet<Aggregation>();
        }

    }
}
