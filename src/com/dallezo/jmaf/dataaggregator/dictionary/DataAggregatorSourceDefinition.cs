/*
 * Builds a data-aggregator source definition from one JSON dictionary: its category, permission,
 * name, query criteria and two lists of output fields. The constructor derives a key prefix from
 * the category and source names. It passes sub-prefixes of it to
 * DataAggregatorQueryCriteriaDefinition.CreateComponentDefinition and to DataAggregatorOutputField
 * for each array entry. Entries that throw are logged and skipped, and each of the three arrays
 * must yield at least one item or construction fails. Criteria are ordered by row and then column
 * through the nested comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using CommonUtility;
using RenviRio;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorSourceDefinition
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(DataAggregatorSourceDefinition));
        public readonly string permission;
        public readonly bool isAllowed;
        public readonly DataAggregatorCategory category;
        public readonly string name;
        private readonly string key;
        public readonly ICollection<DataAggregatorQueryCriteriaDefinition> queryCriterias;
        public readonly ICollection<DataAggregatorOutputField> outputFields;
        public readonly ICollection<DataAggregatorOutputField> outputSummaryFields;

        public DataAggregatorSourceDefinition(Dictionary<string, object> json)
        {
            if (json == null)
            {
                throw new System.ArgumentException("Missing JSONObject");
            }
            string categoryName = DataAggregatorDictionaryUtils.GetValue(json, true, "category");
            category = new DataAggregatorCategory(categoryName);
            if (category == null)
            {
                throw new System.ArgumentException("Unsupported value '" + categoryName + "' for field 'category' in json");
            }
            // Each definition creates its own category object and registers itself with it before
            // the remaining fields are read.
            category.AddSource(this);
            permission = DataAggregatorDictionaryUtils.GetValue(json, false, "permission");
            // isAllowed is true only when the JSON has no permission value; any permission string
            // makes it false.
            isAllowed = permission == null;
            name = DataAggregatorDictionaryUtils.GetValue(json, true, "name");

            string value = DataAggregatorDictionaryUtils.AsKeyValue(name);
            key = "dataaggregator.source." + value;
            // With c as the key form of the category and n as the key form of the name, key is
            // "dataaggregator.source.n" and prefix is "dataaggregator.c.n". Inputs, outputs and
            // summaries extend the prefix with ".input.", ".field." and ".field.sum.".
            string prefix = "dataaggregator." + DataAggregatorDictionaryUtils.AsKeyValue(categoryName) + "." + value;

            ArrayList jsonArrayInputFields = JSONUtility.GetJSONArray(json, "inputFields");
            if (jsonArrayInputFields == null)
            {
                throw new System.ArgumentException("Missing array 'inputFields' in json");
            }
            List<DataAggregatorQueryCriteriaDefinition> criterias = new List<DataAggregatorQueryCriteriaDefinition>();
            string prefixInputs = prefix + ".input.";
            for (int i = 0; i < jsonArrayInputFields.Count; i++)
            {
                // CreateComponentDefinition throws ArgumentException for invalid entries. Catching
                // it here lets the remaining criteria still load.
                try
                {
                    DataAggregatorQueryCriteriaDefinition criteria = DataAggregatorQueryCriteriaDefinition.CreateComponentDefinition(prefixInputs, jsonArrayInputFields[i] as Dictionary<string,object>);
                   criterias.Add(criteria);
                }
                catch (Exception e)
                {
                    logger.error("Can not process inputField #" + i + ": " + e, null);
                }
            }
            // Fails only when every input entry was rejected.
            if (criterias.Count == 0)
            {
                throw new System.ArgumentException("Invalid definition of array 'inputFields' in json");
            }
            // List.Sort is not stable, so criteria sharing both row and column have no guaranteed
            // relative order.
            criterias.Sort(new ComparatorAnonymousInnerClassHelper(this));
            this.queryCriterias = new List<DataAggregatorQueryCriteriaDefinition>(criterias);

            ArrayList jsonArrayOutputFields = JSONUtility.GetJSONArray(json, "outputfields");
            if (jsonArrayOutputFields == null)
            {
                throw new System.ArgumentException("Missing array 'outputfields' in json");
            }
            List<DataAggregatorOutputField> outputs = new List<DataAggregatorOutputField>();
            string prefixOutputs = prefix + ".field.";
            for (int i = 0; i < jsonArrayOutputFields.Count; i++)
            {
                try
                {
                    // Regular outputs pass false here, while the summary loop below passes true
                    // with its own prefix.
                    DataAggregatorOutputField output = new DataAggregatorOutputField(prefixOutputs, jsonArrayOutputFields[i] as Dictionary<string,object>, false);
                    outputs.Add(output);
                }
                catch (Exception e)
                {
                    logger.error("Can not process outputField #" + i + ": " + e, null);
                }
            }
            if (outputs.Count == 0)
            {
                throw new System.ArgumentException("Invalid definition of array 'outputfields' in json");
            }
            this.outputFields = new List<DataAggregatorOutputField>(outputs);

            ArrayList jsonArrayOutputSummaryFields = JSONUtility.GetJSONArray(json, "outputsummary");
            if (jsonArrayOutputSummaryFields == null)
            {
                throw new System.ArgumentException("Missing array 'outputsummary' in json");
            }
            List<DataAggregatorOutputField> outputSummaries = new List<DataAggregatorOutputField>();
            string prefixOutputSummaryFields = prefix + ".field.sum.";
            for (int i = 0; i < jsonArrayOutputSummaryFields.Count; i++)
            {
                try
                {
                    DataAggregatorOutputField output = new DataAggregatorOutputField(prefixOutputSummaryFields, jsonArrayOutputSummaryFields[i] as Dictionary<string,object>, true);
                    outputSummaries.Add(output);
                }
                catch (Exception e)
                {
                    logger.error("Can not process outputSummaryField #" + i + ": " + e, null);
                }
            }
            if (outputSummaries.Count == 0)
            {
                throw new System.ArgumentException("Invalid definition of array 'outputsummary' in json");
            }
            this.outputSummaryFields = new List<DataAggregatorOutputField>(outputSummaries);
        }

        private class ComparatorAnonymousInnerClassHelper : IComparer<DataAggregatorQueryCriteriaDefinition>
        {
            private readonly DataAggregatorSourceDefinition outerInstance;

            public ComparatorAnonymousInnerClassHelper(DataAggregatorSourceDefinition outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            /// <summary>
            /// Orders by row, then by column, using integer differences. Example: row 2 column 1
            /// against row 1 column 5 gives 1, so the row-1 criterion sorts first. Equal rows fall
            /// through to the column difference.
            /// </summary>
            public virtual int Compare(DataAggregatorQueryCriteriaDefinition o1, DataAggregatorQueryCriteriaDefinition o2)
            {
                int order = o1.row - o2.row;
                if (order != 0)
                {
                    return order;
                }
                return o1.column - o2.column;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return name;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
