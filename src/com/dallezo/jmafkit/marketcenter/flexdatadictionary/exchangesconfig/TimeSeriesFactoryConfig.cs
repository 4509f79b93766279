/*
 * Holds the class name of a time-series factory and a flag for the simple bars-collection time
 * iterator, under the key "timeSeriesFactory".
 */
using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    public class TimeSeriesFactoryConfig : FlexExchangesAdditionalConfiguration.IConfigObject
    {
        /// <summary>
        /// The shared default has a null class name and the flag set to false.
        /// </summary>
        public static readonly TimeSeriesFactoryConfig defaultConfig = new TimeSeriesFactoryConfig(null, false);
        
        // Constructor 
        protected internal TimeSeriesFactoryConfig(string timeSeriesFactoryClassName, bool useSimpleBarsCollectionTimeIterator)
        {
            this.timeSeriesFactoryClassName = timeSeriesFactoryClassName;
            this.useSimpleBarsCollectionTimeIterator = useSimpleBarsCollectionTimeIterator;
        }

        public static string ToConfigKey()
        {
            return "timeSeriesFactory";
        }

        public readonly string timeSeriesFactoryClassName;
        public readonly bool useSimpleBarsCollectionTimeIterator;
    }
}
