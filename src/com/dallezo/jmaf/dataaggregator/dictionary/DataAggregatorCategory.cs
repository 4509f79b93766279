/*
 * Models a named category that groups data-aggregator source definitions, built from a parsed JSON
 * dictionary or from a bare name. Its source list starts empty and grows through AddSource, which
 * skips duplicates.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorCategory
    {
        public readonly string name;
        private readonly string key;
        public readonly string permission;
        /// <summary>
        /// True exactly when the JSON gave no permission value; the name-only constructor always
        /// sets it.
        /// </summary>
        public readonly bool isAllowed;
        private IList<DataAggregatorSourceDefinition> sources;

        public DataAggregatorCategory(Dictionary<string, object> json)
        {
            if (json == null) {
                throw new ArgumentException("Missing JSONObject");
            }
            name = DataAggregatorDictionaryUtils.GetValue(json, true, "name");
            // Equity Trades gives the key dataaggregator.category.equity_trades.
            key = "dataaggregator.category." + DataAggregatorDictionaryUtils.AsKeyValue(name);
            permission = DataAggregatorDictionaryUtils.GetValue(json, false, "permission");
            isAllowed = permission == null;
            sources = new List<DataAggregatorSourceDefinition>();
        }

        /// <summary>
        /// The name must not be null, since AsKeyValue calls ToLower on it.
        /// </summary>
        public DataAggregatorCategory(string name)
        {
            this.name = name;
            this.key = "dataaggregator.category." + DataAggregatorDictionaryUtils.AsKeyValue(this.name);
            this.permission = null;
            this.isAllowed = true;
            this.sources = new List<DataAggregatorSourceDefinition>();
        }

        public virtual string DisplayName {
            get { return this.name; }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        internal protected virtual void AddSource(DataAggregatorSourceDefinition source)
        {
            // Contains compares with Equals, so a source already listed is not added again.
            if (!this.sources.Contains(source)) {
                this.sources.Add(source);
            }
        }

        /// <summary>
        /// Returns the live list, so callers see sources added later.
        /// </summary>
        public virtual IList<DataAggregatorSourceDefinition> Sources {
            get { return this.sources; }
        }
    }
}
