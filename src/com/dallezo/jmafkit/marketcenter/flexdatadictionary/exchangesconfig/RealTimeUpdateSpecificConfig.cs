/*
 * Holds one setting, whether the last trade time is used as the exchange time, under the key
 * "realTimeUpdate", which RealTimeUpdateSpecificReader also returns.
 */
using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class RealTimeUpdateSpecificConfig : FlexExchangesAdditionalConfiguration.IConfigObject
    {
        public readonly bool useLastTradeTimeForExchangeTime;
        /// <summary>
        /// The shared default leaves the flag false.
        /// </summary>
        public static readonly RealTimeUpdateSpecificConfig defaultConfig = new RealTimeUpdateSpecificConfig(false);
        
        // Constructor 
        protected internal RealTimeUpdateSpecificConfig(bool useLastTradeTimeForExchangeTime)
        {
            this.useLastTradeTimeForExchangeTime = useLastTradeTimeForExchangeTime;
        }

        public static string ToConfigKey()
        {
            return "realTimeUpdate";
        }
    }
}
