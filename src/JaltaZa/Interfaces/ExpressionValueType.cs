using System;

namespace JaltaZa.Interfaces
{
    public enum ExpressionValueType
    {
        /// <summary>
        /// a null
        /// </summary>
        None,
        /// <summary>
        /// an int64 value
        /// </summary>
        LongInteger,
        /// <summary>
        /// a double
        /// </summary>
        Double,
        /// <summary>
        /// a string
        /// </summary>
        String,
        /// <summary>
        /// a bool
        /// </summary>
        Bool,
        /// <summary>
        /// an array of Values
        /// </summary>
        Array,
        /// <summary>
        /// an error state value
        /// </summary>
        Error,

        /// <summary>
        /// Value is probably not calculated yet
        /// </summary>
        NotCalculated,

        /// <summary>
        /// a date and time
        /// </summary>
        DateTime,
        /// <summary>
        /// a date given relative to today, shown as text
        /// </summary>
        DynamicDate,
        /// <summary>
        /// a currency amount, shown as text
        /// </summary>
        Currency,
        /// <summary>
        /// a value of the host's own type (e.g. a chart data source)
        /// </summary>
        CustomType,
    }
}
