/*
 * Plain holder pairing an array of generic bars with an IsFuture flag; both values can be set only
 * from inside this assembly.
 */
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
    public class FlexData
    {
        public FlexData()
        {

        }

        public FlexData(bool isFuture, GenericBarData[] bars)
        {
            IsFuture = isFuture;
            Bars = bars;
        }

        public bool IsFuture { get; internal set; }

        public GenericBarData[] Bars { get; internal set; }
    }
}
