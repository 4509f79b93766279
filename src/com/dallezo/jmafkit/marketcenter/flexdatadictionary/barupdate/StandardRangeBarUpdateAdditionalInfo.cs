/*
 * Carries the open, high, low and volume active fields of a range-bar setup and passes them, with
 * the caller's supplier and exchange, into a new McStandardRangeBarUpdater. The read-only
 * properties return the same stored fields.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.barupdate;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate
{
    public class StandardRangeBarUpdateAdditionalInfo : BarUpdateAdditionalInfo
    {
        /// <summary>
        /// The four fields are stored exactly as given, with no null check, and are fixed after
        /// construction.
        /// </summary>
        private readonly ActiveField myOpenField;
        private readonly ActiveField myHighField;
        private readonly ActiveField myLowField;
        private readonly ActiveField myVolumeField;

        /// <summary>
        /// tickField is accepted but not stored; only the four active fields reach the updater.
        /// </summary>
        public StandardRangeBarUpdateAdditionalInfo(TimeSeriesField tickField, ActiveField openField, ActiveField highField, ActiveField lowField, ActiveField volumeField)
        {
            this.myOpenField = openField;
            this.myHighField = highField;
            this.myLowField = lowField;
            this.myVolumeField = volumeField;
        }

        /// <summary>
        /// Each call returns a new updater built from the same four fields, so repeated calls never
        /// share one updater instance.
        /// </summary>
        public virtual BarUpdater CreateBarUpdater(BarUpdater_Supplier supplier, FlexExchange exchange)
        {
            return new McStandardRangeBarUpdater(supplier, myOpenField, myHighField, myLowField, myVolumeField, exchange);
        }

        public virtual ActiveField OpenField => myOpenField;
        public virtual ActiveField HighField => myHighField;
        public virtual ActiveField LowField => myLowField;
        public virtual ActiveField VolumeField => myVolumeField;
    }
}
