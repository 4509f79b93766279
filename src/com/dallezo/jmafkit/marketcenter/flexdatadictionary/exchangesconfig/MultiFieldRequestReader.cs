using System;
using System.Collections.Generic;

using com.dallezo.jmaf.charts;
using CommonUtility;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
    /// <summary>
    /// Reads a comma-separated "allowableAggregations" string and an optional "delay" into a
    /// MultiFieldRequestConfig.
    /// </summary>
    public class MultiFieldRequestReader : FlexExchangesAdditionalConfiguration.IConfigReader
    {
	    // Constructor 
	    protected internal MultiFieldRequestReader()
	    {
	    }

	    public string ConfigKey => MultiFieldRequestConfig.ToConfigKey();

	    public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> configJsonObj)
	    {
            object value = configJsonObj.SafeGet("allowableAggregations");
            string aggStrList = value?.ToString();
            
            HashSet<Aggregation> aggregations = new HashSet<Aggregation>();
            // The key must be present, because a missing value leaves aggStrList null and Trim
            // then throws.
            foreach (var aggString in StringHelperClass.Split(aggStrList.Trim(), ",", true))
            {
                Aggregation agg = Aggregation.Deserialize(aggString);
                // Names that Deserialize does not recognise are skipped, and repeated names
                // collapse into one entry in the set.
                if (agg != null)
                {
                    aggregations.Add(agg);
                }
            }
            
            // Without "delay" the value is 500. A value present but not numeric makes long.Parse
            // throw.
            long delay = configJsonObj.ContainsKey("delay") ? (long.Parse(configJsonObj["delay"].ToString())) : 500;
            return new MultiFieldRequestConfig(aggregations, delay);
	    }
    }
}
