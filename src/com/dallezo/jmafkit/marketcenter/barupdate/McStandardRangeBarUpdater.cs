/*
 * Extends the default bar updater so that daily and longer special-field bars take their open,
 * high and low from dedicated record fields instead of the last traded value. CanDoUpdateWith
 * records whether any of those three fields changed. AdditionalUpdate runs after the base has
 * written the tick value, and reads that flag to decide whether to reread the three fields from
 * the record.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmafkit.marketcenter.barupdate
{
    public class McStandardRangeBarUpdater : McFlexDefaultBarUpdater
    {
        private readonly ActiveField myOpenField;
        private readonly ActiveField myHighField;
        private readonly ActiveField myLowField;
        private readonly ActiveField myVolumeField;
        /// <summary>
        /// Set by each CanDoUpdateWith call and read by the next AdditionalUpdate, so both must run
        /// for the same change set.
        /// </summary>
        private bool myHasOHL;
        /// <summary>
        /// Cached open, high and low values; they stay NaN until first read from the record.
        /// </summary>
        private double myOpen = double.NaN;
        private double myHigh = double.NaN;
        private double myLow = double.NaN;
        private bool myIsInitializedForTheFirstTime;

        public McStandardRangeBarUpdater(BarUpdater_Supplier supplier,
            ActiveField openField,
            ActiveField highField,
            ActiveField lowField,
            ActiveField volumeField, FlexExchange exchange) : base(supplier, exchange)
        {
            myOpenField = openField;
            myHighField = highField;
            myLowField = lowField;
            myVolumeField = volumeField;
        }

        /// <summary>
        /// Also accepts updates in which only open, high, low or volume changed, not just the tick
        /// field.
        /// </summary>
        public override bool CanDoUpdateWith(ActiveField updateField, HashSet<ActiveField> changedFields)
        {
            myHasOHL = (changedFields.Contains(myOpenField) ||
                        changedFields.Contains(myHighField) ||
                        changedFields.Contains(myLowField));
            return (base.CanDoUpdateWith(updateField, changedFields) ||
                    myHasOHL ||
                    base.CanDoUpdateWith(myVolumeField, changedFields));
        }

        protected override void AdditionalUpdate(TimeSeriesField tickField, ActiveRecord record, GenericBarData newBar)
        {
            Aggregation aggregation = mySupplier.Aggregation;

            // Intraday and tick bars keep the values CreateBar wrote.
            if (aggregation == Aggregation.INTRADAY || aggregation == Aggregation.TICK)
            {
                return;
            }

            if (tickField.IsSpecialField)
            {
                // Rereads on the first call or when open, high or low changed; otherwise the
                // cached values are reused.
                if (myHasOHL || !myIsInitializedForTheFirstTime)
                {
                    myOpen = record.ReadDoubleField(myOpenField);
                    myHigh = record.ReadDoubleField(myHighField);
                    myLow = record.ReadDoubleField(myLowField);
                    myIsInitializedForTheFirstTime = true;
                }

                TimeSeriesField[] specialFieldChildren = ((SpecialTimeSeriesField)tickField).Children;
                // Overwrites the first three children, which CreateBar had set to the last value;
                // the fourth child keeps that value.
                newBar.SetValueFor(specialFieldChildren[0], myOpen);
                newBar.SetValueFor(specialFieldChildren[1], myHigh);
                newBar.SetValueFor(specialFieldChildren[2], myLow);
            }
        }
    }
}
