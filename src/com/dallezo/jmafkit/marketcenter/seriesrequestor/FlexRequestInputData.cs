/*
 * Holds the parameters for one flex time-series request on top of the generic request input, and
 * FlexRequestPreparator reads them when it encodes a bar or tick message. The first constructor
 * builds a bar request: one tick field, the shift flags and the DMA flag. The second builds a tick
 * request: a set of fields, TICK aggregation with intraday -1, and a time resolution. The third
 * copies another instance. Start and end times are not stored; delegates supplied later through
 * the chainable setters compute them, and until a delegate is set each time reads as
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using FlexDictionary = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum;

using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    /// <summary>
    /// Every field except the two extractors is readonly, so only the setters can change an
    /// instance after construction.
    /// </summary>
    public class FlexRequestInputData : DefaultRequestInputData
    {
        private readonly FlexExchange myExchange;
        private readonly byte myClientToServerRequestCode;
        private readonly McFlexTimeSeries.RequestInformation myRequestInfo;
        private readonly bool myShouldApplyVolumeShiftLogic;
        private readonly bool myShouldApplyOpenInterestShiftLogic;
        private readonly bool myIsTimeReferenceFieldDMAType;
        /// <summary>
        /// Bar requests leave this at none. Only the tick constructor stores a real resolution, and
        /// PrepareTickRequest turns it into a FILTERS option.
        /// </summary>
        private readonly FlexDictionary.FieldTimeResolution myTickFieldsTimeResolution;


        /// <summary>
        /// StartTime and EndTime call these with the tick fields, the request information and a
        /// default time. The default comes from the request information for TickField, or is
        /// MinValue when there is none. While a delegate is null, the matching time is
        /// DateTime.MinValue.
        /// </summary>
        private Func<HashSet<TimeSeriesField>, McFlexTimeSeries.RequestInformation, DateTime, DateTime> myTickEndTimeExtractor = null;
        private Func<HashSet<TimeSeriesField>, McFlexTimeSeries.RequestInformation, DateTime, DateTime> myTickStartTimeExtractor = null;

        //-----------------------------------------------------------------
        public FlexRequestInputData ( FlexExchange exchange,
                                      byte clientToServerReqCode,
                                      int clientData,
                                      string symbol,
                                      Aggregation agg,
                                      int intraday,
                                      int requestSize,
                                      bool isForward,
                                      TimeSeriesField tickField,
                                      TimeSeriesField timeRefField,
                                      DateTime startRange,
                                      DateTime endRange,
                                      McFlexTimeSeries.RequestInformation requestInfo,
                                      bool vShift,
                                      bool oiShift,
                                      bool isDMAType )
        : base ( clientData, symbol, agg, intraday, requestSize, isForward, tickField, timeRefField, startRange, endRange )
        {
            myExchange = exchange;
            myClientToServerRequestCode = clientToServerReqCode;
            myRequestInfo = requestInfo;
            myShouldApplyVolumeShiftLogic = vShift;
            myShouldApplyOpenInterestShiftLogic = oiShift;
            myIsTimeReferenceFieldDMAType = isDMAType;
            // Bar requests carry no tick time resolution, so this constructor pins it to none.
            myTickFieldsTimeResolution = FlexDictionary.FieldTimeResolution.none;
        }
        //-----------------------------------------------------------------
        public FlexRequestInputData ( FlexExchange exchange,
                                      byte clientToServerReqCode,
                                      int clientData,
                                      string symbol,
                                      int requestSize,
                                      bool isForward,
                                      HashSet<TimeSeriesField> tickFields,
                                      TimeSeriesField timeRefField,
                                      DateTime startRange,
                                      DateTime endRange,
                                      FlexDictionary.FieldTimeResolution timeResolution,
                                      McFlexTimeSeries.RequestInformation requestInfo )
        : base ( clientData, symbol, Aggregation.TICK, -1, requestSize, isForward, tickFields, timeRefField, startRange, endRange )
        {
            myExchange = exchange;
            myClientToServerRequestCode = clientToServerReqCode;
            myTickFieldsTimeResolution = timeResolution;
            myRequestInfo = requestInfo;
            // Tick requests never use volume or open-interest shifting or a DMA time reference.
            // The bar path is the only one that reads these flags.
            myShouldApplyVolumeShiftLogic = false;
            myShouldApplyOpenInterestShiftLogic = false;
            myIsTimeReferenceFieldDMAType = false;
        }
        //-----------------------------------------------------------------
        public FlexRequestInputData ( FlexRequestInputData other )
        : base ( other )
        {
            myExchange = other.myExchange;
            myClientToServerRequestCode = other.myClientToServerRequestCode;
            myTickFieldsTimeResolution = other.myTickFieldsTimeResolution;
            myRequestInfo = other.myRequestInfo;
            myShouldApplyVolumeShiftLogic = other.myShouldApplyVolumeShiftLogic;
            myShouldApplyOpenInterestShiftLogic = other.myShouldApplyOpenInterestShiftLogic;
            myIsTimeReferenceFieldDMAType = other.myIsTimeReferenceFieldDMAType;
            // The copy shares the same delegate references, so it computes start and end exactly
            // as the source does without calling the setters again.
            myTickEndTimeExtractor = other.myTickEndTimeExtractor;
            myTickStartTimeExtractor = other.myTickStartTimeExtractor;
        }
        //-----------------------------------------------------------------
        public string ExchangeName => myExchange.Name;
        //-----------------------------------------------------------------
        public virtual byte ClientToServerRequestCode => myClientToServerRequestCode;
        //-----------------------------------------------------------------
        public override DateTime StartTime => myTickStartTimeExtractor != null ? myTickStartTimeExtractor.Invoke ( TickFields, myRequestInfo, myRequestInfo != null ? myRequestInfo.GetStartDateTime ( TickField ) : DateTime.MinValue ) : DateTime.MinValue;

        //-----------------------------------------------------------------
        public override DateTime EndTime => myTickEndTimeExtractor != null ? myTickEndTimeExtractor.Invoke ( TickFields, myRequestInfo, myRequestInfo != null ? myRequestInfo.GetEndDateTime ( TickField ) : DateTime.MinValue ) : DateTime.MinValue;

        //-----------------------------------------------------------------
        public virtual FlexDictionary.FieldTimeResolution TickFieldsTimeResolution => myTickFieldsTimeResolution;

        //-----------------------------------------------------------------
        public virtual int LastBackAdjustmentForTickField => myRequestInfo.GetLastBackAdjustmentFor(TickField);

        //-----------------------------------------------------------------
        public virtual bool ShouldApplyVolumeShiftLogic () => myShouldApplyVolumeShiftLogic;


        //-----------------------------------------------------------------
        public virtual bool ShouldApplyOpenInterestShiftLogic () => myShouldApplyOpenInterestShiftLogic;

        //-----------------------------------------------------------------
        public virtual bool TimeReferenceFieldDMAType => myIsTimeReferenceFieldDMAType;

        //-----------------------------------------------------------------
        public virtual FlexRequestInputData SetTickEndTimeExtractor ( Func<HashSet<TimeSeriesField>, McFlexTimeSeries.RequestInformation, DateTime, DateTime> tickEndTimeExtractor )
        {
            // Returns this so both setters can be chained right after construction. EndTime reads
            // the field on every access, so set the delegate before the instance is prepared or
            // copied.
            myTickEndTimeExtractor = tickEndTimeExtractor;
            return this;
        }
        //-----------------------------------------------------------------
        public virtual FlexRequestInputData SetTickStartTimeExtractor ( Func<HashSet<TimeSeriesField>, McFlexTimeSeries.RequestInformation, DateTime, DateTime> tickStartTimeExtractor )
        {
            // Same chaining contract as the end-time setter. A null argument makes StartTime fall
            // back to DateTime.MinValue.
            myTickStartTimeExtractor = tickStartTimeExtractor;
            return this;
        }
    }
}
