/*
 * Holds the two request sizes, for bars and for ticks, under the key "requestSize".
 */
using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
	public class RequestSizeConfig : FlexExchangesAdditionalConfiguration.IConfigObject
	{
        public readonly int barsSize;
        public readonly int ticksSize;
        /// <summary>
        /// The shared default uses the parameterless constructor, which sets 200 bars and 500
        /// ticks.
        /// </summary>
        public static readonly RequestSizeConfig defaultConfig = new RequestSizeConfig();

        // -------------------- File Local Constructor Variables -----------
        public RequestSizeConfig() : this(200, 500)
        {
        }

        public RequestSizeConfig(int barsSize, int ticksSize)
        {
            this.barsSize = barsSize;
            this.ticksSize = ticksSize;
        }

        public static string ToConfigKey()
        {
            return "requestSize";
        }
    }
}
