/*
 * Registers the cumulative-delta updater under the ID "deltacumulative" and ignores its
 * constructor arguments. Every CreateBarUpdater call builds a fresh CumulativeDeltaBarUpdater, so
 * no two bar series share a stored previous total.
 */
using com.dallezo.jmafkit.marketcenter.barupdate;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate
{
    public class CumulativeDeltaBarUpdaterAdditionalInfo : BarUpdateAdditionalInfo
    {
        // Constructor 
        public CumulativeDeltaBarUpdaterAdditionalInfo(string[] args)
        {
        }

        // Overridden from BarUpdateAdditionalInfo 
        public virtual string ID => "deltacumulative";

        // Overridden from BarUpdateAdditionalInfo 
        public virtual BarUpdater CreateBarUpdater(BarUpdater_Supplier supplier, FlexExchange exchange)
        {
            return new CumulativeDeltaBarUpdater(supplier, exchange);
        }

        public override string ToString()
        {
            // Returns the same ID, so logs show the registration key.
            return ID;
        }
    }
}
