/*
 * Extension methods that treat any string dictionary as a property set. They load and serialize
 * through JavaProperties, slice out keys under a prefix, split comma lists, read typed values with
 * a fallback, and build a nested tree from "groups" and "fields" entries. Tree building recurses
 * through GetSubProperties, so each group's keys are read relative to "<group>.".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Linq.Expressions;
using System.Globalization;

namespace CommonUtility
{
    public static class JavaPropertiesExtensions
    {
        public static Dictionary<string, string> Load(this Dictionary<string, string> props, Stream inStream, bool fromSorted = false)
        {
            Param.NotNull(props, inStream);
            JavaProperties sourceProps = new JavaProperties();
            if (fromSorted)
            {
                sourceProps.LoadFromSorted(inStream);
            }
            else
            {
                sourceProps.Load(inStream);
            }

            // props is cleared only after parsing has finished, so a parse that throws leaves the
            // caller's entries untouched.
            props.Clear();
            foreach (KeyValuePair<string, string> pair in sourceProps)
            {
                props.Add(pair.Key, pair.Value);
            }

            return props;
        }

        static void Store(Stream outs, Dictionary<string, string> data, string comments)
        {
            Param.NotNull(outs, data);
            new JavaProperties(data).Store(outs, comments);
        }

        public static JavaProperties GetSubProperties(this Dictionary<string, string> props, string prefix, bool keepLastPrefix = false)
        {
            Param.NotNull(prefix);
            // With keepLastPrefix, keys are stripped only up to the last dot of prefix: for prefix
            // "a.b", key "a.bc" becomes "bc", against "c" without it. A prefix with no dot keeps
            // whole keys. Removing the same count of characters from keys that share the prefix
            // keeps them distinct, so ToDictionary sees no duplicates.
            var prefixLen = keepLastPrefix ? prefix.LastIndexOf('.') + 1 : prefix.Length;
            return new JavaProperties(
                props
                .Where(pair => pair.Key.StartsWith(prefix))
                .ToDictionary(pair => pair.Key.Substring(prefixLen), pair => pair.Value));
        }

        public static List<string> GetPropertyAsList(this Dictionary<string, string> props, string property)
        {
            Param.NotNull(property);

            return props.GetPropertyAsList(property, "");
        }

        public static List<string> GetPropertyAsList(this Dictionary<string, string> props, string property, string defaultValue)
        {
            Param.NotNull(property);
            var sl = new List<string>();
            string groupsProp = defaultValue;
            if (props.ContainsKey(property))
            {
                groupsProp = props[property];
            }
            // Missing or empty values give an empty list. Otherwise the value is split on commas
            // without trimming, so "a, b" yields "a" and " b", and empty parts are kept.
            if (!string.IsNullOrEmpty(groupsProp))
            {
                sl.AddRange(groupsProp.Split(','));
            }

            return sl;
        }

        public static HashSet<string> GetPropertyAsSet(this Dictionary<string, string> props, string property)
        {
            Param.NotNull(property);
            var sl = new HashSet<string>();
            string groupsProp = "";
            if (props.ContainsKey(property))
            {
                groupsProp = props[property];
            }
            // Same splitting as GetPropertyAsList, but duplicates collapse into one set entry.
            if (!string.IsNullOrEmpty(groupsProp))
            {
                sl.UnionWith(groupsProp.Split(','));
            }

            return sl;
        }

        /// <summary>
        /// Builds one level of the tree. Each group named in "groups" maps, under its
        /// "&lt;group&gt;.dkey" value or its own name, to the subtree built from the keys under
        /// "&lt;group&gt;.". Each name in "fields" maps to itself unless a group already took that
        /// key. For example, groups=b,a with a.fields=x and fields=y gives {a: {x: x}, b: {}, y:
        /// y}. Two groups with the same display key make map.Add throw.
        /// </summary>
        static Dictionary<string, object> CreateNodes(this Dictionary<string, string> props, Dictionary<string, object> map)
        {
            Param.NotNull(map);
            var jp = new JavaProperties(props);
            List<string> groups = props.GetPropertyAsList("groups");
            // Sorting is on unless groups.sorted parses as false; a value that does not parse
            // keeps the default true.
            bool sortedDef = jp.SafeGetBool("groups.sorted", true);
            if (sortedDef == true)
            {
                groups.Sort();
            }

            foreach (string field in groups)
            {
                map.Add(jp.GetProperty(field + ".dkey", field), CreateNodes((jp.GetSubProperties(field + ".")), new Dictionary<string, object>()));
            }

            List<string> fields = jp.GetPropertyAsList("fields");
            sortedDef = jp.SafeGetBool("fields.sorted", true);
            if (sortedDef == true)
            {
                fields.Sort();
            }
            foreach (string field in fields)
            {
                if (!(map.ContainsKey(field)))
                    map.Add(field, field);
            }

            return map;
        }

        public static Dictionary<string, object> GetPropertyAsTree(this Dictionary<string, string> props, string propertyKey)
        {
            Param.NotNull(propertyKey);
            return props.GetSubProperties(propertyKey + ".").CreateNodes(new Dictionary<string, object>());
        }

        /// <summary>The whole set as one tree: "groups", "fields" and the keys under "&lt;group&gt;.".</summary>
        public static Dictionary<string, object> GetPropertyAsTree(this Dictionary<string, string> props)
        {
            return props.CreateNodes(new Dictionary<string, object>());
        }

        public static string SafeGetString(this Dictionary<string, string> props, string key, string defaultval = null)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;
            return props[key];
        }

        public static int SafeGetInt(this Dictionary<string, string> props, string key, int defaultval)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;

            int result;
            // NumberStyles.Number with the invariant culture accepts a sign, surrounding spaces
            // and ',' group separators, so "1,000" reads as 1000. Anything that fails to parse
            // returns defaultval.
            if (int.TryParse(props[key], NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultval;
        }

        public static long SafeGetLong(this Dictionary<string, string> props, string key, long defaultval)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;

            long result;
            if (long.TryParse(props[key], NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultval;
        }

        public static double SafeGetDouble(this Dictionary<string, string> props, string key, double defaultval)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;

            double result;
            // Exponent notation such as 1e3 is not part of NumberStyles.Number, so it falls back
            // to defaultval.
            if (double.TryParse(props[key], NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return defaultval;
        }

        public static DateTime? SafeGetDateTime(this Dictionary<string, string> props, string key, DateTime? defaultval)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;

            // Only an exact match is accepted: two-digit month and day, four-digit year, a comma,
            // then 24-hour time with seconds.
            const string RECEIVED_DATE_FORMAT = "MM/dd/yyyy,HH:mm:ss";
            DateTime result;
            if (DateTime.TryParseExact(props[key], RECEIVED_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return defaultval;
        }

        public static bool SafeGetBool(this Dictionary<string, string> props, string key, bool defaultval)
        {
            Param.NotNull(key);
            if (!props.ContainsKey(key))
                return defaultval;

            bool result;
            // bool.TryParse accepts only true or false, ignoring case and surrounding white space.
            if (bool.TryParse(props[key], out result))
            {
                return result;
            }

            return defaultval;
        }

        #region Miscellaneous functions

        [ParametersChecked]
        public static Stream ToStream(this string str)
        {
            var stream = new MemoryStream();
            // The writer is flushed but not disposed, because disposing it would close the stream
            // being returned. Rewinding to 0 lets the caller read from the start, and a null
            // string gives an empty stream.
            var sw = new StreamWriter(stream);
            if (str != null)
                sw.Write(str);
            sw.Flush();
            stream.Position = 0;
            return stream;
        }

        [ParametersChecked]
        public static string Serialize(this Dictionary<string, string> props)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The written bytes are decoded as UTF-8; any exception from storing or
                    // decoding yields an empty string instead.
                    Store(stream, props, null);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
            catch (Exception)
            {

            }
            return "";
        }

        #endregion
    }
}
