/*
 * Holds the settings of one chart data request, such as aggregation, session, tick filter, time
 * template and end time, as public fields that the constructor fills from its arguments.
 */
using System;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;

namespace com.dallezo.jmafkit.marketcenter
{
    public class CloneTestParameters
    {
        //Fields.
        public Aggregation myAggregation;
        /// <summary>
        /// The initializers for this field and myEndTime are replaced by the constructor, so they
        /// matter only if the fields are read while the constructor runs.
        /// </summary>
        public int myIntradayAggregation = 10;
        public bool myIsCumulativeVOI;
        public bool myShowAllSessions;
        public bool myIsGaplessIntraday;
        public bool myShowSettleAsClose;
        public int myTickFilterType;
        public bool myShowAllInfos;
        public TemplateRangeAndSessions myTimeTemplate;
        public DateTime myEndTime = DateTime.MinValue;
        public string myTimeReferenceFieldInternalName;
        public TimeSeriesField myFlexRequestField;
        public TickConditionFilter myTickConditionFilter;

        //Constructor.
        public CloneTestParameters(Aggregation agg, int intradayAgg, bool isCumulativeVOI, bool showAllSessions, 
            bool isGapless, bool showSettleAsClose, int tickFilterType, bool showAllInfos, 
            TemplateRangeAndSessions timeTemplate, DateTime endTime, string timeRefFieldIntName,
            TimeSeriesField flexRequestField, TickConditionFilter tickConditionFilter)
        {
            myAggregation = agg;
            myIntradayAggregation = intradayAgg;
            myIsCumulativeVOI = isCumulativeVOI;
            myShowAllSessions = showAllSessions;
            myIsGaplessIntraday = isGapless;
            myShowSettleAsClose = showSettleAsClose;
            myTickFilterType = tickFilterType;
            myShowAllInfos = showAllInfos;
            myTimeTemplate = timeTemplate;
            myEndTime = endTime;
            myTimeReferenceFieldInternalName = timeRefFieldIntName;
            myFlexRequestField = flexRequestField;
            myTickConditionFilter = tickConditionFilter;
        }
    }
}
