using System;

namespace CommonUtility
{
    public static class ValueParsing
    {
        /// <summary>
        /// Parses an int, falling back to the default value
        /// </summary>
        public static int ToIntWithDefault(this string encoded, int defaultValue)
        {
            // Null, empty or out-of-range input gives defaultValue.
            if (!int.TryParse(encoded, out var value)) value = defaultValue;
            return value;
        }
        /// <summary>
        /// Parses a DateTime, falling back to the default value
        /// </summary>
        public static DateTime ToDateTimeWithDefault(this string encoded, DateTime defaultValue)
        {
            // Parses with the current culture, so "03/04" may read as day-first or month-first.
            if (!DateTime.TryParse(encoded, out var value)) value = defaultValue;
            return value;
        }
    }

}
