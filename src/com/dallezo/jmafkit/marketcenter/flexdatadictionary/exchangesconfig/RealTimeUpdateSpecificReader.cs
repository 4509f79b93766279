/*
 * Reads the "useLastTradeTimeForExchangeTime" flag into a RealTimeUpdateSpecificConfig.
 */
using System.Collections.Generic;

using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class RealTimeUpdateSpecificReader : FlexExchangesAdditionalConfiguration.IConfigReader
    {
        // -------------------- File Local Constructor Variables -----------
        public RealTimeUpdateSpecificReader()
        {
        }
        
        // -------------------- Overridden from IConfigReader -----------
        public string ConfigKey => RealTimeUpdateSpecificConfig.ToConfigKey();

        public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> configJsonObj)
        {
            // A missing key gives false through SafeGet's default. The cast needs an actual bool,
            // so a string such as "true" makes it throw.
            bool useLastTradeTimeForExchangeTime = (bool)configJsonObj.SafeGet("useLastTradeTimeForExchangeTime", false);
            return new RealTimeUpdateSpecificConfig(useLastTradeTimeForExchangeTime);
        }
    }
}
