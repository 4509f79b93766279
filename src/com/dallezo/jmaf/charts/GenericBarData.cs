/*
 * Holds one chart bar as a timestamp plus a map from time-series field to a boxed value; a field
 * that is present with an undefined value is distinct from an absent field. Typed getters turn
 * absent, null or undefined entries into sentinels (NaN, int.MinValue, long.MinValue), and setters
 * replace null with Value.GetUndefinedFor for the field's class. Merge folds another bar into this
 * one, sending special fields to MergeSpecialField and all others to MergeSingleValueField; both
 * are virtual so subclasses can change the rules. Equality, hashing and ordering use the timestamp
 * only.
 */
using DalleZo.Avalanche;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.dallezo.jmaf.charts {


    public class GenericBarData : IComparable<GenericBarData>, AbstractBarData {

        private DateTime myDateTime;
        /// <summary>
        /// Key presence matters on its own: Set with addValues false adds keys with undefined
        /// values, and ContainsValueFor, Fields and HasAllNullValues all look at keys.
        /// </summary>
        private Dictionary<TimeSeriesField, Object> myValuesMap;

        public GenericBarData() {
            myDateTime = DateTime.MinValue;
            myValuesMap = new Dictionary<TimeSeriesField, Object>();
        }

        public GenericBarData(DateTime dt) {
            myDateTime = dt;
            myValuesMap = new Dictionary<TimeSeriesField, Object>();
        }

        public GenericBarData(DateTime dt, Dictionary<TimeSeriesField, Object> data) {
            myDateTime = dt;
            // The entries are copied into a new dictionary, so later adds or removes on the
            // caller's map do not reach this bar; null values are kept as given, unlike in
            // AddValues.
            myValuesMap = new Dictionary<TimeSeriesField, Object>(data);
        }

        public DateTime DateTime { get => myDateTime; set => myDateTime = value; }

        /// <summary>
        /// Unlike GetValueFor, this returns null for an absent key or a stored null, which lets
        /// MergeSingleValueField tell "nothing given" apart from a value.
        /// </summary>
        public virtual Object GetRawValueFor(TimeSeriesField field) {
            if (!myValuesMap.ContainsKey(field)) {
                return null;
            }
            return myValuesMap[field];
        }

        public virtual Object GetValueFor(TimeSeriesField field) {
            // An absent key and a stored null both become the field class's undefined value, so a
            // missing entry and a null entry read the same.
            return !myValuesMap.ContainsKey(field) ? Value.GetUndefinedFor(field.FieldClass) : myValuesMap[field] ?? Value.GetUndefinedFor(field.FieldClass);
        }

        /// <summary>
        /// Reads the entry as a double with NaN as the only "no value" marker: absent keys, nulls,
        /// and ints or longs that Value.IsDefined rejects all give NaN, while a defined int 7 reads
        /// as 7.0.
        /// </summary>
        public virtual double GetDoubleValueFor(TimeSeriesField field) {
            if (!myValuesMap.ContainsKey(field)) {
                return double.NaN;
            }

            Object val = myValuesMap[field];
            if (val == null) {
                return double.NaN;
            } else if (val is double d) {
                return d;
            }
            else if (val is int i) {
                return !Value.IsDefined(i) ? double.NaN : i;
            }
            else if (val is long l) {
                return !Value.IsDefined(l) ? double.NaN : l;
            }

            // Any other boxed type reaches this unboxing cast; when the cast throws, the exception
            // is swallowed and NaN is returned.
            try {
                return (double)val;
            }
            catch (Exception) {
                return double.NaN;
            }
        }

        /// <summary>
        /// Same lookup with int.MinValue as the marker. A defined double is truncated toward zero,
        /// so 3.9 gives 3 and -3.9 gives -3, and a NaN double gives int.MinValue.
        /// </summary>
        public virtual int GetIntValueFor(TimeSeriesField field) {
            if (!myValuesMap.ContainsKey(field)) {
                return int.MinValue;
            }

            Object val = myValuesMap[field];
            if (val == null) {
                return int.MinValue;
            } else if (val is double d) {
                return double.IsNaN(d) ? int.MinValue : (int)d;
            }
            else if (val is int i) {
                return i;
            }
            else if (val is long l) {
                return !Value.IsDefined(l) ? int.MinValue : ((int)l);
            }

            try {
                return (int)val;
            }
            catch (Exception) {
                return int.MinValue;
            }
        }

        /// <summary>
        /// Long counterpart: doubles are truncated as in GetIntValueFor, ints are widened unless
        /// undefined, and every "no value" case yields long.MinValue.
        /// </summary>
        public virtual long GetLongValueFor(TimeSeriesField field) {
            if (!myValuesMap.ContainsKey(field)) {
                return long.MinValue;
            }

            Object val = myValuesMap[field];
            if (val == null) {
                return long.MinValue;
            } else if (val is double d) {
                return double.IsNaN(d) ? long.MinValue : (long)d;
            }
            else if (val is int i) {
                return !Value.IsDefined(i) ? long.MinValue : (long)i;
            }
            else if (val is long l) {
                return l;
            }

            try {
                return (long)val;
            }
            catch (Exception) {
                return long.MinValue;
            }
        }

        public virtual HashSet<TimeSeriesField> Fields {
            get => new HashSet<TimeSeriesField>(myValuesMap.Keys);
        }

        public virtual bool GetBooleanValueFor(TimeSeriesField field) {
            Object value = myValuesMap.ContainsKey(field) ? myValuesMap[field] : null;
            // True only when the field is declared boolean and the stored value is non-null and
            // true; absent entries and non-boolean fields read as false.
            return (field.FieldClass == typeof(bool)) && value != null && (bool)value;
        }

        public virtual void SetValueFor(TimeSeriesField field, Object value) {
            // Null is never stored through this method; it becomes the undefined value for the
            // field's class, so the key stays present.
            myValuesMap[field] = value == null ? Value.GetUndefinedFor(field.FieldClass) : value;
        }

        /// <summary>
        /// Overwrites existing entries key by key, with the same null-to-undefined rule as
        /// SetValueFor; keys not in values are left as they are. Subclasses override this to run a
        /// hook first.
        /// </summary>
        public virtual void AddValues(Dictionary<TimeSeriesField, Object> values) {
            foreach (KeyValuePair<TimeSeriesField, Object> entry in values) {
                myValuesMap[entry.Key] = entry.Value == null ? Value.GetUndefinedFor(entry.Key.FieldClass) : entry.Value;
            }
        }

        public virtual int CompareTo(GenericBarData o) {
            return myDateTime.CompareTo(o.myDateTime);
        }


        public bool ContainsValueFor(TimeSeriesField timeSeriesField) {
            return myValuesMap.ContainsKey(timeSeriesField);
        }

        public void RemoveField(TimeSeriesField field) {
            if (myValuesMap.ContainsKey(field)) {
                myValuesMap.Remove(field);
            }
        }

        /// <summary>
        /// With addValues true, the other bar's values overwrite this bar's. With false, only its
        /// missing keys are added as undefined values, and every existing value here is kept.
        /// </summary>
        public virtual void Set(GenericBarData bar, bool addValues) {
            if (addValues) {
                AddValues(bar.myValuesMap);
            } else {
                // Add presence of fields, but not values
                foreach (TimeSeriesField chartField in bar.myValuesMap.Keys) {
                    if (!myValuesMap.ContainsKey(chartField)) {
                        myValuesMap.Add(chartField, Value.GetUndefinedFor(chartField.FieldClass));
                    }
                }
            }
        }

        public void Set(GenericBarData bar) {
            Set(bar, true);
        }

        public void Merge(GenericBarData bar, TimeSeriesField field) {
            Merge(bar, field, TimeSeriesField.EAggregationType.NONE);
        }

        /// <summary>
        /// Special fields are merged as a group through their children, and any other field as a
        /// single value; the base special-field merge ignores the aggregation type.
        /// </summary>
        public void Merge(GenericBarData bar, TimeSeriesField field, TimeSeriesField.EAggregationType aggregationType) {
            if (field.IsSpecialField) {
                MergeSpecialField(bar, field, aggregationType);
                return;
            }

            MergeSingleValueField(bar, field, aggregationType);
        }

        /// <summary>
        /// Treats children 0 to 3 as open, high, low and close. High and low take the extreme of
        /// both bars while ignoring NaN, open keeps this bar's value unless it is NaN, and close
        /// takes the incoming value unless it is NaN. Example: this bar's 10/12/8/11 merged with an
        /// incoming 9/15/NaN/13 gives 10/15/8/13; when both sides are NaN the result stays NaN.
        /// </summary>
        public virtual void MergeSpecialField(GenericBarData bar, TimeSeriesField field, TimeSeriesField.EAggregationType aggregationType) {
            TimeSeriesField[] fields = ((SpecialTimeSeriesField)field).Children;
            double open = GetDoubleValueFor(fields[0]);
            double high = GetDoubleValueFor(fields[1]);
            double low = GetDoubleValueFor(fields[2]);
            double close = GetDoubleValueFor(fields[3]);

            double newOpen = bar.GetDoubleValueFor(fields[0]);
            double newHigh = bar.GetDoubleValueFor(fields[1]);
            double newLow = bar.GetDoubleValueFor(fields[2]);
            double newClose = bar.GetDoubleValueFor(fields[3]);

            double high2 = Math.Max(double.IsNaN(high) ? newHigh : high, double.IsNaN(newHigh) ? high : newHigh);
            double low2 = Math.Min(double.IsNaN(low) ? newLow : low, double.IsNaN(newLow) ? low : newLow);
            double open2 = double.IsNaN(open) ? newOpen : open;
            double close2 = double.IsNaN(newClose) ? close : newClose;

            SetValueFor(fields[0], open2);
            SetValueFor(fields[1], high2);
            SetValueFor(fields[2], low2);
            SetValueFor(fields[3], close2);
        }

        protected virtual void MergeSingleValueField(GenericBarData bar, TimeSeriesField tickField, TimeSeriesField.EAggregationType aggregationType) {
            if (aggregationType == TimeSeriesField.EAggregationType.CUMULATIVE) {
                // A cumulative merge is a running sum in which an absent, null or NaN own value
                // counts as 0. Example: an own value of 5 plus an incoming 3 stores 8.
                double dval = myValuesMap.ContainsKey(tickField) && (myValuesMap[tickField] != null) ? GetDoubleValueFor(tickField) : 0;
                if (double.IsNaN(dval)) {
                    dval = 0;
                }
                // An incoming value that is absent or null adds 0; a present non-numeric value
                // reads as NaN through GetDoubleValueFor.
                double newDval = bar.GetRawValueFor(tickField) != null ? bar.GetDoubleValueFor(tickField) : 0;
                SetValueFor(tickField, dval + newDval);
            } else {
                // Every other aggregation type replaces the value, and an incoming bar without the
                // field writes the undefined value over this bar's entry.
                SetValueFor(tickField, bar.GetValueFor(tickField));
            }
        }

        /// <summary>
        /// The result is always a plain GenericBarData holding the same timestamp and entries, with
        /// nulls turned into undefined values; subclass state such as additional data is not
        /// carried over.
        /// </summary>
        public virtual GenericBarData Copy() {
            var res = new GenericBarData() { DateTime = DateTime };
            res.AddValues(myValuesMap);
            return res;
        }

        public virtual void Clear() {
            myValuesMap.Clear();
        }

        /// <summary>
        /// True for an empty bar, and also when every entry counts as empty under IsNullValueFor.
        /// </summary>
        public bool HasAllNullValues() {
            if (myValuesMap.Count != 0) {
                foreach (TimeSeriesField key in myValuesMap.Keys) {
                    if (!IsNullValueFor(key, myValuesMap[key])) {
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// An entry is empty when it is null, an undefined int, long, double or DateTime, or a null
        /// or empty string; values of other types never count as empty.
        /// </summary>
        private bool IsNullValueFor(TimeSeriesField key, Object value) {
            if (value == null) {
                return true;
            }

            if (value is int i) {
                return Value.IsUndefined(i);
            }
            if (value is long l) {
                return Value.IsUndefined(l);
            }
            if (value is double d) {
                if (Value.IsUndefined(d)) {
                    return true;
                }

                // A double on a field whose active field is typed int or long is truncated to that
                // type and tested with that type's undefined check.
                if (key.ActiveField != null && key.ActiveField.Type == typeof(int)) {
                    return Value.IsUndefined((int)(double)value);
                }
                if (key.ActiveField != null && key.ActiveField.Type == typeof(long)) {
                    return Value.IsUndefined((long)(double)value);
                }
            }
            if (value is string) {
                return string.IsNullOrEmpty((string)value);
            }
            return (value is DateTime) && Value.IsUndefined((DateTime)value);
        }

        public bool HasValueForField(TimeSeriesField key) {
            return myValuesMap.ContainsKey(key);
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append(myDateTime.ToString()).Append(" : ");
            foreach (var val in myValuesMap.Values) {
                sb.Append(val).Append(',');
            }
            // Drops the trailing comma; for an empty map it drops the space after the colon
            // instead, leaving "timestamp :".
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public override bool Equals(object obj) {
            // Two bars are equal when their timestamps match, whatever their values, so a hash set
            // keeps one bar per timestamp.
            return (obj is GenericBarData) && ((GenericBarData)obj).myDateTime == myDateTime;
        }

        public override int GetHashCode() {
            return myDateTime.GetHashCode();
        }


        /// <summary>
        /// Base bars never ask for processing, so ProcessBarsOnResponse does nothing for them;
        /// subclasses override this method together with ApplyProcessing.
        /// </summary>
        public virtual bool ShouldApplyProcessing(TimeSeriesField tickField, TimeSeriesField.EAggregationType aggType) {
            return false;
        }

        public virtual void ApplyProcessing(TimeSeriesField tickField, TimeSeriesField.EAggregationType aggType) {
            
        }

        /// <summary>
        /// The standard OHLC fields are corrected together, and a special child field is corrected
        /// with its parent's four children; any other field is ignored.
        /// </summary>
        public static void HighLowCorrection(GenericBarData bar, TimeSeriesField childField) {
            if (childField == StandardFields.open || childField == StandardFields.high || childField == StandardFields.low || childField == StandardFields.close) {
                HighLowCorrection(bar, StandardFields.open, StandardFields.high, StandardFields.low, StandardFields.close);
            } else if (childField.IsSpecialChildField) {
                TimeSeriesField[] ffields = ((SpecialChildTimeSeriesField)childField).ParentField.Children;
                HighLowCorrection(bar, ffields[0], ffields[1], ffields[2], ffields[3]);
            }
        }

        /// <summary>
        /// Requires exactly four fields in open, high, low, close order; otherwise nothing happens.
        /// Values are read through GetValueFor and unboxed as doubles.
        /// </summary>
        public static void HighLowCorrection(GenericBarData bar, params TimeSeriesField[] ohlc) {
            if (ohlc.Length != 4) {
                return;
            }

            TimeSeriesField openFld = ohlc[0], highFld = ohlc[1], lowFld = ohlc[2], closeFld = ohlc[3];
            object objOpen = bar.GetValueFor(openFld), objHigh = bar.GetValueFor(highFld), objLow = bar.GetValueFor(lowFld), objClose = bar.GetValueFor(closeFld);
            double open = objOpen != null ? (double)objOpen : double.NaN;
            double high = objHigh != null ? (double)objHigh : double.NaN;
            double low = objLow != null ? (double)objLow : double.NaN;
            double close = objClose != null ? (double)objClose : double.NaN;
            bool highDefined = Value.IsDefined(high), lowDefined = Value.IsDefined(low), closeDefined = Value.IsDefined(close), openDefined = Value.IsDefined(open);

            int cnt = 0;
            double[] definedValues = new double[4];
            if (highDefined) {
                definedValues[cnt++] = high;
            }
            if (lowDefined) {
                definedValues[cnt++] = low;
            }
            if (openDefined) {
                definedValues[cnt++] = open;
            }
            if (closeDefined) {
                definedValues[cnt++] = close;
            }
            // Only a bar with all four values defined is corrected: high becomes the largest and
            // low the smallest of the four. Example: open 10, high 9, low 11, close 12 becomes
            // high 12 and low 9.
            if (cnt == 4) {
                high = definedValues[0];
                low = definedValues[0];

                for (int i = 1; i < cnt; i++) {
                    if (definedValues[i] > high) {
                        high = definedValues[i];
                    }
                    if (definedValues[i] < low) {
                        low = definedValues[i];
                    }
                }

                if (Value.IsDefined(high)) {
                    bar.SetValueFor(highFld, high);
                }
                if (Value.IsDefined(low)) {
                    bar.SetValueFor(lowFld, low);
                }
            }
        }

        /// <summary>
        /// The first bar alone decides whether processing applies, so all bars in one call are
        /// treated as the same kind; an empty array does nothing.
        /// </summary>
        public static void ProcessBarsOnResponse(GenericBarData[] bars, TimeSeriesField tickField, TimeSeriesField.EAggregationType aggType) {
            if (bars.Length == 0 || !bars[0].ShouldApplyProcessing(tickField, aggType)) {
                return;
            }

            foreach (GenericBarData bar in bars) {
                bar.ApplyProcessing(tickField, aggType);
            }
        }


    }


    public abstract class GenericBarWithAdditionalData : GenericBarData {

        /// <summary>
        /// The outer key is the additional field, such as the bar length for averaging, and the
        /// inner key is the field it describes; an inner map can be empty after removals.
        /// </summary>
        protected internal Dictionary<TimeSeriesField, Dictionary<TimeSeriesField, Object>> myAdditionalData;

        protected internal GenericBarWithAdditionalData() {
            myAdditionalData = new Dictionary<TimeSeriesField, Dictionary<TimeSeriesField, object>>();
        }
        protected internal abstract void UpdateAdditionalData(Dictionary<TimeSeriesField, object> values);

        public override void AddValues(Dictionary<TimeSeriesField, object> vals) {
            // The hook runs first because it may change vals; the weather subclass removes its
            // control fields there so they are not stored as plain values.
            UpdateAdditionalData(vals);
            base.AddValues(vals);
        }

        /// <summary>
        /// Additional data is merged whatever addValues is: inner entries from the other bar
        /// overwrite matching ones here, and inner maps are created as needed.
        /// </summary>
        public override void Set(GenericBarData bar, bool addValues) {
            base.Set(bar, addValues);

            if (!(bar is GenericBarWithAdditionalData)) {
                return;
            }
            foreach (TimeSeriesField additionalField in ((GenericBarWithAdditionalData)bar).myAdditionalData.Keys) {
                Dictionary<TimeSeriesField, Object> values = ((GenericBarWithAdditionalData)bar).myAdditionalData[additionalField];
                if (values != null) {
                    Dictionary<TimeSeriesField, Object> thisValues = myAdditionalData.ContainsKey(additionalField) ? myAdditionalData[additionalField] : null;
                    if (thisValues == null) {
                        thisValues = new Dictionary<TimeSeriesField, object>();
                        myAdditionalData[additionalField] = thisValues;
                    }
                    foreach (var entry in values) {
                        thisValues[entry.Key] = entry.Value;
                    }
                }
            }
        }

        public virtual Object GetAdditionalValueFor(TimeSeriesField additionalField, TimeSeriesField tickField) {
            IDictionary<TimeSeriesField, Object> values = myAdditionalData.ContainsKey(additionalField) ? myAdditionalData[additionalField] : null;

            // With no tick field, a value is returned only when the inner map holds exactly one
            // entry; otherwise a missing tick field, a missing key or a missing map all give null.
            if (tickField == null && values != null && values.Count == 1) {
                return values.Values.First();
            } else if (values != null && tickField != null) {
                if (!values.ContainsKey(tickField)) {
                    return null;
                }
                return values[tickField];
            }
            return null;
        }

        public virtual IDictionary<TimeSeriesField, Object> GetAdditionalValuesFor(TimeSeriesField additionalField) {
            IDictionary<TimeSeriesField, Object> values = myAdditionalData.ContainsKey(additionalField) ? myAdditionalData[additionalField] : null;
            return values != null ? new Dictionary<TimeSeriesField, Object>(values) : null;
        }

        /// <summary>
        /// Checks only the outer key, so it stays true after every inner value has been removed.
        /// </summary>
        public virtual bool ContainsAdditionalValues(TimeSeriesField additionalField) {
            return myAdditionalData.ContainsKey(additionalField);
        }


        public virtual bool ContainsAdditionalValue(TimeSeriesField additionalField, TimeSeriesField tickField) {
            IDictionary<TimeSeriesField, Object> values = myAdditionalData.ContainsKey(additionalField) ? myAdditionalData[additionalField] : null;
            return values != null && values.ContainsKey(tickField);
        }

        public virtual void SetAdditionalValueFor(TimeSeriesField additionalField, TimeSeriesField tickField, Object value) {
            Dictionary<TimeSeriesField, Object> values = myAdditionalData.ContainsKey(additionalField) ? myAdditionalData[additionalField] : null;
            if (values == null) {
                values = new Dictionary<TimeSeriesField, object>();
                myAdditionalData[additionalField] = values;
            }
            values[tickField] = value;
        }

        /// <summary>
        /// Removing from an unknown additional field or tick field has no effect.
        /// </summary>
        public virtual void RemoveAdditionalValue(TimeSeriesField additionalField, TimeSeriesField tickField) {
            if (myAdditionalData.ContainsKey(additionalField)) {
                myAdditionalData[additionalField].Remove(tickField);
            }
        }



    }
}
