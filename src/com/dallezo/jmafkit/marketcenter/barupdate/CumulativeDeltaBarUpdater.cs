/*
 * Turns a field that holds a running total into per-bar differences when bars are merged for
 * aggregations other than daily. The last raw total seen is kept in myPreviousValue between calls,
 * and each merge subtracts it before merging. Daily aggregation keeps the last value instead.
 * OnNewDWMBarInserted sets the stored total from each newly inserted bar, so the next merge
 * subtracts from that bar's raw value.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    public class CumulativeDeltaBarUpdater : McFlexDefaultBarUpdater
    {
        // ------------------------ Class Local Variables ------------------
        private double myPreviousValue = double.NaN;

        public CumulativeDeltaBarUpdater(BarUpdater_Supplier barDataSupplier, FlexExchange exchange) : base(barDataSupplier, exchange)
        {
        }

        protected internal override void MergeDWMBars(GenericBarData barForMerge, GenericBarData newBar, TimeSeriesField tickField)
        {
            // we can find most values by just using FlexExchange.getFieldAggregationType
            // but there are a few specialized fields that we need to override in this subclass
            if (mySupplier.Aggregation == Aggregation.DAILY)
            {
                barForMerge.Merge(newBar, tickField, TimeSeriesField.EAggregationType.LAST_VALUE);
            }
            else
            {
                object previousCumDelta = barForMerge.GetValueFor(tickField);
                object newDelta = newBar.GetValueFor(tickField);

                // A missing or non-double value counts as 0.
                double delta = newDelta != null && newDelta is double d ? d : 0;

                if (Price.IsUndefined(myPreviousValue))
                {
                    myPreviousValue = delta;
                    barForMerge.Merge(newBar, tickField, FlexExchange.GetFieldAggregationType(tickField));
                }
                else
                {
                    // Example: a stored total of 120 and a new raw total of 150 write 30 into
                    // newBar, and that 30 is what gets merged.
                    double cumulativeDelta = delta - myPreviousValue;
                    newBar.SetValueFor(tickField, cumulativeDelta);
                    barForMerge.Merge(newBar, tickField, FlexExchange.GetFieldAggregationType(tickField));
                    // The raw total is stored, not the difference, so the next subtraction again
                    // compares two raw totals.
                    myPreviousValue = delta;
                }
            }
        }

        protected override void OnNewDWMBarInserted(GenericBarData newBar, TimeSeriesField tickField)
        {
            if (mySupplier.Aggregation != Aggregation.DAILY)
            {              
                object value = newBar.GetValueFor(tickField);
                // Daily bars skip this because their merge keeps the last value and never reads
                // myPreviousValue.
                myPreviousValue = value != null && value is double d ? d : 0;
            }
        }
    }
}
