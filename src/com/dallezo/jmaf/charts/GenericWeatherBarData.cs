/*
 * Weather bars read two control fields from incoming values, a bar length for averaging and a
 * percent complete, and move them into per-field additional data before the values are stored.
 * Merging then averages OHLA and AVERAGE fields weighted by the stored bar length, sums CUMULATIVE
 * fields, and for other types keeps the value whose percent complete is higher. For
 * CUMULATIVE_AVERAGE flexible fields, ApplyProcessing splits one averaged value into a total and
 * an average on the first two children.
 */
using DalleZo.Avalanche;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.charts {
    public class GenericWeatherBarData : GenericBarWithAdditionalData {

        /// <summary>
        /// A null control value counts as 0; a non-null one must be a boxed int for the bar length
        /// and a boxed double for the percent.
        /// </summary>
        protected internal override void UpdateAdditionalData(Dictionary<TimeSeriesField, object> values) {
            if (values.ContainsKey(StandardFields.barLengthForAverage)) {
                Object barlenObj = values[StandardFields.barLengthForAverage];
                int barLen = barlenObj == null ? 0 : (int)barlenObj;
                UpdateAdditionalField(StandardFields.barLengthForAverage, values, barLen);
            }
            if (values.ContainsKey(StandardFields.percentComplete)) {
                Object percObj = values[StandardFields.percentComplete];
                double perc = percObj == null ? (double)0 : (double)percObj;
                UpdateAdditionalField(StandardFields.percentComplete, values, perc);
            }
        }

        /// <summary>
        /// Tags every other field in values (special children under their parent) with the control
        /// value, keeping any value already recorded for that field. It then removes the control
        /// key so base AddValues does not store it as a plain value; this changes the caller's
        /// dictionary.
        /// </summary>
        private void UpdateAdditionalField(TimeSeriesField additionalField, Dictionary<TimeSeriesField, object> values, Object additionalValue) {
            foreach (TimeSeriesField field in values.Keys) {
                // Special Child Fields must be converted into corresponding Special Fields
                TimeSeriesField mainField = (field.IsSpecialChildField) ? ((SpecialChildTimeSeriesField)field).ParentField : field;
                if (!ContainsAdditionalValue(additionalField,mainField) && mainField!=additionalField) {
                    SetAdditionalValueFor(additionalField, mainField, additionalValue);
                }
            }

            values.Remove(additionalField);
        }

        /// <summary>
        /// Children 0 to 3 are open, high, low and average, read as doubles; high and low merge as
        /// in the base class.
        /// </summary>
        public override void MergeSpecialField(GenericBarData bar, TimeSeriesField tickField, TimeSeriesField.EAggregationType aggregationType) {
            TimeSeriesField[] fields = ((SpecialTimeSeriesField)tickField).Children;
            double open = (double)GetValueFor(fields[0]);
            double high = (double)GetValueFor(fields[1]);
            double low = (double)GetValueFor(fields[2]);
            double avg = (double)GetValueFor(fields[3]);

            double newOpen = (double)bar.GetValueFor(fields[0]);
            double newHigh = (double)bar.GetValueFor(fields[1]);
            double newLow = (double)bar.GetValueFor(fields[2]);
            double newAvg = (double)bar.GetValueFor(fields[3]);

            double high2 = Math.Max(double.IsNaN(high) ? newHigh : high, double.IsNaN(newHigh) ? high : newHigh);
            double low2 = Math.Min(double.IsNaN(low) ? newLow : low, double.IsNaN(newLow) ? low : newLow);
            double open2 = double.IsNaN(open) ? newOpen : open;
            double avg2 = double.NaN;
            switch (aggregationType) {
                case TimeSeriesField.EAggregationType.OHLA:
                case TimeSeriesField.EAggregationType.AVERAGE:
                    if (double.IsNaN(newAvg))
                        avg2 = avg;
                    else {
                        DateTime minUpdateTime = (DateTime)GetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime);
                        DateTime newMinUpdateTime = (DateTime)bar.GetValueFor(StandardFields.dwmaLastMinimalUpdateDateTime);
                        // When the incoming bar's minimal update time is earlier than this bar's,
                        // open is replaced with the incoming average; an incoming NaN average
                        // keeps the current one.
                        if (newMinUpdateTime < minUpdateTime) //Open is not running
                            open2 = newAvg;
                        Object barlenObj = GetAdditionalValueFor(StandardFields.barLengthForAverage, tickField);
                        int barlen = barlenObj != null ? (int)barlenObj : 1;
                        SetAdditionalValueFor(StandardFields.barLengthForAverage, tickField, double.IsNaN(avg) ? barlen : (barlen + 1));
                        // Weighted running mean: an average of 10 over bar length 3 with an
                        // incoming 14 gives (3*10+14)/4 = 11, and the length becomes 4. When this
                        // bar has no average yet, the incoming one is taken and the length is
                        // stored unchanged.
                        avg2 = double.IsNaN(avg) ? newAvg : ((barlen * avg + newAvg) / (barlen + 1));
                    }
                    break;
                default:
                    // Other aggregation types take the incoming average unless it is NaN.
                    avg2 = double.IsNaN(newAvg) ? avg : newAvg;
                    break;
            }


            SetValueFor(fields[0], open2);
            SetValueFor(fields[1], high2);
            SetValueFor(fields[2], low2);
            SetValueFor(fields[3], avg2);
        }

        protected override void MergeSingleValueField(GenericBarData bar, TimeSeriesField tickField, TimeSeriesField.EAggregationType aggregationType) {
            // Only double fields are merged; any other field keeps its current value.
            if (tickField.FieldClass != typeof(double)) {
                return;
            }
            double? dval = (double?)GetValueFor(tickField);
            double? dvalNew = (double?)bar.GetValueFor(tickField);

            switch (aggregationType) {
                case TimeSeriesField.EAggregationType.CUMULATIVE: {
                    // Only this bar's NaN is reset to 0 before summing; an absent or null incoming
                    // value adds 0.
                    double myVal = dval ?? (double)0;
                    if (double.IsNaN(myVal)) {
                        myVal = 0;
                    }

                    double newVal = dvalNew ?? (double)0;
                    SetValueFor(tickField, myVal + newVal);
                }
                    break;
                case TimeSeriesField.EAggregationType.AVERAGE: {
                    double sum1 = dval ?? double.NaN;
                    double sum2 = dvalNew ?? double.NaN;

                    // An incoming NaN leaves the current value in place.
                    if (double.IsNaN(sum2)) {
                        SetValueFor(tickField, sum1);
                        return;
                    }
                    Object barlenObj = GetAdditionalValueFor(StandardFields.barLengthForAverage, tickField);
                    int barlen = barlenObj != null ? (int)barlenObj : 1;
                    SetAdditionalValueFor(StandardFields.barLengthForAverage, tickField, double.IsNaN(sum1) ? barlen : (barlen + 1));
                    // Same weighted mean as for the average child: a current 20 with no stored
                    // length (taken as 1) and an incoming 30 gives 25 and a length of 2.
                    SetValueFor(tickField, double.IsNaN(sum1) ? sum2 : ((barlen * sum1 + sum2) / (barlen + 1)));
                }
                    break;
                default: {
                    // The incoming bar must be a GenericWeatherBarData here. When it carries a
                    // percent complete for this field, the value is replaced only if that percent
                    // is at least this bar's, or if this bar's value reads as null. Example: an
                    // own 60 with an incoming 40 keeps the own value, while an incoming 60
                    // replaces it.
                    if (((GenericWeatherBarData)bar).ContainsAdditionalValue(StandardFields.percentComplete, tickField)) {
                        double? prevDataPerc = (double?)GetAdditionalValueFor(StandardFields.percentComplete, tickField);
                        double prevDataPercent = prevDataPerc == null ? (double)0 : (double)prevDataPerc;
                        double? newDataPerc = (double?)((GenericWeatherBarData)bar).GetAdditionalValueFor(StandardFields.percentComplete, tickField);
                        double newDataPercent = newDataPerc == null ? (double)0 : (double)newDataPerc;
                        //Update the field only if the incoming data has higher or equal percent complete value and show non-zero value since
                        //if the percent complete is same the incoming data may have an updated value for the same percent complete or at the end
                        //of the period the data may get reset to zero (for open buckets)
                        if (prevDataPercent <= newDataPercent || dval == null) {
                            SetAdditionalValueFor(StandardFields.percentComplete, tickField, newDataPercent);
                        } else {
                            break;
                        }
                    }
                    // Without a percent complete on the incoming bar, the value is always
                    // replaced.
                    SetValueFor(tickField, dvalNew);
                    break;
                }
            }
        }

        public override bool ShouldApplyProcessing(TimeSeriesField tickField, TimeSeriesField.EAggregationType aggType) {
            // Set only for a non-null field with an aggregation type that
            // TimeSeriesField.IsFlexibleAggregation accepts.
            return tickField != null && TimeSeriesField.IsFlexibleAggregation(aggType);
        }

        public override void ApplyProcessing(TimeSeriesField tickField, TimeSeriesField.EAggregationType aggType) {
            // The parent field's value and bar length are removed and spread onto its children:
            // child 0 gets the value times the bar length, and child 1 gets the average with the
            // same bar length. Example: an average of 5 over length 4 gives 20 and 5. tickField
            // must be a FlexibleTimeSeriesField, and children past index 1 are left untouched.
            if (aggType == TimeSeriesField.EAggregationType.CUMULATIVE_AVERAGE) {
                Object val = GetValueFor(tickField);
                double dval = val == null ? double.NaN : (double)val;
                RemoveField(tickField);

                Object barLengthObject = GetAdditionalValueFor(StandardFields.barLengthForAverage, tickField);
                RemoveAdditionalValue(StandardFields.barLengthForAverage, tickField);
                // A missing bar length multiplies by 1, and child 1 then gets a null bar-length
                // entry.
                int barLength = barLengthObject != null ? (int)barLengthObject : 1;

                ((FlexibleTimeSeriesField)tickField).ForEach((int index, TimeSeriesField childFld) => {
                    if (index == 0) {
                        SetValueFor(childFld, dval * barLength);
                    } else if (index == 1) {
                        SetValueFor(childFld, val);
                        SetAdditionalValueFor(StandardFields.barLengthForAverage, childFld, barLengthObject);
                    }
                });
            }
        }


    }
}
