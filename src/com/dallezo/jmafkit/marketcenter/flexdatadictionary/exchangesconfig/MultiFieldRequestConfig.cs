/*
 * Holds the "multiFieldRequest" setting of one exchange: a set of allowed Aggregation values and a
 * delay. The parameterless constructor, used for defaultConfig, gives an empty set and a delay of
 * 500.
 */
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
using Aggregation = com.dallezo.jmaf.charts.Aggregation;

public class MultiFieldRequestConfig : FlexExchangesAdditionalConfiguration.IConfigObject
{
    public readonly HashSet<Aggregation> allowableAggregations;
    public readonly long delay;
    protected internal MultiFieldRequestConfig() : this(new HashSet<Aggregation>(), 500L)
    {
    }
    protected internal MultiFieldRequestConfig(HashSet<Aggregation> allowableAggregations, long delay)
    {
        this.allowableAggregations = allowableAggregations;
        this.delay = delay;
    }
    public static string ToConfigKey()
    {
        return "multiFieldRequest";
    }
    /// <summary>
    /// One shared object: its set can be changed, and a change to it affects every exchange that
    /// falls back to the default.
    /// </summary>
    public static readonly MultiFieldRequestConfig defaultConfig = new MultiFieldRequestConfig();
}

}
