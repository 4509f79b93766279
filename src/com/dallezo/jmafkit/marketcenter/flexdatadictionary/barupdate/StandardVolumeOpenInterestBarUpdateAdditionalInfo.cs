/*
 * Holds one time-series field given at construction and passes it, with the supplier and exchange,
 * to a new McStandardVolumeOpenInterestBarUpdater on each CreateBarUpdater call. Each updater is
 * separate, but all of them read the same field.
 */
using com.dallezo.jmaf.charts;

using com.dallezo.jmafkit.marketcenter.barupdate;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate
{
    public class StandardVolumeOpenInterestBarUpdateAdditionalInfo : BarUpdateAdditionalInfo
    {
        private readonly TimeSeriesField myStandardVOIField;

        // Constructor 
        public StandardVolumeOpenInterestBarUpdateAdditionalInfo(TimeSeriesField standardVOI)
        {
            myStandardVOIField = standardVOI;
        }

        public virtual BarUpdater CreateBarUpdater(BarUpdater_Supplier supplier, FlexExchange exchange)
        {
            return new McStandardVolumeOpenInterestBarUpdater(supplier, myStandardVOIField, exchange);
        }
    }
}
