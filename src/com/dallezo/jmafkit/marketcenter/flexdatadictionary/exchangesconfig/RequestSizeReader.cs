/*
 * Reads "bars" and "ticks" into a RequestSizeConfig.
 */
using System.Collections.Generic;

using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
	public class RequestSizeReader : FlexExchangesAdditionalConfiguration.IConfigReader
	{
        public string ConfigKey => RequestSizeConfig.ToConfigKey();

        // Overridden from IConfigReader 
        public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> configJsonObj)
        {
            // Going through ToString lets a JSON number or a numeric string parse alike. The
            // fallbacks of 200 and 500 match the config's defaults.
            int barsSize = int.Parse(configJsonObj.SafeGet("bars", "200").ToString());
            int ticksSize = int.Parse(configJsonObj.SafeGet("ticks", "500").ToString());
            return new RequestSizeConfig(barsSize, ticksSize);
        }
    }
}
