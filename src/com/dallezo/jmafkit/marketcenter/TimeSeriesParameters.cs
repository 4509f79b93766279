using System;

using RawSymbolName = com.dallezo.jmaf.RawSymbolName;
using Aggregation = com.dallezo.jmaf.charts.Aggregation;
using TemplateRangeAndSessions = com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions;
using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
using TickConditionFilter = com.dallezo.jmaf.charts.TickConditionFilter;

namespace com.dallezo.jmafkit.marketcenter
{

    using com.dallezo.jmaf;
    using com.dallezo.jmaf.charts;
    using com.dallezo.jmaf.charts.timetemplate;


    /// <summary>
    /// This class contains chart and flex time- and sales parameters neccessary for sending corresponding requests. It can be viewed as a container, specifically provided to send requests for charts and flex time- and sales requests.
    /// </summary>
    public class TimeSeriesParameters
    {
        /// <summary>
        /// Only Symbol can be replaced after construction; every other setting is fixed by the
        /// constructor, so a changed request needs a new instance.
        /// </summary>
        private RawSymbolName mySymbol;
        private Aggregation myAggregation;
        private int myIntradayAggregation;
        private bool myIsCumulativeVOI;
        private bool myShowAllSessions;
        private bool myGaplessIntraday;
        private bool mySettleAsClose;
        private int myTickFilterType;
        private bool myShowAllInfos;
        private TemplateRangeAndSessions myTimeTemplate;
        private DateTime myStartTime;
        private DateTime myEndTime;
        private int myNBars;
        private string myTimeRefFieldInternalName;
        private TimeSeriesField myFlexRequestField;
        private TickConditionFilter myConditionFilter;



        /// <summary>
        /// Same as the full constructor with no tick condition filter, so ConditionFilter reads
        /// back as null.
        /// </summary>
        public TimeSeriesParameters(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars, string timeRefFieldInternalName, TimeSeriesField flexRequestField) : this(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, timeRefFieldInternalName, flexRequestField, null)
        {
        }

        /// <summary>
        /// Stores every argument as given, with no checks; null references and out-of-range numbers
        /// pass straight through to the request.
        /// </summary>
        public TimeSeriesParameters(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars, string timeRefFieldInternalName, TimeSeriesField flexRequestField, TickConditionFilter filter)
        {
            this.mySymbol = symbol;
            this.myAggregation = aggregation;
            this.myIntradayAggregation = intradayAggregation;
            this.myIsCumulativeVOI = isCumulativeVOI;
            this.myShowAllSessions = showAllSessions;
            this.myGaplessIntraday = gaplessIntraday;
            this.mySettleAsClose = settleAsClose;
            this.myTickFilterType = tickFilterType;
            this.myShowAllInfos = showAllInfos;
            this.myTimeTemplate = timeTemplate;
            this.myStartTime = startTime;
            this.myEndTime = endTime;
            this.myNBars = nBars;
            this.myTimeRefFieldInternalName = timeRefFieldInternalName;
            this.myFlexRequestField = flexRequestField;
            this.myConditionFilter = filter;
        }

        /// <summary>
        /// Builds the parameters from chart properties. CumulativeVOI and ShowAllInfos are always
        /// false here, and no explicit time range or bar count is set.
        /// </summary>
        public TimeSeriesParameters(RawSymbolName symbol, Aggregation aggregation, ChartProperties chartProperties, TickConditionFilter filter, string timeRefFieldInternalName, TimeSeriesField flexRequestField)
        {
            this.mySymbol = symbol;
            this.myAggregation = aggregation;
            // chartProperties is dereferenced at once, so a null argument throws before any field
            // is set beyond symbol and aggregation.
            this.myIntradayAggregation = chartProperties.IntradayAggregation;
            this.myIsCumulativeVOI = false;
            this.myShowAllSessions = chartProperties.ShowAllSessions;
            this.myGaplessIntraday = chartProperties.GaplessIntraday;
            this.mySettleAsClose = chartProperties.ShowSettleAsClose;
            this.myTickFilterType = chartProperties.TickFilterType;
            this.myShowAllInfos = false;
            this.myTimeTemplate = chartProperties.TimeTemplate;
            // DateTime.MinValue for both start and end, together with NBars of -1, marks that this
            // instance carries no explicit range or bar count.
            this.myStartTime = DateTime.MinValue;
            this.myEndTime = DateTime.MinValue;
            // -1 is the "no bar count" value; code that reads NBars should not treat it as a real
            // count.
            this.myNBars = -1;
            this.myTimeRefFieldInternalName = timeRefFieldInternalName;
            this.myFlexRequestField = flexRequestField;
            this.myConditionFilter = filter;
        }

        /// <summary>
        /// Getter and setter method for the <code>Symbol</code>
        /// </summary>
        public virtual RawSymbolName Symbol
        {
            set
            {
                this.mySymbol = value;
            }
            get
            {
                return mySymbol;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>Aggregation</code> value, used by time series parameters.
        /// </summary>
        public virtual Aggregation Aggregation
        {
            get
            {
                return this.myAggregation;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>IntradayAggregation</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual int IntradayAggregation
        {
            get
            {
                return this.myIntradayAggregation;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>CumulativeVOI</code> value,  used by flex time and sales parameters.
        /// </summary>
        public virtual bool CumulativeVOI
        {
            get
            {
                return this.myIsCumulativeVOI;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>ShowAllSessions</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual bool ShowAllSessions
        {
            get
            {
                return this.myShowAllSessions;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>GaplessIntraday</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual bool GaplessIntraday
        {
            get
            {
                return this.myGaplessIntraday;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>SettleAsClose</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual bool SettleAsClose
        {
            get
            {
                return this.mySettleAsClose;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>TickFilterType</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual int TickFilterType
        {
            get
            {
                return this.myTickFilterType;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>ShowAllInfos</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual bool ShowAllInfos
        {
            get
            {
                return this.myShowAllInfos;
            }
        }
        /// <summary>
        /// Getter method to retrieve current <code>TimeTemplate</code> value, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual TemplateRangeAndSessions TimeTemplate
        {
            get
            {
                return this.myTimeTemplate;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>TimeTemplate</code>'s start time, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual DateTime StartTime
        {
            get
            {
                return myStartTime;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>TimeTemplate</code>'s end time, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual DateTime EndTime
        {
            get
            {
                return myEndTime;
            }
        }

        /// <summary>
        /// Getter method to retrieve current <code>TimeTemplate</code>'s N Bars, used by chart and flex time and sales parameters.
        /// </summary>
        public virtual int NBars
        {
            get
            {
                return myNBars;
            }
        }


        public virtual string TimeRefFieldInternalName
        {
            get
            {
                return myTimeRefFieldInternalName;
            }
        }

        public virtual TimeSeriesField FlexRequestField
        {
            get
            {
                return myFlexRequestField;
            }
        }

        public virtual TickConditionFilter ConditionFilter
        {
            get
            {
                return myConditionFilter;
            }
        }

    }
}
