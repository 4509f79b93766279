/*
 * Lets a separate date-time field in each record set the date of the bars it updates. ReadValue
 * stores that record's date in myDateTime next to the normal read. CreateBar and AdditionalUpdate
 * then use this shared state, so they rely on ReadValue having already run for the same record.
 * For daily aggregation, AdditionalUpdate moves the new value into the latest existing bar on or
 * before that day and clears it from the new bar.
 */
using System;

using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    public class DateActiveFieldBasedBarUpdater : McFlexDefaultBarUpdater
    {
        // ---------------- Class Local Variables ---------------
        private readonly ActiveField myDateTimeField;
        private DateTime myDateTime;

        public DateActiveFieldBasedBarUpdater(BarUpdater_Supplier barDataSupplier, ActiveField dateTimeField, FlexExchange exchange) : base(barDataSupplier, exchange)
        {
            this.myDateTimeField = dateTimeField;
            // DateTime.MinValue marks that no record date is known, and every later check tests
            // for it.
            myDateTime = DateTime.MinValue;
        }

        public override object ReadValue(ActiveRecord record, TimeSeriesField tickField)
        {
            var ret = base.ReadValue(record, tickField);
            var dateTimeObj = record.ReadField(myDateTimeField);
            // A null field falls back to the sentinel. A non-null value that is not a DateTime
            // makes the cast throw.
            myDateTime = dateTimeObj == null ? DateTime.MinValue : (DateTime) dateTimeObj;
            return ret;
        }

        protected internal override void CreateBar(DateTime lastUpdateTime, object lastValue, TimeSeriesField tickField, GenericBarData newBar, bool newTickUpdate)
        {
            // The record's date takes priority over lastUpdateTime when one was read. The
            // newTickUpdate argument is ignored, and true is always passed on.
            base.CreateBar(myDateTime != DateTime.MinValue ? myDateTime : lastUpdateTime, lastValue, tickField, newBar, true);
            var agg = mySupplier.Aggregation;
            if (myDateTime != DateTime.MinValue && agg == Aggregation.DAILY)
            {
                // A daily bar is stamped at midnight of the record's day, so a 14:30 timestamp
                // becomes 00:00 of that day.
                myDateTime = myDateTime.Date;
                newBar.DateTime = myDateTime;
            }
        }

        protected override void AdditionalUpdate(TimeSeriesField tickField, ActiveRecord record, GenericBarData newBar)
        {
            var agg = mySupplier.Aggregation;
            // Intraday and tick aggregations keep the timestamps from CreateBar. Only the daily
            // case below rewrites existing bars.
            if (myDateTime != DateTime.MinValue && agg != Aggregation.INTRADAY && agg != Aggregation.TICK)
            {
                myDateTime = myDateTime.Date;
                // A date mismatch means the record belongs to an earlier day than the bar being
                // built.
                if (agg == Aggregation.DAILY && newBar.DateTime != myDateTime)
                {
                    object value;
                    if (tickField.IsSpecialField)
                    {
                        // For a special field, child 3 supplies the value that is later copied
                        // into children 0 through 3.
                        var @fields = ((SpecialTimeSeriesField) tickField).Children;
                        value = newBar.GetValueFor(fields[3]);
                    }
                    else
                    {
                        value = newBar.GetValueFor(tickField);
                    }
                    // Scans backwards from the newest bar and writes only into the first bar dated
                    // on or before the record's day. If no bar qualifies, nothing is written, but
                    // newBar is still cleared below.
                    for (int i = mySupplier.BarCount - 1; i >= 0; i--)
                    {
                        var bar = mySupplier.GetBar(i);
                        if (bar.DateTime <= myDateTime)
                        {
                            if (tickField.IsSpecialField)
                            {
                                var @fields = ((SpecialTimeSeriesField) tickField).Children;
                                bar.SetValueFor(fields[0], value);
                                bar.SetValueFor(fields[1], value);
                                bar.SetValueFor(fields[2], value);
                                bar.SetValueFor(fields[3], value);
                            }
                            else
                            {
                                bar.SetValueFor(tickField, value);
                            }
                            break;
                        }
                    }

                    // Clearing newBar keeps the value from showing on both the back-dated bar and
                    // the new one.
                    if (tickField.IsSpecialField)
                    {
                        var @fields = ((SpecialTimeSeriesField) tickField).Children;
                        newBar.SetValueFor(fields[0], null);
                        newBar.SetValueFor(fields[1], null);
                        newBar.SetValueFor(fields[2], null);
                        newBar.SetValueFor(fields[3], null);
                    }
                    else
                    {
                        newBar.SetValueFor(tickField, null);
                    }
                }
            }
        }
    }
}
