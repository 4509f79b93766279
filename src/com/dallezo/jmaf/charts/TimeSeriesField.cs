using System;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmaf.charts
{
    /// <summary>
    /// One field (column) of a time series: its display name, value class, ordinal in the bar, the
    /// active (real-time) field it is fed from and its internal names in the data dictionary.
    /// Fields compare by reference; each standard field is one shared instance.
    /// </summary>
    public class TimeSeriesField
    {
        /// <summary>
        /// How a field's values are aggregated into a bar. CUMULATIVE_AVERAGE is a flexible
        /// aggregation: its field is split into children, each with its own inner type.
        /// </summary>
        public enum EAggregationType
        {
            NONE,
            LAST_VALUE,
            CUMULATIVE,
            AVERAGE,
            CUMULATIVE_AVERAGE,
            OHLA,
            RANGE,
            MIN,
            MAX
        }

        private readonly string myName;
        private Type myFieldClass;
        private readonly int myOrdinal;
        private readonly bool myIsSourceField;
        private readonly bool myIsChartable;
        private ActiveField myActiveField;
        private readonly string myInternalName;
        private readonly string myRealInternalName;
        private readonly bool myIsStatic;

        public TimeSeriesField(string name, Type fieldClass, int ordinal)
            : this(name, fieldClass, ordinal, true)
        {
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField)
            : this(name, fieldClass, ordinal, isSourceField, true, null, name, name, false)
        {
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, bool isCurrencyConvertable, bool isUnitConvertable)
            : this(name, fieldClass, ordinal, isSourceField, isCurrencyConvertable, isUnitConvertable, null)
        {
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, bool isCurrencyConvertable, bool isUnitConvertable, ActiveField activeField)
            : this(name, fieldClass, ordinal, isSourceField, true, activeField, name, name, false)
        {
            CurrencyConvertable = isCurrencyConvertable;
            UnitConvertable = isUnitConvertable;
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, ActiveField activeField, string internalName)
            : this(name, fieldClass, ordinal, isSourceField, true, activeField, internalName, internalName, false)
        {
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, bool isChartable, ActiveField activeField, string internalName)
            : this(name, fieldClass, ordinal, isSourceField, isChartable, activeField, internalName, internalName, false)
        {
        }

        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, bool isChartable, ActiveField activeField, string internalName, string realInternalName)
            : this(name, fieldClass, ordinal, isSourceField, isChartable, activeField, internalName, realInternalName, false)
        {
        }

        /// <summary>
        /// A static field holds one value per day (or larger period) whatever the aggregation.
        /// </summary>
        public TimeSeriesField(string name, Type fieldClass, int ordinal, bool isSourceField, bool isChartable, ActiveField activeField, string internalName, string realInternalName, bool isStatic)
        {
            myName = name;
            myFieldClass = fieldClass;
            myOrdinal = ordinal;
            myIsSourceField = isSourceField;
            myIsChartable = isChartable;
            myActiveField = activeField;
            myInternalName = internalName;
            myRealInternalName = realInternalName;
            myIsStatic = isStatic;
        }

        public virtual string Name => myName;

        /// <summary>Set when a reloaded field list updates an existing field.</summary>
        public virtual Type FieldClass
        {
            get { return myFieldClass; }
            set { myFieldClass = value; }
        }

        public virtual Type Type => myFieldClass;

        public virtual int Ordinal => myOrdinal;

        /// <summary>Set when the record field a flex field is read from is known only later.</summary>
        public virtual ActiveField ActiveField
        {
            get { return myActiveField; }
            set { myActiveField = value; }
        }

        /// <summary>The format type of the active field the series is fed from; null when it has none.</summary>
        public virtual Type FormatType => myActiveField?.FormatType;

        public virtual string InternalName => myInternalName;

        /// <summary>The name the server knows the field by; the internal name may be redefined locally.</summary>
        public virtual string RealInternalName => myRealInternalName;

        public virtual bool StaticField => myIsStatic;

        /// <summary>Fields that are not read from the source, or not chartable, are not offered as inputs.</summary>
        public virtual bool AvailableAsInput => myIsSourceField && myIsChartable;

        public virtual bool CurrencyConvertable { get; set; }

        public virtual bool UnitConvertable { get; set; }

        /// <summary>The standard field whose values this one carries (e.g. BarTime carries the date), or null.</summary>
        public virtual TimeSeriesField MappedToField { get; set; }

        public virtual bool HasMappedToField()
        {
            return MappedToField != null;
        }

        public virtual bool IsSpecialField => false;

        public virtual bool IsSpecialChildField => false;

        public static bool IsFlexibleAggregation(EAggregationType aggregationType)
        {
            return aggregationType == EAggregationType.CUMULATIVE_AVERAGE;
        }

        /// <summary>
        /// The aggregation of the child at index of a field with a flexible aggregation: for
        /// CUMULATIVE_AVERAGE the sum (child 0) is cumulative and the average (child 1) averaged.
        /// Any other aggregation is its own inner type.
        /// </summary>
        public static EAggregationType GetInnerType(EAggregationType aggregationType, int index)
        {
            if (aggregationType == EAggregationType.CUMULATIVE_AVERAGE)
                return index == 0 ? EAggregationType.CUMULATIVE : EAggregationType.AVERAGE;
            return aggregationType;
        }

        public override string ToString()
        {
            return myName;
        }
    }
}
