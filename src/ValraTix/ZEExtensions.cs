/*
 * Extension helpers for settings, parsing and XML. GetPropertyAsMap turns a tab- and
 * form-feed-delimited property string into a typed dictionary through convert, and falls back to
 * the caller's default on any problem. The Parse*WithDefault methods and SafeGetInt parse with the
 * invariant culture and return a default instead of throwing. The remaining methods compare
 * LabelValue-keyed dictionaries, copy between label/value types and map intervals to day counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValraTix.DorriRo;
using System.Xml.Linq;
using System.Globalization;

namespace ValraTix
{
    public static class ZEExtensions
    {
        public static bool DictionaryEquals<T>(this Dictionary<LabelValue, T> thisone, Dictionary<LabelValue, T> otherone)
        {
            if (otherone == null)
                return false;

            // Equal counts, plus every key of this one found in the other with an equal value,
            // imply equal key sets, so no reverse pass is needed.
            if (thisone.Count != otherone.Count)
                return false;

            foreach (LabelValue thisKey in thisone.Keys)
            {
                if (!otherone.ContainsKey(thisKey))
                    return false;

                if (!thisone[thisKey].Equals(otherone[thisKey]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a string to a boxed T; int? and similar nullable types are unwrapped to their
        /// underlying type first, numbers parse with the current culture, char takes the first
        /// character, and any other type throws ArgumentException.
        /// </summary>
        private static object convert<T>(string str)
        {
            Type t = typeof(T);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
                t = t.GetGenericArguments()[0];

            if (t == typeof(long)) return long.Parse(str);
            if (t == typeof(int)) return int.Parse(str);
            if (t == typeof(double)) return double.Parse(str);
            if (t == typeof(float)) return float.Parse(str);
            if (t == typeof(byte)) return byte.Parse(str);
            if (t == typeof(short)) return short.Parse(str);
            if (t == typeof(bool)) return bool.Parse(str);
            if (t == typeof(char)) return str[0];
            if (t == typeof(string)) return (object)str; // already a string
            throw new ArgumentException("Invalid type " + typeof(T));
        }

        public static Dictionary<K, V> GetPropertyAsMap<K, V>(this Dictionary<string, string> props, string propertyKey, Dictionary<K, V> defaultValue)
        {
            if (!props.ContainsKey(propertyKey))
                return defaultValue;

            string strProp = props[propertyKey];
            if (string.IsNullOrEmpty(strProp))
                return defaultValue;

            Dictionary<K, V> rv = new Dictionary<K, V>();

            // Entries are split on form feed and key from value on tab, so "1<tab>2<form
            // feed>3<tab>4" read as <int,int> gives {1:2, 3:4}; entries without exactly one tab
            // are skipped.
            string[] pairs = strProp.Split('\f');
            // A failed parse or a duplicate key (Add throws) discards the whole map and returns
            // the default.
            try
            {
                foreach (string pair in pairs)
                {
                    string[] keyvalue = pair.Split('\t');
                    if (keyvalue.Length != 2)
                        continue;

                    K k = (K)convert<K>(keyvalue[0]);
                    V v = (V)convert<V>(keyvalue[1]);
                    rv.Add(k, v);
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }

            return rv;
        }

        public static String ToInvariantShortDateString(this DateTime dateTime)
        {
            return dateTime.ToString("d", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NumberStyles.Number accepts thousands separators and a decimal point, so "1,234" gives
        /// 1234 and "1.0" gives 1, while "1.5", null or empty text give defaultval.
        /// </summary>
        public static int ParseIntWithDefault(this string strval, int defaultval)
        {
            int valint;
            if (Int32.TryParse(strval, NumberStyles.Number, CultureInfo.InvariantCulture, out valint))
                return valint;
            else
                return defaultval;
        }

        public static long ParseLongWithDefault(this string strval, long defaultval)
        {
            long vallong;
            if (Int64.TryParse(strval, NumberStyles.Number, CultureInfo.InvariantCulture, out vallong))
                return vallong;
            else
                return defaultval;
        }

        public static double ParseDoubleWithDefault(this string strval, Double defaultval)
        {
            Double valdouble;
            if (Double.TryParse(strval, NumberStyles.Number, CultureInfo.InvariantCulture, out valdouble))
                return valdouble;
            else
                return defaultval;
        }

        public static LabelValue ToLabelValue(this labelValueBean lvb)
        {
            return new LabelValue(lvb.label, lvb.value);
        }

        public static labelValueBean ToLabelValueBean(this labelValue lv)
        {
            return new labelValueBean() { label = lv.label, value = lv.value };
        }

        /// <summary>
        /// Counts are fixed rather than calendar-based: Quarterly is 3 × 31 and Annual 6 × 31, and
        /// every other interval, sub-daily ones included, gives 0.
        /// </summary>
        public static int GetOffsetInDays(this interval interval)
        {
            switch (interval)
            {
                case interval.Weekly:
                    return 7;
                case interval.Monthly:
                    return 31;
                case interval.Quarterly:
                    return 93;
                case interval.Annual:
                    return 186;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only a direct child is looked up; an existing but empty element returns "" rather than
        /// defval.
        /// </summary>
        public static string SafeGetString(this XElement xelem, string propName, String defval = null)
        {
            XElement elem = xelem.Element(propName);
            if (elem == null)
                return defval;

            return elem.Value;
        }

        /// <summary>
        /// A missing element and unparsable text both yield defval, so with the default -1 a stored
        /// -1 looks the same as absence.
        /// </summary>
        public static int SafeGetInt(this XElement xelem, string propName, int defval = -1)
        {
            XElement elem = xelem.Element(propName);
            if (elem == null)
                return defval;

            int ival;
            if (Int32.TryParse(elem.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out ival))
                return ival;

            return defval;
        }


    }
}
