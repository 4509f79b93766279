/*
 * Describes one source field parsed from JSON: its database name, key, data type, numeric
 * settings, optional limits and predefined values. The constructor validates the name and data
 * type. For NUMERIC fields it fills precision and increment from the JSON or from fallback
 * properties. It then splits the '|'-separated limits and predefinedValues strings. The Precision
 * property exposes a non-negative precision.
 */
using System;
using System.Collections.Generic;

using CommonUtility;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorSourceField
    {
        public readonly string dbName;
        public readonly string key;
        public readonly EDataAggregatorDataType dataType;
        public readonly int precision;
        public readonly double increment;
        public readonly string unit;
        public readonly string defaultValue;

        public readonly string minValue;
        public readonly string maxValue;

        public readonly ICollection<string> predefinedValues;

        public DataAggregatorSourceField(string prefix, Dictionary<string, object> json)
        {
            if (json == null)
            {
                throw new System.ArgumentException("Missing JSONObject");
            }
            string name = DataAggregatorDictionaryUtils.GetValue(json, true, "dbname", "name");
            key = prefix + DataAggregatorDictionaryUtils.AsKeyValue(name);
            // dbName is the upper-cased name, the form the query criteria prefixes are built from.
            // The key uses the name as given.
            dbName = name.ToUpper();
            string datatype = DataAggregatorDictionaryUtils.GetValue(json, true, "datatype");
            dataType = DataAggregatorDataType.FromValue(datatype);

            if (dataType == EDataAggregatorDataType.UNDEFINED)
            {
                throw new System.ArgumentException("Unsupported value '" + dataType + "' for field 'datatype' in json");
            }
            // Each numeric setting checks the JSON, then the field-specific property key, then the
            // prefix's default key, and finally a fixed fallback.
            CommonUtility.JavaProperties defaults = new CommonUtility.JavaProperties();

            int precision = -1;
            int increment = 1;
            if (dataType == EDataAggregatorDataType.NUMERIC)
            {
                // Only a negative value triggers the fallback, so an explicit precision of 0 is
                // kept. If no source supplies a value, precision ends at 6.
                precision = JSONUtility.OptInt(json, "precision", -1);
                if (precision < 0)
                {
                    precision = defaults.SafeGetInt(key + ".precision", -1);
                    if (precision < 0)
                    {
                        precision = defaults.SafeGetInt(prefix + "default.precision", -1);
                    }
                    if (precision < 0)
                    {
                        precision = 6;
                    }
                }
                // Increment falls back whenever it is not positive, so 0 from the JSON is
                // replaced; the final fallback is 1.
                increment = JSONUtility.OptInt(json, "increment", -1);
                if (increment <= 0)
                {
                    increment = defaults.SafeGetInt(key + ".increment", -1);
                    if (increment <= 0)
                    {
                        increment = defaults.SafeGetInt(prefix + "default.increment", -1);
                    }
                    if (increment <= 0)
                    {
                        increment = 1;
                    }
                }
            }
            // For non-NUMERIC types precision stays -1 and increment stays 1.
            this.precision = precision;
            this.increment = increment;
            unit = DataAggregatorDictionaryUtils.GetValue(json, false, "unit");
            defaultValue = JSONUtility.OptString(json, "defaultvalue", null);

            // Example: "1|10" gives minValue "1" and maxValue "10". Because empty pieces are
            // removed before indexing, "|10" puts "10" into minValue, while " |10" leaves minValue
            // null and sets maxValue to "10".
            string[] limits = (JSONUtility.OptString(json, "limits", null)?.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries)) ?? new string[0];
            string minValue = null;
            string maxValue = null;

            if (limits != null && limits.Length >= 1)
            {
                minValue = string.IsNullOrWhiteSpace(limits[0]) ? null : limits[0].Trim();
            }
            if (limits.Length >= 2)
            {
                maxValue = string.IsNullOrWhiteSpace(limits[1]) ? null : limits[1].Trim();
            }
            this.minValue = minValue;
            this.maxValue = maxValue;

            string[] predefinedValues = (JSONUtility.OptString(json, "predefinedValues", null)?.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries)) ?? new string[0];
            // Null, not an empty list, when no values were given.
            this.predefinedValues = (predefinedValues.Length > 0 ? new List<string>(predefinedValues) : null);
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public virtual string DisplayName
        {
            get
            {
                return dbName;
            }
        }

        public virtual int Precision
        {
            get
            {
                // Non-numeric fields report 0, and so do precision 0 and the -1 marker.
                if (dataType != EDataAggregatorDataType.NUMERIC || precision <= 0)
                {
                    return 0;
                }
                return precision;
            }
        }
    }
}
