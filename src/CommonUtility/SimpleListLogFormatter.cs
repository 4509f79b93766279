using System;
using System.Collections;
using System.Linq;

namespace CommonUtility
{
    /// <summary>
    /// Logs a list as "[a, b, c]" and a dictionary as "{key: value, ...}"; other values by ToString.
    /// </summary>
    public class SimpleListLogFormatter : LogFormatter
    {
        public String FormatObject(object source)
        {
            if (source == null)
                return RCM.Infrastructure.LogFormatterHelpers.NullString;
            if (source is string)
                return (string)source;
            var dictionary = source as IDictionary;
            if (dictionary != null)
                return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(dictionary[k]))) + "}";
            var list = source as IEnumerable;
            if (list != null)
                return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
            return source.ToString();
        }

        private static string Format(object value)
        {
            return value == null ? RCM.Infrastructure.LogFormatterHelpers.NullString : value.ToString();
        }
    }
}
