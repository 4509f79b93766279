namespace DORLABEX.Providers.KitProvider
{
    using System;
    using DORLABEX.Providers.Common;
    using DalleZo.Avalanche.TimeSeriesSuite;


    /// <summary>
    /// Provider-specific HistoricRTD Request's extension.
    /// </summary>
    public class SHistoryCurrentParam : SHistoryParam
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="timeRange">Given TimeRange.</param>
        /// <param name="monthMask">Given MonthMask.</param>
        /// <param name="timeRefType">String value representing the Time Reference Type.</param>
        /// <param name="agg">Given Aggregation.</param>
        /// <param name="fillOpt">Given EFillOption.</param>
        /// <param name="dowMask">Given DayOfWeekMask.</param>
        /// <param name="tr">Given TimeOfDayRange.</param>
        /// <param name="forWhen">Given DateTime.</param>
        public SHistoryCurrentParam(TimeRangeSpec timeRange, MonthMask monthMask, string timeRefType
            , Aggregation agg, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, DateTime forWhen)
            : base(agg, fillOpt, dowMask, tr, forWhen, timeRefType)
        {
            // The range is held only by this type; the remaining query settings are passed to the
            // base, so both sets travel together to the historic record factory.
            this.timeRange = timeRange;
            // The month mask is given to the factory only for this type; the index-based type has
            // no month filter.
            this.monthMask = monthMask;
        }


        /// <summary>
        /// Time range specification.
        /// </summary>
        public TimeRangeSpec timeRange { get; private set; }


        /// <summary>
        /// Month mask.
        /// </summary>
        public MonthMask monthMask { get; private set; }

    }


    /// <summary>
    /// Indexed-based wrapper class of the WELSALIO-historic-RTD-record-specific Request parameters.
    /// </summary>
    /// <remarks>
    /// This is to pass detailed parameters to the WELSALIO Historic RTD record.
    /// </remarks>
    public class SHistoryOldParam : SHistoryParam
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">Given Index.</param>
        /// <param name="agg">Given Aggregation.</param>
        /// <param name="fillOpt">Given EFillOption.</param>
        /// <param name="dowMask">Given DayOfWeekMask.</param>
        /// <param name="tr">Given TimeOfDayRange.</param>
        /// <param name="forWhen">Given DateTime.</param>
        /// <param name="timeRefType">String value representing the Time Reference Type.</param>
        public SHistoryOldParam(int index, Aggregation agg, EFillOption? fillOpt, DayOfWeekMask dowMask, TimeOfDayRange tr, DateTime forWhen, string timeRefType)
            : base(agg, fillOpt, dowMask, tr, forWhen, timeRefType)
        {
            // The index replaces the time range and month mask of the current-param type; the
            // factory is called with a different overload for each type.
            this.index = index;
        }

        /// <summary>
        /// Index.
        /// </summary>
        public int index { get; private set; }

    }
}
