using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Expressions;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// TimeSeriesProperties specialization used by expressions
    /// 
    /// For a normal time series, the expression gets its properties from the containing time series
    /// However for intraday expressions, we force the expression to get its properties from a unit 
    /// intraday time series so that the time between consecutive dates can be computed
    /// </summary>
    public class ExpressionTimeSeriesPropertiesProxy : TimeSeriesProperties
    {
        /// <summary>
        /// Copies the parent's aggregation unchanged, because special intraday handling starts off.
        /// Subscribing to the parent makes this proxy reachable from the parent for as long as the
        /// handler stays attached.
        /// </summary>
        public ExpressionTimeSeriesPropertiesProxy(TimeSeriesProperties props)
        {
            myParentTSProps = props;
            myParentAg = myParentTSProps.Aggregation;
            myAg = myParentTSProps.Aggregation;
            myParentTSProps.TimeSeriesPropertiesChangedEvent += new TimeSeriesPropertiesChanged(OnParentTSPropsChanged);
        }

        private void OnParentTSPropsChanged(TimeSeriesProperties prop)
        {
            // Only aggregation changes are forwarded. A parent change to template, end time, ref
            // type, range or fill raises nothing from this proxy.
            if (myParentTSProps.Aggregation != myParentAg)
            {
                myParentAg = myParentTSProps.Aggregation;
                // With special handling on, an intraday parent of any interval is replaced by a
                // new unit intraday aggregation. Every other aggregation type passes through
                // unchanged.
                myAg = myParentAg.AggregationType == AggregationType.Intraday && mySpecialIntradayHandling ?
                    new Aggregation(AggregationType.Intraday, 1, null) : myParentAg;
                if (TimeSeriesPropertiesChangedEvent != null)
                {
                    TimeSeriesPropertiesChangedEvent(this);
                }
            }
        }

        public bool SpecialIntradayHandling
        {
            get
            {
                return mySpecialIntradayHandling;
            }
            set
            {
                if (mySpecialIntradayHandling != value)
                {
                    mySpecialIntradayHandling = value;

                    // For a non-intraday parent, toggling leaves myAg untouched but still raises
                    // the change event below.
                    if (myParentAg.AggregationType == AggregationType.Intraday)
                    {
                        myAg = mySpecialIntradayHandling ? 
                            new Aggregation(AggregationType.Intraday, 1, null) : 
                            myParentAg;
                    }

                    if (TimeSeriesPropertiesChangedEvent != null)
                    {
                        TimeSeriesPropertiesChangedEvent(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the aggregation of the parent properties
        /// </summary>
        public Aggregation ParentAggregation
        {
            get
            {
                return myParentTSProps.Aggregation;
            }
        }

        /// <summary>
        /// Gets the aggregation of the properties
        /// </summary>
        public Aggregation Aggregation
        {
            get
            {
                return myAg;
            }
        }

        /// <summary>
        /// Gets or sets the time template of the properties
        /// </summary>
        public string TimeTemplate
        {
            get
            {
                return myParentTSProps.TimeTemplate;
            }
            // These setters write straight through to the parent. The parent's event then reaches
            // OnParentTSPropsChanged, which forwards only aggregation changes.
            set
            {
                myParentTSProps.TimeTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the end time of the properties
        /// </summary>
        public System.DateTime EndTime
        {
            get
            {
                return myParentTSProps.EndTime;
            }
            set
            {
                myParentTSProps.EndTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the time ref type
        /// </summary>
        public string TimeRefType
        {
            get
            {
                return myParentTSProps.TimeRefType;
            }
            set
            {
                myParentTSProps.TimeRefType = value;
            }
        }

        /// <summary>
        /// Gets or sets the time range
        /// </summary>
        public string TimeRange
        {
            get
            {
                return myParentTSProps.TimeRange;
            }
            set
            {
                myParentTSProps.TimeRange = value;
            }
        }

        /// <summary>
        /// Gets or sets fill constraint for TimelineGen
        /// </summary>
        public string Fill
        {
            get
            {
                return myParentTSProps.Fill;
            }
            set
            {
                myParentTSProps.Fill = value;
            }
        }

        public event TimeSeriesPropertiesChanged TimeSeriesPropertiesChangedEvent;

        private TimeSeriesProperties myParentTSProps;
        private bool mySpecialIntradayHandling;
        private Aggregation myAg;
        private Aggregation myParentAg;
    }
}
