/*
 * Keeps the date-time field named at construction and gives it to a new
 * DateActiveFieldBasedBarUpdater on each call. Each updater therefore holds its own myDateTime,
 * while all of them read the same field.
 */
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.barupdate;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate
{
    public class UpdateBarBasedOnDateActiveFieldInfo : BarUpdateAdditionalInfo
    {
        private readonly ActiveField myDateTimeField;

        public UpdateBarBasedOnDateActiveFieldInfo(ActiveField dateTimeField)
        {
            this.myDateTimeField = dateTimeField;
        }

        // Overridden from BarUpdateAdditionalInfo 
        public virtual BarUpdater CreateBarUpdater(BarUpdater_Supplier supplier, FlexExchange exchange)
        {
            return new DateActiveFieldBasedBarUpdater(supplier, myDateTimeField, exchange);
        }
    }
}
