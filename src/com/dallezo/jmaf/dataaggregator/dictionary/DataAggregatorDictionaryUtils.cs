/*
 * Reads fields from JSON dictionaries and turns display names into key fragments for the
 * dictionary classes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorDictionaryUtils
    {
        public static string AsKeyValue(string value)
        {
            // Equity Trades becomes equity_trades; a null value throws.
            return value.ToLower().Replace(" ", "_");
        }

        /// <summary>
        /// Fields are alternatives tried in order; the first present, non-empty value wins and is
        /// returned trimmed. A whitespace-only value counts as present and comes back empty. If
        /// none is found, a mandatory lookup throws naming every field tried, e.g. 'name, title',
        /// and an optional one returns null.
        /// </summary>
        public static string GetValue(Dictionary<string, object> json, bool isMandatory, params string[] fields)
        {
            if (json == null) {
                throw new ArgumentException("Missing JSONObject");
            }
            if (fields == null || fields.Length == 0) {
                throw new ArgumentException("Missing field(s) name");
            }

            string value = null;
            StringBuilder missingFields = null;
            foreach (var field in fields) {
                value = json.ContainsKey(field) ? json[field].ToString() : null;
                if (string.IsNullOrEmpty(value)) {
                    if (missingFields == null) {
                        missingFields = new StringBuilder();
                    }
                    else {
                        missingFields.Append(", ");
                    }
                    missingFields.Append(field);
                    value = null;
                }
                else {
                    value = value.Trim();
                    break;
                }
            }

            if (value == null && isMandatory) {
                throw new ArgumentException("Missing value for field(s) '" + missingFields + "' in json");
            }
            return value;
        }
    }
}
