using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CommonUtility
{
    /// <summary>
    /// Typed reads from a parsed JSON object (a string-keyed dictionary): the Get forms throw
    /// KeyNotFoundException when the key is missing, the Opt forms give the default instead.
    /// </summary>
    public static class JSONUtility
    {
        private static object Get(IDictionary<string, object> json, string key)
        {
            object value;
            if (json == null || !json.TryGetValue(key, out value))
                throw new KeyNotFoundException("JSON key not found: " + key);
            return value;
        }

        public static string GetString(IDictionary<string, object> json, string key)
        {
            return Convert.ToString(Get(json, key), CultureInfo.InvariantCulture);
        }

        public static string GetString(IDictionary<string, object> json, string key, string defaultValue)
        {
            return OptString(json, key, defaultValue);
        }

        public static int GetInt(IDictionary<string, object> json, string key)
        {
            return Convert.ToInt32(Get(json, key), CultureInfo.InvariantCulture);
        }

        public static int GetInt(IDictionary<string, object> json, string key, int defaultValue)
        {
            return OptInt(json, key, defaultValue);
        }

        public static Dictionary<string, object> GetJSONObject(IDictionary<string, object> json, string key)
        {
            return (Dictionary<string, object>)Get(json, key);
        }

        public static ArrayList GetJSONArray(IDictionary<string, object> json, string key)
        {
            object value = Get(json, key);
            return value as ArrayList ?? new ArrayList((ICollection)value);
        }

        public static string OptString(IDictionary<string, object> json, string key, string defaultValue)
        {
            object value;
            return json != null && json.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int OptInt(IDictionary<string, object> json, string key, int defaultValue)
        {
            object value;
            if (json == null || !json.TryGetValue(key, out value) || value == null)
                return defaultValue;
            try
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public static bool OptBool(IDictionary<string, object> json, string key, bool defaultValue)
        {
            object value;
            if (json == null || !json.TryGetValue(key, out value) || value == null)
                return defaultValue;
            bool result;
            return value is bool ? (bool)value : bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? result : defaultValue;
        }

        public static Dictionary<string, object> OptJSONObject(IDictionary<string, object> json, string key, Dictionary<string, object> defaultValue)
        {
            object value;
            return json != null && json.TryGetValue(key, out value) && value is Dictionary<string, object> ? (Dictionary<string, object>)value : defaultValue;
        }
    }
}
