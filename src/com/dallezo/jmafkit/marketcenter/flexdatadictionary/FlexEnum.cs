/*
 * Turns key strings into shared static instances that stand for field kinds, aggregation kinds,
 * data types and time resolutions, alongside a plain enum of data structures. Each FromKey method
 * compares the key case-insensitively against a fixed list and falls back to the NONE instance
 * rather than returning null, so callers always get an instance back. Because these classes define
 * no equality of their own, callers identify a value by comparing it with the static instances by
 * reference. ToTimeSeriesAggregationType uses that comparison to translate a parsed
 * AggregationType into the chart library's TimeSeriesField.EAggregationType. AggregationType can
 * also be composite, carrying inner aggregation types that GetInnerType reads back by index.
 */
using System;

using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
    public class FlexEnum
    {
        /// <summary>
        /// The members have explicit values 0, 1 and 2, so casts to and from int keep these numbers
        /// even if the members are reordered.
        /// </summary>
        public enum DataStructure
        {
            RT_DailyData = 0,
            RT_BarData = 1,
            RT_Settlement = 2
        }

        public class FieldType
        {
            /// <summary>
            /// FromKey returns this instance for any key that matches none of the four known names,
            /// including null.
            /// </summary>
            public static FieldType NONE = new FieldType("");

            public static FieldType BAR = new FieldType("Bar");
            public static FieldType INFORMATION = new FieldType("Information");
            public static FieldType TIMESERIESREF = new FieldType("timeseriesref");
            public static FieldType STATIC = new FieldType("static");

            private string myKey;

            public FieldType(string key)
            {
                this.myKey = key;
            }


            /// <summary>
            /// Matching ignores case under the invariant culture, so "BAR", "Bar" and "bar" all
            /// return the same BAR instance. String.Equals with a StringComparison returns false
            /// for a null argument, so a null key falls through to NONE instead of throwing.
            /// </summary>
            public static FieldType FromKey(string key)
            {
                if ("bar".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FieldType.BAR;
                }
                else if ("information".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FieldType.INFORMATION;
                }
                else if ("timeseriesref".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FieldType.TIMESERIESREF;
                }
                else if ("static".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FieldType.STATIC;
                }

                return FieldType.NONE;
            }

        }

        public class AggregationType
        {
            /// <summary>
            /// Priority values are 0 for NONE, 1 for the single aggregations, 2 for
            /// CUMULATIVE_AVERAGE, 3 for OHLA and 4 for RANGE; several types share priority 1, so a
            /// priority does not identify a type.
            /// </summary>
            public static AggregationType NONE = new AggregationType("", 0);
            public static AggregationType CUMULATIVE = new AggregationType("cumulative", 1);
            public static AggregationType LAST_VALUE = new AggregationType("lastvalue", 1);
            public static AggregationType MIN = new AggregationType("min", 1);
            public static AggregationType MAX = new AggregationType("max", 1);
            public static AggregationType AVERAGE = new AggregationType("average", 1);
            /// <summary>
            /// Static field initializers run in textual order, so CUMULATIVE and AVERAGE already
            /// hold their instances when this array is built. Moving this line above either of them
            /// would leave a null in the composite array.
            /// </summary>
            public static AggregationType CUMULATIVE_AVERAGE = new AggregationType("cumulative.avg", 2, new FlexEnum.AggregationType[] { FlexEnum.AggregationType.CUMULATIVE, AVERAGE });
            public static AggregationType OHLA = new AggregationType("ohla", 3);
            public static AggregationType RANGE = new AggregationType("range", 4);

            private String myKey;
            private int myPriority;
            /// <summary>
            /// An empty array marks a simple type; the two-argument constructor supplies one so
            /// that IsFlexible and GetInnerType never see a null array from that path.
            /// </summary>
            private FlexEnum.AggregationType[] myCompositeTypes;

            public AggregationType(String key, int priority, FlexEnum.AggregationType[] compositeTypes)
            {
                this.myKey = key;
                this.myPriority = priority;
                this.myCompositeTypes = compositeTypes;
            }

            public AggregationType(String key, int priority) : this(key, priority, new FlexEnum.AggregationType[0])
            {
            }

            public String Key
            {
                get
                {
                    return myKey;
                }
            }

            public int Priority
            {
                get
                {
                    return myPriority;
                }
            }

            /// <summary>
            /// Among the static instances, only CUMULATIVE_AVERAGE is built with composite types,
            /// so it is the only one for which this returns true.
            /// </summary>
            public bool IsFlexible
            {
                get
                {
                    return myCompositeTypes.Length != 0;
                }
            }

            /// <summary>
            /// Out-of-range and non-composite requests return NONE instead of throwing. For
            /// CUMULATIVE_AVERAGE, index 0 gives CUMULATIVE, index 1 gives AVERAGE, and index 2 or
            /// -1 gives NONE; for MIN, any index gives NONE.
            /// </summary>
            public FlexEnum.AggregationType GetInnerType(int index)
            {
                if (!IsFlexible || index < 0 || index >= myCompositeTypes.Length)
                {
                    return FlexEnum.AggregationType.NONE;
                }

                return myCompositeTypes[index];
            }

            /// <summary>
            /// Keys are matched case-insensitively against the same strings the static instances
            /// were built with. "Cumulative.Avg" therefore yields CUMULATIVE_AVERAGE, while an
            /// unknown or null key yields NONE.
            /// </summary>
            public static AggregationType FromKey(string key)
            {
                if ("range".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.RANGE;
                }
                else if ("cumulative".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.CUMULATIVE;
                }
                else if ("lastvalue".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.LAST_VALUE;
                }
                else if ("ohla".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.OHLA;
                }
                else if ("min".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.MIN;
                }
                else if ("max".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.MAX;
                }
                else if ("average".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.AVERAGE;
                }
                else if ("cumulative.avg".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.AggregationType.CUMULATIVE_AVERAGE;
                }

                return FlexEnum.AggregationType.NONE;
            }
        }

        /// <summary>
        /// The comparisons use reference equality, so only the static instances are recognised. An
        /// AggregationType built separately with key "range" and priority 4 still maps to
        /// EAggregationType.NONE, as do NONE itself and null.
        /// </summary>
        public static TimeSeriesField.EAggregationType ToTimeSeriesAggregationType(FlexEnum.AggregationType aggregationType)
        {
            if (aggregationType == FlexEnum.AggregationType.RANGE)
            {
                return TimeSeriesField.EAggregationType.RANGE;
            }
            else if (aggregationType == FlexEnum.AggregationType.CUMULATIVE)
            {
                return TimeSeriesField.EAggregationType.CUMULATIVE;
            }
            else if (aggregationType == FlexEnum.AggregationType.LAST_VALUE)
            {
                return TimeSeriesField.EAggregationType.LAST_VALUE;
            }
            else if (aggregationType == FlexEnum.AggregationType.OHLA)
            {
                return TimeSeriesField.EAggregationType.OHLA;
            }
            else if (aggregationType == FlexEnum.AggregationType.MIN)
            {
                return TimeSeriesField.EAggregationType.MIN;
            }
            else if (aggregationType == FlexEnum.AggregationType.MAX)
            {
                return TimeSeriesField.EAggregationType.MAX;
            }
            else if (aggregationType == FlexEnum.AggregationType.AVERAGE)
            {
                return TimeSeriesField.EAggregationType.AVERAGE;
            }
            else if (aggregationType == FlexEnum.AggregationType.CUMULATIVE_AVERAGE)
            {
                return TimeSeriesField.EAggregationType.CUMULATIVE_AVERAGE;
            }

            return TimeSeriesField.EAggregationType.NONE;
        }

        public class DataType
        {
            /// <summary>
            /// NONE carries a null Type, so a caller reading Type after FromKey must handle null
            /// when the key was not recognised.
            /// </summary>
            public static DataType NONE = new DataType("", null);
            public static DataType DOUBLE = new DataType("double", typeof(double));
            public static DataType INTEGER = new DataType("int", typeof(int));
            /// <summary>
            /// Both this and INTEGER report typeof(int), so Type alone cannot tell the two keys
            /// apart; the same holds for UINT64 and INT64.
            /// </summary>
            public static DataType UINT32 = new DataType("uint32", typeof(int)); // backwards compatibility with flex
            public static DataType INT64 = new DataType("int64", typeof(long));
            public static DataType UINT64 = new DataType("uint64", typeof(long)); // backwards compatibility with flex
            public static DataType STRING = new DataType("string", typeof(string));
            /// <summary>
            /// TIME, TIME_VAL, TIME_MICRO and DATE all report typeof(DateTime), so code that needs
            /// to tell these keys apart must compare the DataType instance itself, not its Type.
            /// </summary>
            public static DataType TIME = new DataType("time", typeof(DateTime));
            public static DataType TIME_VAL = new DataType("timeval", typeof(DateTime));
            public static DataType TIME_MICRO = new DataType("timemicro", typeof(DateTime));
            public static DataType DATE = new DataType("date", typeof(DateTime));
            
            private string myKey;
            private System.Type myType;

            public DataType(string key, System.Type type)
            {
                this.myKey = key;
                this.myType = type;
            }

            public System.Type Type
            {
                get
                {
                    return myType;
                }
            }

            /// <summary>
            /// As with the other FromKey methods, the comparison ignores case and unmatched or null
            /// keys return NONE, whose Type is null.
            /// </summary>
            public static DataType FromKey(string key)
            {
                if ("double".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.DOUBLE;
                }
                else if ("int".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.INTEGER;
                }
                else if ("uint32".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.UINT32; // backwards compatibility with flex
                }
                else if ("int64".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.INT64;
                }
                else if ("uint64".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.UINT64; // backwards compatibility with flex
                }
                else if ("string".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.STRING;
                }
                else if ("time".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.TIME;
                }
                else if ("timeval".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.TIME_VAL;
                }
                else if ("timemicro".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.TIME_MICRO;
                }
                else if ("date".Equals(key, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return FlexEnum.DataType.DATE;
                }

                return FlexEnum.DataType.NONE;
            }
        }

        public class FieldTimeResolution
        {
            /// <summary>
            /// Internal rather than private, so code in the same assembly can reach the code
            /// directly; TimeResolutionCode exposes it read-only to everyone else.
            /// </summary>
            internal string myTimeResCode;

            /// <summary>
            /// The constructor is private, so the three static instances below are the only
            /// resolutions that can exist, and reference comparison against them is reliable.
            /// </summary>
            private FieldTimeResolution(string timeRes)
            {
                this.myTimeResCode = timeRes;
            }

            public string TimeResolutionCode
            {
                get
                {
                    return myTimeResCode;
                }
            }

            /// <summary>
            /// For the daily instance this gives "TimeRes: D"; for none it gives "TimeRes: " with
            /// nothing after the label.
            /// </summary>
            public override string ToString()
            {
                return "TimeRes: " + myTimeResCode;
            }
            public static FieldTimeResolution none = new FieldTimeResolution("");
            public static FieldTimeResolution daily = new FieldTimeResolution("D");
            public static FieldTimeResolution intraday = new FieldTimeResolution("H");


            /// <summary>
            /// The argument must not be null, because Trim is called on it before any matching.
            /// Surrounding spaces and case are removed first, so " Daily " becomes "daily" and
            /// returns daily, "H" becomes "h" and returns intraday, and "weekly" falls to the
            /// default and returns none.
            /// </summary>
            public static FieldTimeResolution FromString(string s)
            {

                switch (s.Trim().ToLower())
                {

                    // Both the single-letter code and the full word are accepted, so the code
                    // produced by TimeResolutionCode parses back to the same instance.
                    case ("d"):
                    case ("daily"):
                        return FieldTimeResolution.daily;

                    case ("intraday"):
                    case ("h"):
                        return FieldTimeResolution.intraday;

                    default:
                        return FieldTimeResolution.none;

                }
            }
        }


    }
}
