/*
 * Describes one input control of a data-aggregator query and turns its criteria text into a
 * DataAggregatorSymbolQueryElement. CreateComponentDefinition reads a JSON dictionary, validates
 * its fields and controlattrib parts, and picks the nested Tree, List or Range subclass by the
 * controlattrib type. Callers then use ParseQueryElement, which screens out null and dispatches to
 * the subclass's ParseQueryElement_internal. Each subclass recognises criteria by a prefix made of
 * a field's upper-cased dbName plus an operator character, then splits the remainder and decodes
 * each value with DataAggregatorSymbolUtils.DecodeValue. Text that a subclass does not recognise
 * yields null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using CommonUtility;
using RenviRio;

using com.dallezo.jmaf.dataaggregator.query;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public abstract class DataAggregatorQueryCriteriaDefinition
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(DataAggregatorQueryCriteriaDefinition));
        public readonly string name;
        public readonly string key;
        public readonly bool isMandatory;
        public readonly int row;
        public readonly int column;
        public readonly int columns;
        public readonly int queryOrder;
        public readonly string queryOperator;

        protected internal DataAggregatorQueryCriteriaDefinition(string name, string key, bool isMandatory, int row, int column, int columns, int queryOrder, string queryOperator) : base()
        {
            this.name = name;
            this.key = key;
            this.isMandatory = isMandatory;
            this.row = row;
            this.column = column;
            // Columns below 1 become 0, so both -3 and 0 store 0. CreateComponentDefinition passes
            // max_size here, which itself defaults to 0.
            this.columns = columns > 0 ? columns : 0;
            this.queryOrder = queryOrder;
            this.queryOperator = queryOperator;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public virtual string DisplayName
        {
            get
            {
                return name;
            }
        }

        public class Tree : DataAggregatorQueryCriteriaDefinition
        {
            public readonly ICollection<DataAggregatorSourceField> fields;
            public readonly int maxSelectedValues;
            /// <summary>
            /// Maps the "DBNAME=" prefix to its field. When two fields share a dbName, the one
            /// added later in the loop wins. After CreateComponentDefinition's Reverse, that is the
            /// one listed first in the JSON.
            /// </summary>
            internal readonly IDictionary<string, DataAggregatorSourceField> queryElements;

            public Tree(string name, string key, ICollection<DataAggregatorSourceField> fields, bool isMandatory, int maxSelectedValues, int row, int column, int columns, int queryOrder, string queryOperator) : base(name, key, isMandatory, row, column, columns, queryOrder, queryOperator)
            {

                this.fields = fields;
                this.maxSelectedValues = maxSelectedValues;

                IDictionary<string, DataAggregatorSourceField> elements = new Dictionary<string, DataAggregatorSourceField>();
                foreach (DataAggregatorSourceField field in fields)
                {
                    elements[field.dbName + "="] = field;
                }
                queryElements = new Dictionary<string, DataAggregatorSourceField>(elements);
            }

            protected internal override DataAggregatorSymbolQueryElement ParseQueryElement_internal(string criteria)
            {
                bool found = false;
                // The whole criteria string must begin with one of the prefixes. If its first
                // segment names no field, null is returned even when later segments would match.
                foreach (string str in queryElements.Keys)
                {
                    if (criteria.StartsWith(str))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    DataAggregatorSymbolQueryElement result = new DataAggregatorSymbolQueryElement(this);

                    // Example: "SECTOR=a,b;REGION=c" splits into "SECTOR=a,b" and "REGION=c". Each
                    // segment is tested against every prefix and added as one argument carrying
                    // its decoded comma-separated values. Segments that match no prefix are
                    // ignored. Matching is case-sensitive, so criteria must use the upper-case
                    // names.
                    string[] items = criteria.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in items)
                    {
                        foreach (KeyValuePair<string, DataAggregatorSourceField> entry in queryElements)
                        {
                            if (item.StartsWith(entry.Key))
                            {
                                // Empty entries are dropped, so "SECTOR=" adds an argument with no
                                // values and "a,,b" yields two values.
                                string[] args = item.Substring(entry.Key.Length).Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < args.Length; i++)
                                {
                                    args[i] = DataAggregatorSymbolUtils.DecodeValue(args[i]);
                                }
                                result.AddArgument(entry.Value, "=", args);
                            }
                        }
                    }
                    return result;
                }
                return null;
            }
        }

        public class List : DataAggregatorQueryCriteriaDefinition
        {
            public readonly DataAggregatorSourceField field;
            public readonly int maxSelectedValues;

            public List(string name, string key, DataAggregatorSourceField field, bool isMandatory, int maxSelectedValues, int row, int column, int columns, int queryOrder, string queryOperator) : base(name, key, isMandatory, row, column, columns, queryOrder, queryOperator)
            {
                this.field = field;
                this.maxSelectedValues = maxSelectedValues;
            }

            protected internal override DataAggregatorSymbolQueryElement ParseQueryElement_internal(string criteria)
            {
                // Only one field is involved. The whole remainder after "DBNAME=" is split on
                // commas, so a ';' stays inside a value. Example: "COUNTRY=US,CA" gives the values
                // US and CA.
                if (criteria.StartsWith(field.dbName + "="))
                {
                    string[] args = criteria.Substring(field.dbName.Length + 1).Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < args.Length; i++)
                    {
                        args[i] = DataAggregatorSymbolUtils.DecodeValue(args[i]);
                    }
                    DataAggregatorSymbolQueryElement result = new DataAggregatorSymbolQueryElement(this);
                    result.AddArgument(field, "=", args);
                    return result;
                }
                return null;
            }
        }

        public class Range : DataAggregatorQueryCriteriaDefinition
        {
            public readonly DataAggregatorSourceField field;

            public Range(string name, string key, DataAggregatorSourceField field, bool isMandatory, int row, int column, int columns, int queryOrder, string queryOperator) : base(name, key, isMandatory, row, column, columns, queryOrder, queryOperator)
            {
                this.field = field;
            }

            protected internal override DataAggregatorSymbolQueryElement ParseQueryElement_internal(string criteria)
            {
                // Exactly one character after the name, '>' or '<', is taken as the operator, and
                // everything after it is a single decoded value. Example: "PRICE<50" gives
                // operator "<" and value "50".
                if (criteria.StartsWith(field.dbName + ">") || criteria.StartsWith(field.dbName + "<"))
                {
                    int i = field.dbName.Length;
                    string operator_Renamed = criteria.Substring(i, 1);
                    string value_Renamed = criteria.Substring(i + 1);
                    value_Renamed = DataAggregatorSymbolUtils.DecodeValue(value_Renamed);
                    DataAggregatorSymbolQueryElement result = new DataAggregatorSymbolQueryElement(this);
                    result.AddArgument(field, operator_Renamed, new List<string>(new string[] {value_Renamed}));
                    return result;
                }
                return null;
            }
        }

        public virtual DataAggregatorSymbolQueryElement ParseQueryElement(string criteria)
        {
            // Null criteria stop here, so the subclasses can call StartsWith without their own
            // null check.
            if (criteria == null)
            {
                return null;
            }
            return ParseQueryElement_internal(criteria);
        }

        /// <summary>
        /// The base recognises nothing; each nested subclass overrides this.
        /// </summary>
        protected internal virtual DataAggregatorSymbolQueryElement ParseQueryElement_internal(string criteria)
        {
            return null;
        }

        public static DataAggregatorQueryCriteriaDefinition CreateComponentDefinition(string prefix, Dictionary<string, object> json)
        {
            if (json == null)
            {
                throw new System.ArgumentException("Missing JSONObject");
            }
            string name = DataAggregatorDictionaryUtils.GetValue(json, true, "name");
            // The key is the caller's prefix plus the key form of the name. The field constructors
            // receive the same prefix.
            string key = prefix + DataAggregatorDictionaryUtils.AsKeyValue(name);

            // isMandatory is true only for the exact, case-sensitive inputtype "mandatory"; a
            // missing value counts as not mandatory.
            bool isMandatory = "mandatory".Equals(JSONUtility.OptString(json, "inputtype", null));

            ArrayList jsonArrayFields = JSONUtility.GetJSONArray(json, "fields");
            if (jsonArrayFields == null)
            {
                throw new System.ArgumentException("Missing array 'fields' in json");
            }
            List<DataAggregatorSourceField> fields = new List<DataAggregatorSourceField>();
            for (int i = 0; i < jsonArrayFields.Count; i++)
            {
                // A failing field entry is logged and skipped rather than aborting the whole
                // definition. An entry that is not a JSON object becomes null through "as", and
                // the field constructor rejects it.
                try
                {
                    DataAggregatorSourceField field = new DataAggregatorSourceField(prefix, jsonArrayFields[i] as Dictionary<string,object>);
                    fields.Add(field);
                }
                catch (Exception e)
                {
                    logger.error("Can not process input field #" + i + ": " + e.Message, e);
                }
            }
            // Throws only when not a single field could be built.
            if (fields.Count == 0)
            {
                throw new System.ArgumentException("Invalid definition of array 'fields' in json");
            }

            Dictionary<string, object> jsonArrayControlAttrib = JSONUtility.OptJSONObject(json, "controlattrib", null);
            if (jsonArrayControlAttrib == null)
            {
                throw new System.ArgumentException("Missing object 'controlattrib' in json");
            }
            String type = DataAggregatorDictionaryUtils.GetValue(jsonArrayControlAttrib, false, "type");
            if (type == null)
            {
                throw new System.ArgumentException("Missing field 'type' in object 'controlattrib' in json");
            }
            // -1 marks a missing rowID or order, so an explicit -1 is rejected as missing too.
            // These two values become the row and column that DataAggregatorSourceDefinition sorts
            // criteria by.
            int row = JSONUtility.OptInt(jsonArrayControlAttrib, "rowID", -1);
            if (row == -1)
            {
                throw new System.ArgumentException("Missing field 'rowID' in object 'controlattrib' in json");
            }
            int col = JSONUtility.OptInt(jsonArrayControlAttrib, "order", -1);
            if (col == -1)
            {
                throw new System.ArgumentException("Missing field 'order' in object 'controlattrib' in json");
            }
            // max_size defaults to 0, which the constructor keeps as 0.
            int colSize = JSONUtility.OptInt(jsonArrayControlAttrib, "max_size", 0);

            int maxSelectedValues = -1;
            // Without multiselection, exactly one value may be selected. With it, the limit comes
            // from multiselection_max and stays -1 when that entry is absent.
            if (JSONUtility.OptBool(jsonArrayControlAttrib, "multiselection", false))
            {
                maxSelectedValues = JSONUtility.OptInt(jsonArrayControlAttrib, "multiselection_max", -1);
            }
            else
            {
                maxSelectedValues = 1;
            }

            // Any queryorder below -1 is clamped, so -5 becomes -1, the same value a missing entry
            // gives.
            int queryOrder = JSONUtility.OptInt(jsonArrayControlAttrib, "queryorder", -1);
            if (queryOrder < -1)
            {
                queryOrder = -1;
            }

            string operator_Renamed = DataAggregatorDictionaryUtils.GetValue(jsonArrayControlAttrib, false, "operator");

            // Type names are compared exactly. TreeView keeps all fields, in reversed order, while
            // ListBox and Range use only the first field and ignore the rest. Any other type
            // throws.
            if ("TreeView".Equals(type))
            {
                fields.Reverse();
                return new DataAggregatorQueryCriteriaDefinition.Tree(name, key, fields, isMandatory, maxSelectedValues, row, col, colSize, queryOrder, operator_Renamed);
            }
            else if ("ListBox".Equals(type))
            {
                return new DataAggregatorQueryCriteriaDefinition.List(name, key, fields[0], isMandatory, maxSelectedValues, row, col, colSize, queryOrder, operator_Renamed);
            }
            else if ("Range".Equals(type))
            {
                return new DataAggregatorQueryCriteriaDefinition.Range(name, key, fields[0], isMandatory, row, col, colSize, queryOrder, operator_Renamed);
            }
            else
            {
                throw new System.ArgumentException("Unsupported value '" + type + "' for field 'type' in object 'controlattrib' in json");
            }
        }
    }
}
