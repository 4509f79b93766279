/*
 * Pairs an optional timestamp with a parameter value; an object value is converted with
 * ToParameter. Records compare equal and hash by Time alone, so two records at the same time with
 * different values are equal, and records without a time share hash 0.
 */
using System;
using ExpressionEngine;
using ExpressionEngine.Interfaces;

namespace DORTANEX.FormulaValue
{
    public class TimeSeriesRecord
    {
        public DateTime? Time
        {
            get;
            internal set;
        }
        public IParameter Value
        {
            get;
            internal set;
        }
        public TimeSeriesRecord(DateTime? time, object value) : this(time, value.ToParameter())
        {
        }
        public TimeSeriesRecord(DateTime? time, IParameter value)
        {
            Time = time;
            Value = value;
        }
        /// <summary>
        /// Leaves Time null and Value unset for internal callers to fill through the internal
        /// setters.
        /// </summary>
        internal TimeSeriesRecord()
        {
        }
        public override bool Equals(object obj)
        {
            var time = Time;
            var other = obj as TimeSeriesRecord;
            var compareTime = (obj is TimeSeriesRecord) ? other.Time : (DateTime?) null;
            if (time.HasValue != compareTime.HasValue)
                return false;

            if (!time.HasValue)
                return true;

            return time.Value == compareTime.Value;
        }
        public override int GetHashCode()
        {
            var time = Time;
            if (!time.HasValue)
                return 0;

            return time.Value.GetHashCode();
        }
        public override string ToString()
        {
            return $"{Time}:\t{Value}";
        }
    }
}
