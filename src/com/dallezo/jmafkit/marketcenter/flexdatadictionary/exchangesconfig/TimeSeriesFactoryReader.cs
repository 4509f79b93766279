/*
 * Reads the "class" name and the "useSimpleBarsCollectionTimeIterator" flag into a
 * TimeSeriesFactoryConfig.
 */
using System.Collections.Generic;

using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class TimeSeriesFactoryReader : FlexExchangesAdditionalConfiguration.IConfigReader
    {
        // ---------------- File Local Constructor Methods ------------
        public TimeSeriesFactoryReader()
        {
        }

        public string ConfigKey => TimeSeriesFactoryConfig.ToConfigKey();

        // Overridden from IConfigReader 
        public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> configJsonObj)
        {
	        // A missing "class" key gives null, the same class name as the default config.
	        string classPath = configJsonObj.SafeGet("class", null)?.ToString();
	        // A missing flag falls back to false. A value that is not a bool makes the cast throw.
	        bool useSimpleBarsCollectionTimeIterator = (bool)configJsonObj.SafeGet("useSimpleBarsCollectionTimeIterator", false);
	        return new TimeSeriesFactoryConfig(classPath, useSimpleBarsCollectionTimeIterator);
        }
    }
}
