/*
 * Captures one bar's time and the values of chosen fields from a series iterator, and reports
 * whether every captured value is a missing-value marker. Instances come only from FromIterator,
 * since the constructor is private.
 */
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Store a bar time plus series values at that time
    /// In case of tick bars, It will be Next, Snapshot, or any other side field from tick 
    /// </summary>
    public class TimeSeriesFieldValues
    {
        private TimeSeriesFieldValues()
        {
            FieldValues = new Dictionary<TimeSeriesField, Object>();
        }

        public Dictionary<TimeSeriesField, Object> FieldValues { get; private set; }
        public DateTime Time { get; private set; }

        public static TimeSeriesFieldValues FromIterator(TimeSeries ts, TimeSeriesIterator iter, List<TimeSeriesField> fields = null)
        {
            TimeSeriesFieldValues tmp = new TimeSeriesFieldValues();
            tmp.Time = iter.Time;
            // Without a field list every field of the series is read, through a new list built
            // from ts.Fields.
            if (fields == null) fields = new List<TimeSeriesField>(ts.Fields);
            foreach(var field in fields)
            {
                tmp.FieldValues[field] = iter.ReadField(field);
            }
            return tmp;
        }

        public bool IsEmpty
        {
            get
            {
                // A snapshot is empty unless some field holds a real value; the first such value
                // returns false.
                if (FieldValues == null || FieldValues.Count == 0) return true;
                foreach (var field in FieldValues.Keys)
                {
                    object val = FieldValues[field];
                    if (val != null)
                    {
                        // Missing markers by field type: NaN for double; for int and long, NaN
                        // when the value is stored as a double, otherwise the type's MinValue. Any
                        // non-null string counts as a value, and fields of other types never make
                        // the snapshot non-empty. For example, a double field holding NaN plus a
                        // long field holding long.MinValue is empty.
                        if (field.FieldType == typeof(double) && !double.IsNaN((double)val)) return false;
                        if (field.FieldType == typeof(int))
                        {
                            if (val is double)
                            {
                                if (!double.IsNaN((double)val)) return false;
                            }
                            else
                            {
                                if ((int)val != int.MinValue) return false;
                            }
                        }
                        if (field.FieldType == typeof(long))
                        {
                            if (val is double)
                            {
                                if (!double.IsNaN((double)val)) return false;
                            }
                            else
                            {
                                if ((long)val != long.MinValue) return false;
                            }
                        }
                        if (field.FieldType == typeof(string) && val != null) return false;
                    }
                }
                return true;
            }
        }
    }
}
