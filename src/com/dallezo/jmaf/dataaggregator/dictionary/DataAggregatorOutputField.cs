/*
 * Describes one output field of a data-aggregator source read from JSON: a mandatory name,
 * optional units and a flag marking it as an aggregation.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorOutputField
    {
        public readonly string field;
        private readonly string key;
        public readonly string units;
        public readonly bool isAggregation;

        public DataAggregatorOutputField(string prefix, Dictionary<string, object> json, bool isAggregation)
        {
            if (json == null) {
                throw new ArgumentException("Missing JSONObject");
            }
            this.field = DataAggregatorDictionaryUtils.GetValue(json, true, "name");
            // The key is the caller's prefix followed by the name lowercased with spaces as
            // underscores.
            this.key = prefix + DataAggregatorDictionaryUtils.AsKeyValue(this.field);
            this.units = DataAggregatorDictionaryUtils.GetValue(json, false, "units");
            this.isAggregation = isAggregation;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Shows the raw name, not the key.
        /// </summary>
        public virtual string DisplayName {
            get { return this.field; }
        }
    }
}
