using System;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts.timetemplate;
using System.Globalization;
using LanriLia.NetworkDataHandlers;
using LanriLia.IOHelpers;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using RenviRio;
using DalleZo.Utility;
using CommonUtility;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;
using LanriLia.Runnnable;
using com.dallezo.jmaf.charts.util;
using System.Linq;
using com.dallezo.jmafkit.marketcenter.metadatainfo;
using com.dallezo.jmafkit.marketcenter.barupdate;
using com.dallezo.util;
using com.dallezo.jmaf.symbolfundamentals;
using System.Text;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator;
using LanriLia.CommonUtils;
using Tuple = System.Tuple;
using Price = com.dallezo.jmaf.util.Price;
using SimpleStatusDescription = com.dallezo.jmaf.util.SimpleStatusDescription;
using FindSmallerOrEqual = com.dallezo.util.FindSmallerOrEqual;

namespace com.dallezo.jmafkit.marketcenter
{

    public class McFlexTimeSeries : CommunicationEventsAdapter, HistoryTimeSeries, com.dallezo.jmaf.charts.util.TickTraverserDataSupplier, ActiveRecordListener, SynchronizedTimerListener, HistoricBarsAggregatorListener, SymbolNameProvider, SeriesSymbolType
    {
        /// <summary>
        /// One logger shared by every instance and by the nested helper classes, which use it for
        /// request traces and debug output.
        /// </summary>
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McFlexTimeSeries));
        /// <summary>
        /// Default page size when the caller gives neither a bar count nor a start time; OnBarsSet
        /// also treats a forward reply holding at least this many bars as a full page that may have
        /// more data behind it.
        /// </summary>
        protected static int ourDefaultRequestSize = 500;

        /// <summary>
        /// -1 means the rollover delay has not been computed yet; PreRealTimeUpdate computes it
        /// once through calcRolloverDelay on the first rollover signal and reuses the value
        /// afterwards.
        /// </summary>
        private int myRolloverDelay = -1;
        /// <summary>
        /// Upper bound on history requests kept in flight at once by the batch loops; it also
        /// serves as the fallback end of the retry window in SetRequestAgainRandomTime.
        /// </summary>
        private const int BATCH_SIZE = 30;
        protected McSession mySession;
        protected string mySymbol;
        private string myInitialHybridSymbol;
        protected FlexExchange myExchange;
        protected Aggregation myAggregation;
        protected int myIntraday;
        protected bool myShowAllSessions;
        protected bool myIsGapless;
        /// <summary>
        /// Maps an additional field to the field that owns it. UpdateFields fills it;
        /// FindFieldByName uses it to redirect a found additional field to its owner, and
        /// ResolveRequestedFields adds an additional field whenever its owner is requested.
        /// </summary>
        private readonly Dictionary<com.dallezo.jmaf.charts.TimeSeriesField, com.dallezo.jmaf.charts.TimeSeriesField> myAdditionalFields = new Dictionary<com.dallezo.jmaf.charts.TimeSeriesField, com.dallezo.jmaf.charts.TimeSeriesField>();
        protected ActiveRecord myActiveRecord;

        /// <summary>
        /// Starts at 1 for the creator. Clone adds one, Dispose removes one, and at zero the series
        /// detaches from session and timer; the retry and rollover helpers check for zero and then
        /// do nothing.
        /// </summary>
        protected int myRefCounter = 1;
        /// <summary>
        /// History requests are sent only once this is true. It turns true on the first record
        /// update in PreRealTimeUpdate, or directly when OnConnected is called with recreateRecord
        /// false.
        /// </summary>
        protected bool myFirstRecordUpdateReceived;
        /// <summary>
        /// Starts at 3, the same value OnDisconnected passes to SetState, paired with the
        /// "Disconnected" description below.
        /// </summary>
        protected int myStatus = 3;
        protected SimpleStatusDescription myStatusDescription = new SimpleStatusDescription("Disconnected");
        private readonly IList<StatusListener> myStatusListeners = new List<StatusListener>();
        private readonly IList<TimeSeriesObserver> myObservers = new List<TimeSeriesObserver>();
        /// <summary>
        /// Pending changed bar range that NotifyObservers widens and OnTimerTick flushes; MinValue
        /// for the start and MaxValue for the end mean nothing is pending.
        /// </summary>
        private DateTime myUpdateRangeMin = DateTime.MinValue;
        private DateTime myUpdateRangeMax = DateTime.MaxValue;
        /// <summary>
        /// Fallback time used by LastTime and FirstTime while myBars is empty; it is reset to the
        /// current UTC time on reconnect and otherwise moved to the newest bar after downloads and
        /// new bars.
        /// </summary>
        private DateTime myLastDateTime = DateTime.UtcNow;
        /// <summary>
        /// Client id of the most recent tick request; OnFlexTimeAndSales accepts replies for this
        /// id even when RequestInformation no longer lists it. -1 means no tick request has been
        /// sent.
        /// </summary>
        private int myClientData = -1;
        /// <summary>
        /// Page size written as NBARS in the last history request, or -1 when that request was
        /// bounded by a start time only.
        /// </summary>
        private int myCurrentNBarsRequested = -1;

        private FlexSession mySessionData;
        /// <summary>
        /// Read once from the record's EXPIRED field on the first record update; an expired symbol
        /// skips real-time updates and always gets both volume and open-interest shifts.
        /// </summary>
        private bool myIsExpired;

        /// <summary>
        /// All bars or ticks, kept in ascending time order. Merges build a new list and assign it
        /// here, so code holding the old list reference does not see later changes.
        /// </summary>
        private List<GenericBarData> myBars = new List<GenericBarData>();
        /// <summary>
        /// True for intraday and tick aggregations and false for daily-and-larger ones; reset to
        /// the same rule on every reconnect.
        /// </summary>
        private bool myDailyBarsInitialized;
        /// <summary>
        /// True from the moment a delayed rollover fires until the next download or update leaves
        /// bars in myBars; while true, further rollover signals are ignored and OnFieldsChanged
        /// accepts updates even with no bars.
        /// </summary>
        private bool myRolloverEventInProgress;

        /// <summary>
        /// Fields the exchange offers for this aggregation, chosen by passing whether the series is
        /// a tick series.
        /// </summary>
        protected TimeSeriesField[] myTSFields;
        /// <summary>
        /// The exchange's intraday fields plus a defaultDoubleField placeholder, sorted by
        /// InternalName at the end of UpdateFields; FindFieldByName and IsComplete search this
        /// array.
        /// </summary>
        private TimeSeriesField[] myFields;
        /// <summary>
        /// The flattened field list exposed to charts through TimeSeriesFields and
        /// PossibleFieldCombinations; ReadDoubleField also uses its second entry as a fallback.
        /// </summary>
        private TimeSeriesField[] myHelperFields;
        /// <summary>
        /// Fields that requests are actually made for; every one gets its own bar updater in
        /// myPredefineBarUpdaters and an entry in RequestInformation.
        /// </summary>
        protected internal TimeSeriesField[] myTickFields;
        /// <summary>
        /// Compound fields among the tick fields, sorted and prefixed with the specialDefaultField
        /// placeholder when any exist.
        /// </summary>
        private SpecialTimeSeriesField[] mySpecialFields;
        /// <summary>
        /// Set only for tick series; it is the requested-field set used by ResolveRequestedFields
        /// and UpdateStatusAndNotify in tick mode.
        /// </summary>
        private HashSet<TimeSeriesField> myTickFieldsSet;
        protected internal TimeSeriesField mySpecialDefaultField;
        protected internal TimeSeriesField myUsualDefaultField;
        protected TimeSeriesField myTimeSeriesReferenceField;
        /// <summary>
        /// Whether the time reference field carries daily, monthly or annual timestamps, detected
        /// from the record's "Interval Type" field; it decides time zone conversion, NOCLOSETIME
        /// and session filtering.
        /// </summary>
        private bool myIsTimeReferenceFieldDMAType;
        private bool myIsTimeReferenceFieldTypeCheckingInitialized;
        protected RequestInformation myRequestInfo;

        /// <summary>
        /// One finder reused for every binary search; FindBarPositionSmallerThanOrEqualTo sets its
        /// Target before each Find.
        /// </summary>
        private FinderSmallerOrEqual myFinderSmallerOrEqual;
        /// <summary>
        /// Completion flag for tick series on exchanges without per-field time resolution, set by
        /// the first no-data reply and cleared on reconnect.
        /// </summary>
        private bool myIsTickComplete;

        /// <summary>
        /// Updater used for any field that has no entry in myPredefineBarUpdaters, and for
        /// OnFlexBarData and the bar search at the end of DoUpdate.
        /// </summary>
        protected BarUpdater myBarUpdater;
        protected bool myMergeTickUpdates;
        private readonly TickConditionFilter myTickConditionFilter;
        /// <summary>
        /// Random source for retry delays, seeded from the tick count so instances created at
        /// different moments pick different delays.
        /// </summary>
        private readonly Random myRndNumGen = new Random(Environment.TickCount);
        /// <summary>
        /// One bar updater per tick field, built in UpdateFields; DoUpdate picks the field's
        /// updater here and OnBarsSet tells it when bars for its field arrived.
        /// </summary>
        protected Dictionary<TimeSeriesField, BarUpdater> myPredefineBarUpdaters = new Dictionary<TimeSeriesField, BarUpdater>();
        private MetaDataInfoLoader myMetaDataInfoLoader;
        private TradingDayChecker myTradingDayChecker;

        /// <summary>
        /// Bounds in seconds of the random retry delay after a server timeout, 10 to 30 unless
        /// SetRequestAgainRandomTime changes them for all instances.
        /// </summary>
        private static int myBeginNumber = 10;
        private static int myEndNumber = 30;
        protected internal readonly bool myIsCumulativeVOI;
        protected internal readonly bool mySettleOrClose;
        protected internal bool myIsImprovedMerge;
        private SettleOrCloseFilter mySettleOrCloseFilter;
        protected internal readonly int myTickFilterType;
        protected internal readonly bool myShowAllInfo;

        /// <summary>
        /// Tick count sent as NTICS when RequestedNBars is zero or negative.
        /// </summary>
        private static int ourDefaultTickRequestSize = 1200;
        /// <summary>
        /// Time returned by FlexTimeSeriesIterator.GetTime while the cursor is at the head, before
        /// the first bar.
        /// </summary>
        private static readonly DateTime FIRST_TIME = new DateTime(1, 1, 1);
        protected internal readonly TemplateRangeAndSessions myTimeTemplate;
        /// <summary>
        /// When false, ShouldApplyVolumeOpenIntShift always answers no shift, so neither SHIFTVOL
        /// nor SHIFTOI is sent.
        /// </summary>
        internal static bool UseVolumeShiftLogic = false;
        internal static HashSet<string> VOINoCumVolumeUpdate = null;

        /// <summary>
        /// Exchange names whose rollover is delayed by ourRolloverDelay seconds; calcRolloverDelay
        /// reads it only when ourRolloverDelay is not zero.
        /// </summary>
        internal static HashSet<string> ourExchangesWithDelayedRollover = null;
        internal static int ourRolloverDelay = 0;

        /// <summary>
        /// Orders fields by a culture-sensitive comparison of InternalName; UpdateFields sorts
        /// myFields and mySpecialFields with it.
        /// </summary>
        private class TimeSeriesFieldComparer : IComparer<TimeSeriesField>
        {
            public int Compare(TimeSeriesField x, TimeSeriesField y)
            {
                return string.Compare(x.InternalName, y.InternalName);
            }
        }

        /// <summary>
        /// Timer listener scheduled by RequestAgainDataFor after a server timeout. On its first
        /// tick it frees the timed-out client id, requests the same field again, and unregisters
        /// itself so the retry runs once.
        /// </summary>
        private class ReRequestDataHalper : SynchronizedTimerListener
        {
            private readonly McFlexTimeSeries outerInstance;

            private int oldClientData;

            public ReRequestDataHalper(McFlexTimeSeries outerInstance, int oldClientData)
            {
                this.outerInstance = outerInstance;
                this.oldClientData = oldClientData;
            }

            public virtual void OnTimerTick()
            {
                // A disposed series must not send anything, so the tick is ignored.
                if (outerInstance.myRefCounter == 0)
                {
                    return;
                }

                // The field is looked up before RemoveClientData, because removing the id also
                // removes the id-to-field mapping.
                TimeSeriesField field = outerInstance.myRequestInfo.GetUpdateField(oldClientData);
                if (logger.DebugEnabled)
                {
                    logger.info("McFlexTimeSeries.requestAgainDataFor() -> field: " + field.InternalName + ", symbol: " + StringUtility.ShortSymbol(outerInstance.mySymbol) + ", agg: " + outerInstance.myAggregation + outerInstance.myIntraday + ", oldClientData: " + oldClientData + ", timereffld: " + outerInstance.myTimeSeriesReferenceField);
                }

                // Freeing the old id first makes HasPendingRequestFor false for the field,
                // otherwise RequestMoreDataFor would skip it as still in flight.
                outerInstance.myRequestInfo.RemoveClientData(oldClientData);
                outerInstance.RequestMoreDataFor(field, false);

                // Unregistering ends the one-shot retry; the timer would otherwise repeat the
                // request on every tick.
                SynchronizedTimer.DefaultTimer.RemoveListener(this);
            }
        }

        /// <summary>
        /// Tick variant of the retry helper: it frees the timed-out id and its parser information,
        /// then restarts tick paging through RequestMoreData.
        /// </summary>
        private class ReRequestTickDataHelper : SynchronizedTimerListener
        {
            private readonly McFlexTimeSeries outerInstance;

            private int oldClientData;

            public ReRequestTickDataHelper(McFlexTimeSeries outerInstance, int oldClientData)
            {
                this.outerInstance = outerInstance;
                this.oldClientData = oldClientData;
            }

            public virtual void OnTimerTick()
            {
                if (outerInstance.myRefCounter == 0)
                {
                    return;
                }

                if (logger.DebugEnabled)
                {
                    logger.info("McFlexTimeSeries.requestAgainDataForTick() -> symbol: " + StringUtility.ShortSymbol(outerInstance.mySymbol) + ", agg: " + outerInstance.myAggregation + outerInstance.myIntraday + ", oldClientData: " + oldClientData + ", timereffld: " + outerInstance.myTimeSeriesReferenceField);
                }

                outerInstance.myRequestInfo.RemoveClientData(oldClientData);
                // Parser information was attached to the id when the tick request was built, so it
                // is dropped together with the id.
                FlexDataParser.RemoveAdditionalParsingInformation(oldClientData);
                outerInstance.RequestMoreData();

                // Removes this helper from the timer so the retry is sent only once.
                SynchronizedTimer.DefaultTimer.RemoveListenerIfExists(this);
            }
        }

        /// <summary>
        /// Cursor over myBars used by charts. myPos is the bar index, and -1 means the head before
        /// the first bar. Reads map standard fields to exchange fields, and moving backward past
        /// the oldest data asks the series for more history.
        /// </summary>
        private class FlexTimeSeriesIterator : com.dallezo.jmaf.charts.TimeSeriesIterator, SimpleDateTimeIterator, TimeSeriesIteratorWithContext
        {
            private readonly McFlexTimeSeries myTimeSeries;

            /// <summary>
            /// Index into myBars; -1 is the head, and offsets in the Read methods are added to it.
            /// </summary>
            internal int myPos;
            public bool UseSettleWhereNoOHLC { get; set; }

            internal FlexTimeSeriesIterator(McFlexTimeSeries timeSeries, int pos)
            {
                myTimeSeries = timeSeries;
                myPos = pos;
            }


            /// <summary>
            /// Stops on the newest bar and returns false there, leaving myPos unchanged.
            /// </summary>
            public virtual bool Increment()
            {
                if (myPos < ElementCount - 1)
                {
                    myPos++;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Moves one bar back. At the head it requests an older page and returns false. With
            /// improved merge, a bar that is the oldest received bar of some field also returns
            /// false, although myPos still moves, so the caller can wait for that field's older
            /// data.
            /// </summary>
            public virtual bool Decrement()
            {
                if (myPos != -1)
                {
                    if (myTimeSeries.myIsImprovedMerge)
                    {
                        // Fields whose oldest received time equals this bar's time; those fields
                        // have no data before it yet.
                        List<TimeSeriesField> fieldsWithCurrent = myTimeSeries.myRequestInfo.GetFieldsStartingAt(myTimeSeries.myBars[myPos].DateTime);
                        if (fieldsWithCurrent.Count > 0)
                        {
                            if (myTimeSeries.Status == Constants.OPERATING_STATUS_OK)
                            {
                                myTimeSeries.RequestMoreDataFor(fieldsWithCurrent);
                            }
                            // The cursor still steps back, but false tells the caller that older
                            // data for some fields is still on its way.
                            myPos--;
                            return false;
                        }
                        myPos--;
                        return true;
                    }
                    myPos--;
                    return true;
                }

                // Paging is only triggered while the series is OK, so a download in progress or an
                // error does not cause repeated requests.
                if (myTimeSeries.Status == Constants.OPERATING_STATUS_OK)
                {
                    myTimeSeries.RequestMoreData();
                }

                return false;
            }

            /// <summary>
            /// Returns the current bar time, or FIRST_TIME at the head.
            /// </summary>
            public virtual DateTime GetTime()
            {
                if (myPos != -1)
                {
                    return GetSeriesElement(myPos).DateTime;
                }
                return FIRST_TIME;
            }

            /// <summary>
            /// Without improved merge only -1 is the head. With it, a bar is also treated as the
            /// head while some field's oldest received data lies after it, meaning that field has
            /// not yet been paged back this far.
            /// </summary>
            public virtual bool AtHead
            {
                get
                {
                    if (!myTimeSeries.myIsImprovedMerge)
                    {
                        return myPos == -1;
                    }

                    if (myPos == -1)
                    {
                        return true;
                    }

                    // Fields with no data (MaxValue) or already complete (MinValue) are not
                    // counted by HasFieldsStartingAfter.
                    DateTime current = GetTime();
                    return myTimeSeries.myRequestInfo.HasFieldsStartingAfter(current);
                }
            }

            public virtual object ReadField(TimeSeriesField field)
            {
                return ReadField(field, 0);
            }

            public virtual int ReadIntField(TimeSeriesField field)
            {
                return ReadIntField(field, 0);
            }

            public virtual long ReadLongField(TimeSeriesField field)
            {
                return ReadLongField(field, 0);
            }

            public virtual double ReadDoubleField(TimeSeriesField field)
            {
                return ReadDoubleField(field, 0);
            }

            /// <summary>
            /// True as soon as the series holds at least one bar, whatever the cursor position.
            /// </summary>
            public virtual bool HistoryAvailable
            {
                get
                {
                    return ElementCount > 0;
                }
            }

            /// <summary>
            /// Replaces the two placeholder fields with real ones: defaultDoubleField becomes the
            /// special default for ticks and the usual default otherwise, and specialDefaultField
            /// becomes the special default. The result is null when that default is not set.
            /// </summary>
            internal virtual TimeSeriesField FilterDefaultField(TimeSeriesField field)
            {
                if (field == StandardFields.defaultDoubleField)
                {
                    field = myTimeSeries.myAggregation == Aggregation.TICK ? myTimeSeries.mySpecialDefaultField : myTimeSeries.myUsualDefaultField;
                }
                else if (field == StandardFields.specialDefaultField)
                {
                    field = myTimeSeries.mySpecialDefaultField;
                }

                return field;
            }

            /// <summary>
            /// Returns the raw value of a field at myPos + offset. An unresolved field gives
            /// Price.undefined and an out-of-range position gives null.
            /// </summary>
            public virtual object ReadField(TimeSeriesField field, int offset)
            {
                field = FilterDefaultField(field);

                if (field == null)
                {
                    return Price.undefined;
                }

                int newPos = myPos + offset;
                if (newPos < 0 || newPos >= myTimeSeries.myBars.Count)
                {
                    // On an empty non-tick series, reading before the start is the cue to download
                    // that field's first page.
                    if (myTimeSeries.myBars.Count == 0 && newPos < 0 && myTimeSeries.myAggregation != Aggregation.TICK)
                    {
                        myTimeSeries.RequestMoreDataFor(field);
                    }
                    return null;
                }

                // The exchange may store a standard field under its own field. For ticks, a child
                // of a compound field is stored on its parent, so the parent is read instead.
                if (myTimeSeries.myExchange.HasMappedFieldFor(field))
                {
                    field = myTimeSeries.myExchange.GetMappedFieldFor(field);
                    if (myTimeSeries.myAggregation == Aggregation.TICK && field.IsSpecialChildField)
                    {
                        field = ((SpecialChildTimeSeriesField)field).ParentField;
                    }
                }


                GenericBarData bar = GetSeriesElement(newPos);
                // A compound field is returned as a ShortBarData built from its first four
                // children in the order open, high, low, close, each read at the same offset.
                if (field.IsSpecialField)
                {
                    var result = new ShortBarData();
                    var childFields = ((SpecialTimeSeriesField)field).Children;
                    result.Open = ReadDoubleField(childFields[0], offset);
                    result.High = ReadDoubleField(childFields[1], offset);
                    result.Low = ReadDoubleField(childFields[2], offset);
                    result.Close = ReadDoubleField(childFields[3], offset);
                    // For example, high 12 and low 8 give a midpoint of 10.
                    result.MidPoint = (result.High + result.Low) / 2;

                    return result;
                }


                // A value stored in the bar wins; only when it is null does the metadata loader
                // get a chance to supply the value for this position.
                object preliminaryResult = bar.GetValueFor(field);
                if (preliminaryResult != null)
                {
                    return preliminaryResult;
                }
                // The loader receives the bar, the field and the absolute index newPos.
                preliminaryResult = myTimeSeries.myMetaDataInfoLoader.ReadFieldFor(bar, field, null, newPos);
                return preliminaryResult;
            }

            /// <summary>
            /// Converts the stored value to int. Undefined doubles and longs map to
            /// Price.undefinedInt, and so does any other type or a missing value; a compound field
            /// is not unpacked here.
            /// </summary>
            public virtual int ReadIntField(TimeSeriesField field, int offset)
            {
                field = FilterDefaultField(field);

                if (field == null)
                {
                    return Price.undefinedInt;
                }

                int newPos = myPos + offset;
                if (newPos < 0 || newPos >= myTimeSeries.myBars.Count)
                {
                    if (myTimeSeries.myBars.Count == 0 && newPos < 0 && myTimeSeries.myAggregation != Aggregation.TICK)
                    {
                        myTimeSeries.RequestMoreDataFor(field);
                    }
                    return Price.undefinedInt;
                }

                if (myTimeSeries.myExchange.HasMappedFieldFor(field))
                {
                    field = myTimeSeries.myExchange.GetMappedFieldFor(field);
                    if (myTimeSeries.myAggregation == Aggregation.TICK && field.IsSpecialChildField)
                    {
                        field = ((SpecialChildTimeSeriesField)field).ParentField;
                    }
                }

                GenericBarData bar = GetSeriesElement(newPos);
                object value = bar.GetValueFor(field);
                if (value != null)
                {
                    // Each boxed type is unboxed to its own exact type before converting, because
                    // unboxing an object to a different numeric type throws.
                    if (value is double)
                    {
                        if (!Price.IsDefined((double)value))
                        {
                            return Price.undefinedInt;
                        }
                        // The cast truncates toward zero, for example 12.9 becomes 12 and -3.7
                        // becomes -3.
                        return (int)(double)value;
                    }
                    else if (value is int)
                    {
                        return (int)value;
                    }
                    else if (value is long)
                    {
                        if (!Price.IsDefined((long)value))
                        {
                            return Price.undefinedInt;
                        }
                        return (int)(long)value;
                    }
                    else if (value is short)
                    {
                        return (short)value;
                    }
                    else if (value is byte)
                    {
                        return (byte)value;
                    }
                }

                // Reached for a null value or a type not listed above.
                return Price.undefinedInt;
            }

            /// <summary>
            /// Converts the stored value to long. Unlike the other Read methods it does not resolve
            /// the default placeholders first and never asks for more data.
            /// </summary>
            public virtual long ReadLongField(TimeSeriesField field, int offset)
            {
                int newPos = myPos + offset;
                if (newPos < 0 || newPos >= myTimeSeries.myBars.Count)
                {
                    return Price.undefinedLong;
                }

                if (myTimeSeries.myExchange.HasMappedFieldFor(field))
                {
                    field = myTimeSeries.myExchange.GetMappedFieldFor(field);
                }

                if (myTimeSeries.myExchange.HasMappedFieldFor(field))
                {
                    field = myTimeSeries.myExchange.GetMappedFieldFor(field);
                    if (myTimeSeries.myAggregation == Aggregation.TICK && field.IsSpecialChildField)
                    {
                        field = ((SpecialChildTimeSeriesField)field).ParentField;
                    }
                }

                GenericBarData bar = GetSeriesElement(newPos);
                // For bar series a compound field is read through its child at index 3, the child
                // ReadField uses as close.
                if (field.IsSpecialField && myTimeSeries.myAggregation != Aggregation.TICK)
                {
                    field = ((SpecialTimeSeriesField)field).GetChildFieldAt(3);
                }

                object value = bar.GetValueFor(field);
                if (value != null)
                {
                    // Doubles are truncated; a result equal to long.MinValue or int.MinValue is
                    // also reported as undefined, since those values serve as undefined markers.
                    if (value is double)
                    {
                        if (Price.IsUndefined((double)value))
                        {
                            return Price.undefinedLong;
                        }
                        // For example, 1500.75 becomes 1500.
                        var result = (long)(double)value;
                        if (result == long.MinValue || result == int.MinValue)
                        {
                            return Price.undefinedLong;
                        }
                        return result;
                    }
                    else if (value is int)
                    {
                        if (!Price.IsDefined((int)value))
                        {
                            return Price.undefinedLong;
                        }
                        return (int)value;
                    }
                    else
                    {
                        if (value is long)
                        {
                            return (long)value;
                        }
                    }
                }

                return Price.undefinedLong;
            }

            /// <summary>
            /// Returns the value as a double, choosing the path by the field's declared FieldClass;
            /// missing or unsupported values give Price.undefined.
            /// </summary>
            public virtual double ReadDoubleField(TimeSeriesField field, int offset)
            {
                field = FilterDefaultField(field);
                if (field == null)
                {
                    return Price.undefined;
                }

                int newPos = myPos + offset;
                if (newPos < 0 || newPos >= myTimeSeries.myBars.Count)
                {
                    return Price.undefined;
                }

                if (field == StandardFields.defaultDoubleField)
                {
                    field = myTimeSeries.myHelperFields[1];
                    if (field == null)
                    {
                        return Price.undefined;
                    }
                }

                if (myTimeSeries.myExchange.HasMappedFieldFor(field))
                {
                    field = myTimeSeries.myExchange.GetMappedFieldFor(field);
                    if (myTimeSeries.myAggregation == Aggregation.TICK && field.IsSpecialChildField)
                    {
                        field = ((SpecialChildTimeSeriesField)field).ParentField;
                    }
                }

                if (field.FieldClass == typeof(int) || field.FieldClass == typeof(int?))
                {
                    return Price.ToDouble(ReadIntField(field, offset));
                }

                GenericBarData bar = GetSeriesElement(newPos);
                if (field.FieldClass == typeof(long) || field.FieldClass == typeof(long?))
                {
                    object value = bar.GetValueFor(field);
                    if (value == null)
                    {
                        return Price.undefined;
                    }
                    if (value is double)
                    {
                        return (double)value;
                    }
                    if (value is long)
                    {
                        return Price.ToDouble((long)value);
                    }

                    return Price.undefined;
                }

                // As in ReadLongField, a compound field on a bar series is read through its child
                // at index 3.
                if (field.IsSpecialField && myTimeSeries.myAggregation != Aggregation.TICK)
                {
                    field = ((SpecialTimeSeriesField)field).GetChildFieldAt(3);
                }

                // Doubles, ints and longs are returned directly; only when the bar holds none of
                // them do the derived and compound fallbacks below apply.
                object valueForBar = bar.GetValueFor(field);
                if (valueForBar is double)
                {
                    return (double)valueForBar;
                }
                if (valueForBar is int)
                {
                    return (int)valueForBar;
                }
                if (valueForBar is long)
                {
                    return (long)valueForBar;
                }

                if (field.IsSpecialField)
                {
                    McTradeData data = (McTradeData)ReadField(field);
                    if (data != null)
                    {
                        return data.Close;
                    }
                }
                else
                {
                    // Derived fields are computed from their parts. For example, open 10, high 14,
                    // low 8 and close 12 give an average of 44 / 4 = 11, a midpoint of 22 / 2 = 11
                    // and an hlc average of 34 / 3, about 11.33.
                    if (field == StandardFields.average || field == StandardFields.midpoint || field == StandardFields.hlcAverage)
                    {
                        switch (field.Ordinal)
                        {

                            case 7: // average
                                return (ReadDoubleField(StandardFields.open) + ReadDoubleField(StandardFields.high) + ReadDoubleField(StandardFields.low) + ReadDoubleField(StandardFields.close)) / 4;

                            case 6: // midpoint
                                return (ReadDoubleField(StandardFields.high) + ReadDoubleField(StandardFields.low)) / 2;

                            case 41: // hlc average
                                return (ReadDoubleField(StandardFields.high) + ReadDoubleField(StandardFields.low) + ReadDoubleField(StandardFields.close)) / 3;
                        }
                    }
                }

                return Price.undefined;
            }

            /// <summary>
            /// The copy starts at the same position and is then independent of this cursor.
            /// </summary>
            public SimpleDateTimeIterator MakeCopy()
            {
                return new FlexTimeSeriesIterator(myTimeSeries, myPos);
            }

            /// <summary>
            /// The raw myPos, so -1 at the head.
            /// </summary>
            public virtual int BarIndex
            {
                get
                {
                    return myPos;
                }
            }

            /// <summary>
            /// Reads the live myBars list of the series, so a merge that replaces the list is
            /// visible at once.
            /// </summary>
            internal virtual GenericBarData GetSeriesElement(int index)
            {
                return myTimeSeries.GetSeriesElement(index);
            }

            internal virtual int ElementCount
            {
                get
                {
                    return myTimeSeries.BarCount;
                }
            }

            /// <summary>
            /// Required by the interface; no context is stored.
            /// </summary>
            public virtual void PutInContext(TimeSeriesContextKey key, object value)
            {
                // MC does not have any context stuff (filler)
            }
        }

        /// <summary>
        /// Adapter through which the metadata loader and the bar updaters read and change this
        /// series. Every member reads the series' current fields, so it always sees the latest
        /// myBars list and session.
        /// </summary>
        internal class FlexBarDataSupplierConsumer : MetaDataInfoLoader_BarDataSupplierConsumer, BarUpdater_Supplier
        {
            private readonly McFlexTimeSeries myTimeSeries;

            public FlexBarDataSupplierConsumer(McFlexTimeSeries timeSeries)
            {
                myTimeSeries = timeSeries;
            }

            /// <summary>
            /// Count of the list currently held by the series.
            /// </summary>
            public virtual int BarCount
            {
                get
                {
                    return myTimeSeries.myBars.Count;
                }
            }

            public virtual bool Empty
            {
                get
                {
                    return myTimeSeries.myBars.Count == 0;
                }
            }

            /// <summary>
            /// Returns null for an empty series or an index outside the list instead of throwing.
            /// </summary>
            public virtual AbstractBarData GetBar(int pos)
            {
                if (Empty || pos < 0 || pos >= BarCount)
                {
                    return null;
                }

                return myTimeSeries.myBars[pos];
            }

            /// <summary>
            /// Called when the loader or updater finishes, so chart observers redraw the whole
            /// timeline.
            /// </summary>
            public virtual void NotifyOnFinish()
            {
                myTimeSeries.NotifyTimeSeriesObserversOnTimeLineChange();
            }

            public virtual ActiveRecord ActiveRecord
            {
                get
                {
                    return myTimeSeries.myActiveRecord;
                }
            }

            /// <summary>
            /// Rebuilds session and trading-day data; before the first record update
            /// UpdateSessionData returns without doing anything.
            /// </summary>
            public virtual void ProcessSessions()
            {
                myTimeSeries.UpdateSessionData();
            }

            public virtual string Symbol
            {
                get
                {
                    return myTimeSeries.mySymbol;
                }
            }

            public virtual Aggregation Aggregation
            {
                get
                {
                    return myTimeSeries.myAggregation;
                }
            }

            public virtual int Intraday
            {
                get
                {
                    return myTimeSeries.myIntraday;
                }
            }

            public virtual TimeSeriesField TimeSeriesReferenceField
            {
                get
                {
                    return myTimeSeries.myTimeSeriesReferenceField;
                }
            }

            public virtual bool TimeReferenceFieldDailyMonthlyAnnualType
            {
                get
                {
                    return myTimeSeries.myIsTimeReferenceFieldDMAType;
                }
            }

            /// <summary>
            /// Inserts into the live list at the given index; the bar must be a GenericBarData or
            /// the cast throws.
            /// </summary>
            public virtual void AddBar(int index, AbstractBarData newBar)
            {
                myTimeSeries.myBars.Insert(index, (GenericBarData)newBar);
            }

            public virtual FlexSession Session
            {
                get
                {
                    return myTimeSeries.mySessionData;
                }
                set
                {
                    myTimeSeries.mySessionData = value;
                }
            }

            public virtual bool ShouldMergeTickUpdates()
            {
                return myTimeSeries.myMergeTickUpdates;
            }

            /// <summary>
            /// LastTime, which falls back to myLastDateTime while there are no bars.
            /// </summary>
            public virtual DateTime LastDateTime
            {
                get
                {
                    return myTimeSeries.LastTime;
                }
            }

            public virtual bool HasAggregationTypeFor(TimeSeriesField tickField)
            {
                return myTimeSeries.myExchange.HasAggregationTypeFor(tickField);
            }

            public virtual TimeSeriesField.EAggregationType GetFieldAggregationType(TimeSeriesField tickField)
            {
                return myTimeSeries.myExchange.GetFieldAggregationType(tickField);
            }

            public virtual DayOfWeek WeeklyBarDay
            {
                get
                {
                    return myTimeSeries.myExchange.GetWeeklyBarDay();
                }
            }
        }

        /// <summary>
        /// Day traverser that consults the series' holiday checker and its bars to decide which
        /// days count as traded.
        /// </summary>
        internal class ImprovedDayTraverser : ImprovedDayTraverserBase
        {
            private readonly McFlexTimeSeries myTimeSeries;

            public ImprovedDayTraverser(McFlexTimeSeries timeSeries, int dayMap, HolidayChecker holidayChecker, TradingDayChecker tradingDayChecker) : base(dayMap, holidayChecker, tradingDayChecker)
            {
                myTimeSeries = timeSeries;
            }

            /// <summary>
            /// Without a holiday checker every date counts as traded.
            /// </summary>
            protected internal override bool IsDateTraded(DateTime t)
            {
                if (myTimeSeries.myMetaDataInfoLoader.HolidayChecker == null)
                {
                    return true;
                }
                // A holiday still counts as traded when a bar exists exactly at t; for example, a
                // daily bar at midnight of a listed holiday keeps that day on the chart.
                bool isTraded = !myTimeSeries.myMetaDataInfoLoader.HolidayChecker.IsHoliday(t);
                if (!isTraded)
                {
                    // The binary search returns the last bar at or before t, and the time
                    // comparison then checks for an exact match.
                    int pos = myTimeSeries.FindBarPositionSmallerThanOrEqualTo(t);
                    if (pos >= 0 && myTimeSeries.GetSeriesElement(pos).DateTime == t)
                    {
                        isTraded = true;
                    }
                }
                return isTraded;
            }
        }

        /// <summary>
        /// Substitutes settlement values for close, and values derived from the converted close for
        /// open, high and low, depending on its flags and the series' settle-or-close mode. Bar
        /// values are expected to be boxed doubles or null, and NaN stands for missing.
        /// </summary>
        private class SettleOrCloseFilter
        {
            private readonly McFlexTimeSeries myTimeSeries;

            internal readonly TimeSeriesField myClose;
            internal readonly TimeSeriesField mySettle;
            internal readonly TimeSeriesField myOpen;
            internal readonly TimeSeriesField myHigh;
            internal readonly TimeSeriesField myLow;

            /// <summary>
            /// All three flags start false; only the first two have setters.
            /// </summary>
            internal bool myUseSettleWhereNoCloseAvailable;
            internal bool myUseSettleAsHighAndLow;
            internal bool myUseSettleWhereNoOpenHighLowAvailable;

            public SettleOrCloseFilter(McFlexTimeSeries timeSeries, TimeSeriesField close, TimeSeriesField settle, TimeSeriesField open, TimeSeriesField high, TimeSeriesField low)
            {
                myTimeSeries = timeSeries;
                myClose = close;
                mySettle = settle;
                myOpen = open;
                myHigh = high;
                myLow = low;
                myUseSettleWhereNoCloseAvailable = false;
                myUseSettleAsHighAndLow = false;
                myUseSettleWhereNoOpenHighLowAvailable = false;
            }

            public virtual bool UseSettleWhereNoCloseAvailable
            {
                set
                {
                    myUseSettleWhereNoCloseAvailable = value;
                }
            }

            public virtual bool UseSettleWhereNoOpenHighLowAvailable
            {
                set
                {
                    myUseSettleWhereNoOpenHighLowAvailable = value;
                }
            }

            /// <summary>
            /// Returns the value to show for field in bar. isLast marks the newest bar, where a
            /// live close is preferred. Fields other than close, high, low and open, or cases where
            /// no flag applies, return the bar's own value.
            /// </summary>
            public virtual object Convert(TimeSeriesField field, GenericBarData bar, bool isLast)
            {
                if (field == myClose)
                {
                    // Close is only rewritten when settle fallback is enabled or the series runs
                    // in settle-or-close mode.
                    if (myUseSettleWhereNoCloseAvailable || myTimeSeries.mySettleOrClose)
                    {
                        double close = (double?)bar.GetValueFor(myClose) ?? double.NaN;
                        double settle = (double?)bar.GetValueFor(mySettle) ?? double.NaN;
                        // For the newest bar of a live contract the close wins when defined, then
                        // settle; for example, close undefined and settle 101.5 gives 101.5.
                        if (isLast && !myTimeSeries.myIsExpired)
                        {
                            return Price.IsDefined(close) ? close : (Price.IsDefined(settle) ? settle : close);
                        }
                        // Older bars prefer settle in settle-or-close mode and close otherwise,
                        // then fall back to the other value; for example, in settle mode with
                        // settle NaN and close 100 the result is 100.
                        double finalClose = myTimeSeries.mySettleOrClose ? settle : close;
                        return Price.IsUndefined(finalClose) && (myUseSettleWhereNoCloseAvailable || myTimeSeries.mySettleOrClose) ? (Price.IsUndefined(settle) ? close : settle) : finalClose;
                    }
                }
                // High and low are derived from the converted close. Comparisons with NaN are
                // false, so an undefined low stays undefined after the min step and is replaced
                // only by the no-OHLC fallback.
                if (field == myLow || field == myHigh)
                {
                    if (myUseSettleWhereNoOpenHighLowAvailable || myUseSettleAsHighAndLow)
                    {
                        double value = (double?)bar.GetValueFor(field) ?? double.NaN;
                        double convertedClose = (double?)Convert(myClose, bar, isLast) ?? double.NaN;
                        // With settle-as-high-and-low, low becomes min(close, low); for example,
                        // close 99 and low 100 give 99.
                        if (field == myLow)
                        {
                            value = myUseSettleAsHighAndLow ? (convertedClose < value ? convertedClose : value) : value;
                            return Price.IsUndefined(value) && myUseSettleWhereNoOpenHighLowAvailable ? convertedClose : value;
                        }

                        // The high side uses the maximum instead; for example, close 101 and high
                        // 100 give 101.
                        value = myUseSettleAsHighAndLow ? (convertedClose > value ? convertedClose : value) : value;
                        return Price.IsUndefined(value) && myUseSettleWhereNoOpenHighLowAvailable ? convertedClose : value;
                    }
                }
                // An undefined open is filled with the raw settle value, not with the converted
                // close.
                if (field == myOpen)
                {
                    if (myUseSettleWhereNoOpenHighLowAvailable)
                    {
                        double value = (double?)bar.GetValueFor(field) ?? double.NaN;
                        double settle = (double?)bar.GetValueFor(mySettle) ?? double.NaN;
                        return Price.IsUndefined(value) && myUseSettleWhereNoOpenHighLowAvailable ? settle : value;
                    }
                }

                return bar.GetValueFor(field);
            }
        }

        /// <summary>
        /// Builds the series for one symbol and aggregation. The order matters: field tables need
        /// the reference field and the metadata loader, and the actual download starts only after
        /// the active record delivers its first update.
        /// </summary>
        public McFlexTimeSeries(McSession session, FlexExchange exchange, RawSymbolName symbol, Aggregation aggregation, int intradayMinutesAggregation, bool isCumulativeVOI, bool showAllSessions, bool isGapless, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions template, DateTime startTime, DateTime endTime, int nBars, string timeRefFieldInternalName, TickConditionFilter tickConditionFilter = null)
        {
            // The finder keeps a reference to this series, so searches always read the current
            // myBars.
            myFinderSmallerOrEqual = new FinderSmallerOrEqual(this);
            mySession = session;
            myExchange = exchange;
            // A hybrid prefix is stripped here; the original name is kept so Dispose can remove
            // the series from the registry under that name.
            mySymbol = tryConvertingFromHybridSymbol(symbol.ToString());
            // Symbols ending in "-iceg" with time reference "0" get a smaller default page of 250
            // bars.
            bool skipStaticFields = (mySymbol.ToLowerInvariant().EndsWith("-iceg") && timeRefFieldInternalName == "0");
            myAggregation = aggregation;
            myIntraday = intradayMinutesAggregation;
            myShowAllSessions = showAllSessions;
            myIsGapless = isGapless;
            myShowAllInfo = showAllInfos;
            myTimeTemplate = template;
            // Daily-and-larger series start with this false, every other aggregation with true.
            myDailyBarsInitialized = (myAggregation != Aggregation.DAILY &&
                                      myAggregation != Aggregation.WEEKLY &&
                                      myAggregation != Aggregation.MONTHLY &&
                                      myAggregation != Aggregation.QUARTERLY &&
                                      myAggregation != Aggregation.YEARLY);

            // Whether real-time merges also ask the historic aggregator to rebuild bars depends on
            // the exchange.
            myMergeTickUpdates = FlexDictionaryManager.Instance.ShouldMergeTickUpdates(myExchange);
            this.RequestedStartTime = startTime;
            this.RequestedEndTime = endTime;
            this.RequestedNBars = nBars;
            // A request with neither a count nor a start time gets a default count, 250 or 500, so
            // every request is bounded.
            if (RequestedNBars <= 0 && RequestedStartTime == DateTime.MinValue)
            {
                RequestedNBars = skipStaticFields ? 250 : ourDefaultRequestSize;
            }
            myTickConditionFilter = tickConditionFilter;
            myIsCumulativeVOI = isCumulativeVOI;

            // Improved merge, with per-field paging at bar boundaries in the iterator, is used for
            // every aggregation except ticks.
            myIsImprovedMerge = (myAggregation != Aggregation.TICK);

            // Single-character codes "0" to "3" are translated into reference field names. Any
            // longer name, any other code, or any name when the exchange has one reference field
            // becomes null, and UpdateFields then picks the default.
            if (timeRefFieldInternalName != null)
            {
                if (myExchange.AllTimeSeriesReferenceFields.Length > 1 && timeRefFieldInternalName.Length == 1)
                {
                    if (timeRefFieldInternalName == "0")
                    {
                        timeRefFieldInternalName = "exchange_time";
                    }
                    else if (timeRefFieldInternalName == "1")
                    {
                        timeRefFieldInternalName = "interval_start";
                    }
                    else if (timeRefFieldInternalName == "2")
                    {
                        timeRefFieldInternalName = "interval_end";
                    }
                    else if (timeRefFieldInternalName == "3")
                    {
                        timeRefFieldInternalName = "interval_start_end";
                    }
                    else
                    {
                        timeRefFieldInternalName = null;
                    }
                }
                else
                {
                    timeRefFieldInternalName = null;
                }
            }

            // Exchanges without metadata support get a loader with no fields, so later calls on
            // myMetaDataInfoLoader need no null checks.
            if (myExchange.MetaDataSupported)
            {
                myMetaDataInfoLoader = new McMetaDataInfoLoader(mySession, ServerSymbol, myShowAllInfo, myAggregation, new FlexBarDataSupplierConsumer(this));
            }
            else
            {
                myMetaDataInfoLoader = new EmptyMetaDataInfoLoader();
            }

            // The default updater gets its own adapter instance; all adapters read the same
            // series.
            myBarUpdater = new McFlexDefaultBarUpdater(new FlexBarDataSupplierConsumer(this), myExchange);

            // The timer tick runs every 200 ms for ticks and every 500 ms otherwise.
            SynchronizedTimer.DefaultTimer.AddListener(this, myAggregation == Aggregation.TICK ? 200 : 500); // 0.2 or 0.5 sec

            // The series listens to session events from here on, which feed OnBarsSet,
            // OnFlexTimeAndSales, the error handlers and the connect and disconnect handlers.
            mySession.AddCommunicationEventsListener(this);

            // May be null for an unknown or cleared name; UpdateFields then resolves the
            // exchange's default reference field.
            myTimeSeriesReferenceField = FlexDictionaryManager.Instance.GetTimeSeriesReferenceField(timeRefFieldInternalName);

            // The session must also implement SymbolFundamentalsSession, or this cast throws.
            SymbolFundamentalsProvider fundamentalsProvider = ((SymbolFundamentalsSession)mySession).SymbolFundamentalsProvider;
            if (fundamentalsProvider.AreFundamentalsAvailable(mySymbol))
            {
                int category = (int)fundamentalsProvider.GetValueFor(mySymbol, StandardActiveFields.CATEGORY);
                // Both flags are set only on daily-and-larger series; IsDWMStock needs category 1,
                // and the other flag accepts categories 1, 2, 3 and 5.
                IsDWMStock = category == 1 && Aggregation.IsDailyAndLarger(myAggregation);
                IsDWMStkFutOrOpt = Aggregation.IsDailyAndLarger(myAggregation) && (category == 1 || category == 2 || category == 5 || category == 3);
            }

            // Must run after the reference field and the metadata loader are set, since
            // UpdateFields reads both.
            UpdateFields();
            logger.info("Using " + myTimeSeriesReferenceField.Name + " time reference for " + StringUtility.ShortSymbol(mySymbol));

            // The series reports Downloading from creation, before any request has been sent.
            SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
            if (mySession.Connected)
            {
                // SendRequest(true) is posted to the message queue instead of being called here,
                // and only when the session is already connected; otherwise OnConnected starts it
                // later.
                DalleZo.Utility.MessageQueuePoster.Post(new Action<bool>(SendRequest), true);
            }
        }

        /// <summary>
        /// Overrides the exchange setting for real-time merges with bar invalidation.
        /// </summary>
        public bool MergeTickUpdates
        {
            set
            {
                myMergeTickUpdates = value;
            }
        }

        public virtual FlexSession FlexSession
        {
            get
            {
                return mySessionData;
            }
            set
            {
                mySessionData = value;
            }
        }


        public string Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        public FlexExchange Exchange
        {
            get
            {
                return myExchange;
            }
        }

        /// <summary>
        /// Falls back to Friday when no exchange is set.
        /// </summary>
        public DayOfWeek WeeklyBarDay
        {
            get
            {
                return myExchange?.GetWeeklyBarDay() ?? DayOfWeek.Friday;
            }
        }

        /// <summary>
        /// For example, "CREATE_FLEX@@@ ABC " becomes "ABC", and the full string is kept in
        /// myInitialHybridSymbol.
        /// </summary>
        private string tryConvertingFromHybridSymbol(string symbol)
        {
            const string PREFIX = "CREATE_FLEX@@@";
            if (symbol.StartsWith(PREFIX))
            {
                myInitialHybridSymbol = symbol;
                // Replace removes every occurrence of the prefix, then surrounding spaces are
                // trimmed.
                return symbol.Replace(PREFIX, "").Trim();
            }

            return symbol;
        }

        /// <summary>
        /// Returns the original hybrid name when one was stripped, otherwise the symbol unchanged.
        /// </summary>
        private string tryConvertingToHybridSymbol(string symbol)
        {
            if (!string.IsNullOrEmpty(myInitialHybridSymbol))
            {
                return myInitialHybridSymbol;
            }
            return symbol;
        }

        /// <summary>
        /// Sets the retry window for all instances from a "begin,end" string in seconds, for
        /// example "5,20". Empty input or a count other than two values leaves the current window
        /// unchanged.
        /// </summary>
        public static void SetRequestAgainRandomTime(string initProp)
        {
            if (string.IsNullOrEmpty(initProp))
            {
                return;
            }

            // Empty entries are removed, so "5,,20" still yields two values.
            string[] values = initProp.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 2)
            {
                return;
            }

            // 10 and BATCH_SIZE are passed as the fallback values for the two numbers.
            myBeginNumber = LanriLia.CommonUtils.CommonUtils.ParseInt(values[0], 10);
            myEndNumber = LanriLia.CommonUtils.CommonUtils.ParseInt(values[1], BATCH_SIZE);
        }

        public bool IsDWMStock { get; private set; }

        public bool IsDWMStkFutOrOpt { get; private set; }

        public bool IsFactSetCapable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Finds a field by name, case-insensitively, among myFields, their children and the fields
        /// they are mapped to. A found additional field is redirected to the field that owns it.
        /// Returns null when nothing matches.
        /// </summary>
        private TimeSeriesField FindFieldByName(string aFieldName)
        {
            string fieldName = aFieldName.ToUpper();
            bool fieldIsFound = false;
            TimeSeriesField foundField = null;

            // The fundamental-data hybrid subclass always resolves to the field named CLOSE,
            // whatever name was asked.
            if (this is McFunDataHybridFlexTimeSeries)
            {
                fieldName = "CLOSE";
            }

            // Iteration follows the sorted order of myFields, so the first match in InternalName
            // order wins.
            foreach (TimeSeriesField fld in myFields)
            {
                // A field whose name is a prefix of the request, for example "BID" for "BIDSIZE",
                // is handled only by this branch, so its mapped name is never checked.
                if (fieldName.StartsWith(fld.Name.ToUpper()))
                {
                    fieldIsFound = (fieldName == fld.Name.ToUpper());
                    if (fieldIsFound)
                    {
                        foundField = fld;
                        break;
                    }
                    // Within the prefix branch a compound field matches when one of its children
                    // has the exact name, and the compound parent is returned.
                    if (fld.IsSpecialField)
                    {
                        foreach (TimeSeriesField childField in ((SpecialTimeSeriesField)fld).Children)
                        {
                            if (childField.Name.ToUpper() == fieldName)
                            {
                                fieldIsFound = true;
                                foundField = fld;
                                break;
                            }
                        }
                        if (!fieldIsFound)
                        {
                            continue;
                        }
                        break;
                    }
                    // A flexible field is searched through its children in the same way.
                    if (fld is FlexibleTimeSeriesField)
                    {
                        foreach (TimeSeriesField childField in ((FlexibleTimeSeriesField)fld).Children)
                        {
                            if (childField.Name.ToUpper() == fieldName)
                            {
                                fieldIsFound = true;
                                foundField = fld;
                                break;
                            }
                        }
                        if (!fieldIsFound)
                        {
                            continue;
                        }
                        break;
                    }
                    // A prefix match that found nothing moves on to the next field.
                    continue;
                }

                // Fields that do not share the prefix can still match through the standard field
                // they are mapped to.
                if (fld.MappedToField != null && fld.MappedToField.Name.ToUpper() == fieldName)
                {
                    fieldIsFound = true;
                    foundField = fld;
                    break;
                }

                // A compound field also matches when one child is mapped to the requested name;
                // the parent is returned.
                if (fld.IsSpecialField)
                {
                    foreach (TimeSeriesField childField in ((SpecialTimeSeriesField)fld).Children)
                    {
                        if (childField.MappedToField != null && childField.MappedToField.Name.ToUpper() == fieldName)
                        {
                            fieldIsFound = true;
                            foundField = fld;
                            break;
                        }
                    }
                    if (fieldIsFound)
                    {
                        break;
                    }
                }
            }

            // An additional field is replaced by the field that owns it, since only owners are
            // requested from the server.
            if (fieldIsFound && myAdditionalFields.ContainsKey(foundField))
            {
                foundField = myAdditionalFields[foundField];
            }
            return foundField;
        }

        /// <summary>
        /// Adds a field to the set the series downloads, by name, and starts its download when the
        /// series can request now. Unknown names are ignored.
        /// </summary>
        public void AddFieldRequest(string aFieldName)
        {
            // "default" in any letter case means the usual default field.
            if (string.Compare(aFieldName, "default", true, CultureInfo.InvariantCulture) == 0)
            {
                aFieldName = myUsualDefaultField.Name;
            }

            TimeSeriesField fld = FindFieldByName(aFieldName);
            if (fld == null)
            {
                return;
            }

            // AddFieldRequest returns false for a field already requested, so a repeated call
            // sends nothing.
            if (myRequestInfo.AddFieldRequest(fld))
            {
                logger.info("Added Field Request for " + StringUtility.ShortSymbol(mySymbol) + "." + fld.Name);
                // The semi-flex subclass sends the request directly once the record has been seen;
                // other series only page the field while their status is OK.
                if (this is McSemiFlexTimeSeries)
                {
                    if (myFirstRecordUpdateReceived)
                    {
                        SendDataRequest(myRequestInfo, fld, false);
                    }
                }
                else if (Status == Constants.OPERATING_STATUS_OK)
                {
                    // RequestMoreDataFor resolves the field to its owning tick field before
                    // sending.
                    RequestMoreDataFor(fld);
                }
            }
        }

        /// <summary>
        /// True only for a name that resolves to a field already in the requested set.
        /// </summary>
        public bool IsFieldRequested(string aFieldName)
        {
            TimeSeriesField fld = FindFieldByName(aFieldName);
            return fld != null && myRequestInfo.IsFieldRequested(fld);
        }

        /// <summary>
        /// Returns the placeholder defaultDoubleField alone when no helper fields exist, so callers
        /// always get at least one field.
        /// </summary>
        public virtual TimeSeriesField[] TimeSeriesFields
        {
            get
            {
                if (myHelperFields == null || myHelperFields.Length == 0)
                {
                    return new TimeSeriesField[] { StandardFields.defaultDoubleField };
                }
                return myHelperFields;
            }
        }

        /// <summary>
        /// An empty array rather than null when there are no compound fields.
        /// </summary>
        public virtual TimeSeriesField[] SpecialTimeSeriesFields
        {
            get
            {
                if (mySpecialFields == null || mySpecialFields.Length == 0)
                {
                    return new TimeSeriesField[0];
                }
                return mySpecialFields;
            }
        }

        public virtual TimeSeriesField DefaultField
        {
            get
            {
                return StandardFields.defaultDoubleField;
            }
        }

        public virtual TimeSeriesField TimeSeriesReferenceField
        {
            get
            {
                return myTimeSeriesReferenceField;
            }
        }

        public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
        {
            get
            {
                return myExchange.AllTimeSeriesReferenceFields;
            }
        }

        /// <summary>
        /// One combination holding all helper fields, or an empty array when they were never built.
        /// </summary>
        public virtual TimeSeriesField[][] PossibleFieldCombinations
        {
            get
            {
                if (myHelperFields != null)
                {
                    return new TimeSeriesField[][] { myHelperFields };
                }
                return new TimeSeriesField[0][];
            }
        }

        /// <summary>
        /// Answers reserved fields locally and passes everything else to the active record; without
        /// a record the result is null.
        /// </summary>
        public virtual object ReadRecordField(ActiveField field)
        {
            if (field == StandardActiveFields.READ_SPECIAL_DEFAULT)
            {
                return mySpecialDefaultField;
            }
            if (field == StandardActiveFields.READ_USUAL_DEFAULT)
            {
                return myUsualDefaultField;
            }

            if (field == StandardActiveFields.RESERVED_SESSION)
            {
                // Callers get a new FlexSession built from the current one, or the shared
                // DummySession when there is no real session.
                return mySessionData != FlexSession.DummySession && mySessionData != null ? new FlexSession(mySessionData) : FlexSession.DummySession;
            }

            return myActiveRecord?.ReadField(field);
        }

        /// <summary>
        /// For an empty series the index is -1, so the iterator starts at the head.
        /// </summary>
        public virtual com.dallezo.jmaf.charts.TimeSeriesIterator LastBarIterator
        {
            get
            {
                return new FlexTimeSeriesIterator(this, BarCount - 1);
            }
        }

        /// <summary>
        /// Positions a cursor on the last bar at or before d, or at the head when every bar is
        /// later or there are none. While the status is OK it also asks for the data needed there.
        /// </summary>
        public virtual com.dallezo.jmaf.charts.TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            int pos = FindBarPositionSmallerThanOrEqualTo(d);
            if (Status == Constants.OPERATING_STATUS_OK)
            {
                // d is older than every bar, so the next older page is requested for all fields.
                if (pos == -1)
                {
                    RequestMoreData();
                }
                else
                {
                    // Fields marked complete whose oldest recorded time is at or after d are
                    // queued for another round.
                    List<TimeSeriesField> reqFields = myRequestInfo.GetFieldsWithDataAtOrAfter(d);
                    if (reqFields.Count > 0 && Status == Constants.OPERATING_STATUS_OK)
                    {
                        RequestMoreDataFor(reqFields);
                    }
                }
            }

            return new FlexTimeSeriesIterator(this, pos);
        }

        public virtual com.dallezo.jmaf.charts.TimeSeriesIterator Head
        {
            get
            {
                return new FlexTimeSeriesIterator(this, -1);
            }
        }

        /// <summary>
        /// Duplicate observers are ignored, so each observer is notified once per event.
        /// </summary>
        public virtual void AddObserver(TimeSeriesObserver o)
        {
            lock (myObservers)
            {
                if (!myObservers.Contains(o))
                {
                    myObservers.Add(o);
                }
            }
        }

        /// <summary>
        /// Removing an observer that was never added has no effect.
        /// </summary>
        public virtual void RemoveObserver(TimeSeriesObserver o)
        {
            lock (myObservers)
            {
                if ((myObservers.Count > 0) && (myObservers.Contains(o)))
                {
                    myObservers.Remove(o);
                }
            }
        }

        /// <summary>
        /// Observers are copied under the lock and called outside it, so an observer can add or
        /// remove observers during the callback.
        /// </summary>
        protected void NotifyTimeSeriesObserversOnTimeLineChange(DateTime before, DateTime after)
        {
            try
            {
                // An exception from one observer is written to the console and ends this
                // notification, so observers after it miss this event.
                List<TimeSeriesObserver> observersCopy = new List<TimeSeriesObserver>();
                lock (myObservers)
                {
                    observersCopy.AddRange(myObservers);
                }
                foreach (TimeSeriesObserver observer in observersCopy)
                {
                    observer.OnTimelineChanged(this, before, after);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
                System.Console.Write(e.StackTrace);
            }
        }

        /// <summary>
        /// Full range from MinValue to MaxValue, meaning the whole timeline may have changed.
        /// </summary>
        protected internal virtual void NotifyTimeSeriesObserversOnTimeLineChange()
        {
            NotifyTimeSeriesObserversOnTimeLineChange(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Same copy-then-call pattern as the timeline notification, for a changed range of bars.
        /// </summary>
        internal void NotifyTimeSeriesObserversOnBarsInRangeChange(DateTime rangeMin, DateTime rangeMax)
        {
            try
            {
                List<TimeSeriesObserver> observersCopy = new List<TimeSeriesObserver>();
                lock (myObservers)
                {
                    observersCopy.AddRange(myObservers);
                }
                foreach (TimeSeriesObserver observer in observersCopy)
                {
                    observer.OnBarsInRangeChanged(this, rangeMin, rangeMax);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
                System.Console.Write(e.StackTrace);
            }
        }

        /// <summary>
        /// Zero when the list reference is null.
        /// </summary>
        public virtual int BarCount
        {
            get
            {
                if (myBars == null)
                {
                    return 0;
                }
                return myBars.Count;
            }
        }

        /// <summary>
        /// Throws for an index outside myBars, since the list indexer is used directly.
        /// </summary>
        public virtual DateTime GetDateTimeOf(int bar)
        {
            return GetSeriesElement(bar).DateTime;
        }

        public virtual bool Complete
        {
            get
            {
                if (myAggregation == Aggregation.TICK && Exchange.HasTimeResolutionForFields() == false)
                {
                    // Current MC ticks extraction protocol version 2 does not adds SYMBOL_COMPLETE information if there are no data for 
                    // one of the requested fileds. We will use a separate flag in this case. This flag will tunn to true on
                    // first NO_DATA_RESPONSE parsed with no data at current round.
                    return myIsTickComplete;
                }
                return myRequestInfo.Complete;
            }
        }

        /// <summary>
        /// True only when every given field is complete. Each field is matched to a field this
        /// series uses, directly, through its mapping or through a compound parent. A field with no
        /// match makes the answer false, and an empty collection gives true.
        /// </summary>
        public virtual bool IsComplete(ICollection<TimeSeriesField> fields)
        {
            if (myAggregation == Aggregation.TICK)
            {
                return myIsTickComplete;
            }
            // Bar series check each field; tick series have already answered with the single tick
            // flag.
            foreach (TimeSeriesField requestFld in fields)
            {
                TimeSeriesField fld = null;
                // The first used field that matches decides; a mapped child resolves to its
                // compound parent because completion is tracked on the parent.
                foreach (TimeSeriesField usedFld in myFields)
                {
                    if (usedFld.HasMappedToField() && usedFld.MappedToField == requestFld)
                    {
                        fld = (usedFld.IsSpecialChildField ? ((SpecialChildTimeSeriesField)usedFld).ParentField : usedFld);
                        break;
                    }
                    if (usedFld.IsSpecialChildField && ((SpecialChildTimeSeriesField)usedFld).ParentField == requestFld)
                    {
                        fld = ((SpecialChildTimeSeriesField)usedFld).ParentField;
                        break;
                    }
                    else if (usedFld == requestFld)
                    {
                        fld = usedFld;
                        break;
                    }
                }

                // An unknown field counts as incomplete.
                if (fld == null || !myRequestInfo.IsComplete(fld))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool Restricting
        {
            get
            {
                return false;
            }
        }

        public virtual bool MultiTickAspect
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Sharing returns the same instance and only adds a reference; each Clone needs a matching
        /// Dispose.
        /// </summary>
        public virtual object Clone()
        {
            myRefCounter++;
            return this;
        }

        public virtual bool DependsOn(TimeSeries ts)
        {
            return this == ts;
        }

        /// <summary>
        /// Drops one reference. Only when the last one goes does the series detach from the
        /// session, remove itself from the registry, release the record and timer, and dispose the
        /// metadata loader.
        /// </summary>
        public virtual void Dispose()
        {
            logger.debug("Disposing FlexTimeSeries for " + StringUtility.ShortSymbol(mySymbol));
            myRefCounter--;
            // While other holders remain, nothing else happens.
            if (myRefCounter == 0)
            {
                if (mySession != null)
                {
                    mySession.RemoveCommunicationEventsListener(this);
                    // The registry is keyed by the original symbol, so the hybrid prefix is
                    // restored for the removal.
                    mySession.RemoveTimeSeriesFromRegistry(tryConvertingToHybridSymbol(mySymbol), this);
                    mySession = null;
                }
                DisposeActiveRecord();
                SynchronizedTimer.DefaultTimer.RemoveListener(this);
                myMetaDataInfoLoader.Dispose();
            }
        }

        public virtual bool DbgIsDisposed()
        {
            return (myRefCounter == 0);
        }

        /// <summary>
        /// With no bar list the iterator is simulated from myLastDateTime; otherwise it starts at
        /// LastTime.
        /// </summary>
        public virtual com.dallezo.jmaf.charts.TimeIterator LastTimeIterator
        {
            get
            {
                if (myBars == null)
                {
                    return SimulatedTimeIterator.NewDefaultIteratorForAggregation(myLastDateTime, myAggregation, myIntraday);
                }
                return GetSmallerOrEqualTimeIterator(LastTime);
            }
        }

        /// <summary>
        /// Returns a time iterator whose stepping matches the aggregation, starting at or before d.
        /// Unknown aggregations give null.
        /// </summary>
        public virtual com.dallezo.jmaf.charts.TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            if (myAggregation == Aggregation.DAILY)
            {
                return new SimulatedTimeIterator(d, new DayTraverser(DayMap.DOWToInt(DayOfWeek.Monday), DayMap.DOWToInt(DayOfWeek.Sunday), null));
            }
            if (myAggregation == Aggregation.WEEKLY)
            {
                // Weekly iterators start on the weekly bar day at or after d; for example, a
                // Wednesday with a Friday bar day starts two days later.
                return new SimulatedTimeIterator(GetAggregationAlignedDateTime(d, WeeklyBarDay), new DayTraverser(DayMap.DOWToInt(WeeklyBarDay), DayMap.DOWToInt(WeeklyBarDay), null));
            }
            if (myAggregation == Aggregation.MONTHLY)
            {
                return new SimulatedTimeIterator(d, new MonthTraverser());
            }
            if (myAggregation == Aggregation.QUARTERLY)
            {
                return new SimulatedTimeIterator(d, new QuarterTraverser());
            }
            if (myAggregation == Aggregation.YEARLY)
            {
                return new SimulatedTimeIterator(d, new YearTraverser());
            }
            if (myAggregation == Aggregation.INTRADAY)
            {
                return new FlexIntradayTimeIterator(this, d, myIntraday, myIsGapless);
            }
            if (myAggregation == Aggregation.TICK)
            {
                return new SimulatedTimeIterator(d, new TickTraverser(this));
            }

            // Reached only for an aggregation none of the branches handle.
            return null;
        }

        public virtual Aggregation Aggregation
        {
            get
            {
                return myAggregation;
            }
        }

        public virtual int IntradayMinutesAggregation
        {
            get
            {
                return myIntraday;
            }
        }

        public virtual bool AreAggregationsCompatible()
        {
            return true;
        }

        public virtual CanonicalSession[] Sessions
        {
            get
            {
                return new CanonicalSession[0];
            }
        }

        public virtual object Identity
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The newest bar's time, or myLastDateTime while there are no bars.
        /// </summary>
        public virtual DateTime LastTime
        {
            get
            {
                DateTime result;
                if (myBars.Count == 0)
                {
                    result = myLastDateTime;
                }
                else
                {
                    var barsCount = myBars.Count;
                    result = myBars[barsCount - 1].DateTime;
                }

                return result;
            }
        }

        /// <summary>
        /// When history is complete the first bar's time is returned; otherwise the earliest oldest
        /// time over all fields, which is MinValue as soon as any field is complete.
        /// </summary>
        public virtual DateTime FirstTime
        {
            get
            {
                DateTime result;
                if (myBars.Count == 0)
                {
                    result = myLastDateTime;
                }
                else
                {
                    // Complete is evaluated on every call through RequestInformation.
                    result = (Complete) ? myBars[0].DateTime : myRequestInfo.FirstDateTime;
                }
                return result;
            }
        }

        /// <summary>
        /// Start of a stretch ending at LastTime; for a day stretch on intraday or tick charts it
        /// is moved to the start of the trading day given by the session.
        /// </summary>
        public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            DateTime firstTime = StretchPeriod.GetFirstTime(LastTime, stretchPeriod);
            if (mySessionData != null && stretchPeriod != null)
            {
                // Only day stretches on intraday and tick charts are adjusted; other stretches
                // keep the calendar result.
                if (stretchPeriod is StretchPeriod.DayStretchPeriod && (this.Aggregation == Aggregation.INTRADAY || this.Aggregation == Aggregation.TICK))
                {
                    firstTime = this.mySessionData.GetBorderForNewDay(firstTime);
                }
            }

            return firstTime;
        }

        /// <summary>
        /// End time for a stretch. Null gives myLastDateTime, and a stretch defined by the data
        /// source gives the time iterator's position at LastTime.
        /// </summary>
        public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            if (stretchPeriod == null)
            {
                return myLastDateTime;
            }
            // The time iterator snaps LastTime to the aggregation's grid, for example to the
            // weekly bar day.
            if (stretchPeriod.LastTimeDefinedByDataSource)
            {
                return GetSmallerOrEqualTimeIterator(LastTime).GetTime();
            }

            DateTime lastTime = StretchPeriod.GetLastTime(LastTime, stretchPeriod);
            // For "yesterday" the end is the previous market close, moved back by the start-of-day
            // offset in whole days and then by one bar.
            if (mySessionData != null && stretchPeriod is StretchPeriod.DayStretchPeriod && (this.Aggregation == Aggregation.INTRADAY || this.Aggregation == Aggregation.TICK)
                && ((StretchPeriod.DayStretchPeriod)stretchPeriod).Yesterday)
            {
                // Item2 is the session end for that date; passing true selects the variant used
                // for yesterday.
                DateTime marketClosesTime = mySessionData.GetMinMaxTradingSessionTimeFor(lastTime, true).Item2;
                int startOfTradingDayOffset = ((StretchPeriod.DayStretchPeriod)stretchPeriod).StartOfTradingDayOffset;
                // A negative offset leaves the close time unchanged.
                if (startOfTradingDayOffset >= 0)
                {
                    marketClosesTime -= TimeSpan.FromDays(startOfTradingDayOffset);
                }

                //to avoid problems with intervals equal to 1
                marketClosesTime += TimeSpan.FromMinutes((myIntraday <= 0 ? 1 : myIntraday) * -1);
                lastTime = marketClosesTime;
            }

            // For day stretches on intraday or tick charts this runs as well, also after the
            // yesterday block: it looks up the session end for the already shifted time and again
            // subtracts one bar; for example, a close at 16:00 with 5-minute bars gives 15:55, and
            // tick charts use one minute.
            if (mySessionData != null && stretchPeriod is StretchPeriod.DayStretchPeriod && (this.Aggregation == Aggregation.INTRADAY || this.Aggregation == Aggregation.TICK))
            {
                return mySessionData.GetMinMaxTradingSessionTimeFor(lastTime, false).Item2 + TimeSpan.FromMinutes((myIntraday <= 0 ? 1 : myIntraday) * -1); //to avoid problems with intervals equal to 1
            }
            return lastTime;
        }

        protected internal virtual TickConditionFilter TickConditionFilter
        {
            get
            {
                return myTickConditionFilter;
            }
        }

        public virtual int Status
        {
            get
            {
                return myStatus;
            }
        }

        public virtual StatusDescription StatusDescription
        {
            get
            {
                return myStatusDescription;
            }
        }

        /// <summary>
        /// Answers Complete.
        /// </summary>
        public bool DataSourceExhausted
        {
            get { return Complete; }
        }

        public bool IsTradingClosed
        {
            get { return true; } // By default it shows time any moment.
        }

        public DateTime RequestedStartTime { get; set; }

        public DateTime RequestedEndTime { get; set; }

        public int RequestedNBars { get; set; }

        /// <summary>
        /// A newly added listener is told the current status at once through OnConnectedToSource,
        /// outside the lock.
        /// </summary>
        public virtual void AddStatusListener(StatusListener statusListener)
        {
            bool doNotify = false;
            lock (myStatusListeners)
            {
                if (!myStatusListeners.Contains(statusListener))
                {
                    myStatusListeners.Add(statusListener);
                    doNotify = true;
                }
            }

            if (doNotify)
            {
                // An already registered listener gets no second call.
                statusListener.OnConnectedToSource(this, myStatus);
            }
        }

        /// <summary>
        /// A removed listener receives OnDisconnectedFromSource with the current status; unknown
        /// listeners receive nothing.
        /// </summary>
        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            bool doNotify = false;
            lock (myStatusListeners)
            {
                if ((myStatusListeners.Count > 0) && (myStatusListeners.Contains(statusListener)))
                {
                    myStatusListeners.Remove(statusListener);
                    doNotify = true;
                }
            }
            if (doNotify)
            {
                statusListener.OnDisconnectedFromSource(this, myStatus);
            }
        }

        /// <summary>
        /// Changes status and description and notifies listeners with the previous and new status.
        /// A call with the same status and description does nothing.
        /// </summary>
        protected void SetState(int status, string description)
        {
            // The semi-flex subclass keeps Downloading until its first record update, even when
            // asked for OK.
            if (this is McSemiFlexTimeSeries)
            {
                if (!myFirstRecordUpdateReceived)
                {
                    if (status == Constants.OPERATING_STATUS_OK)
                    {
                        if (myStatus == Constants.OPERATING_STATUS_DOWNLOADING)
                        {
                            return;
                        }
                    }
                }
            }

            // The description is compared as text, so the same status with a new message still
            // notifies.
            if ((myStatus == status) && (myStatusDescription.ToString().Equals(description)))
            {
                return;
            }

            int prevStatus = myStatus;
            myStatus = status;
            myStatusDescription = new SimpleStatusDescription(description);
            // Listeners are copied under the lock and called outside it.
            List<StatusListener> copyStatusListeners = null;
            lock (myStatusListeners)
            {
                copyStatusListeners = new List<StatusListener>(myStatusListeners);
            }
            foreach (StatusListener listener in copyStatusListeners)
            {
                listener.OnStatusChanged(this, prevStatus, myStatus);
            }
        }

        /// <summary>
        /// Decides whether this series can serve a new request as a shared clone. Aggregation, time
        /// reference field, tick condition filter, requested end time and settle-as-close mode must
        /// all match; intraday also needs the same minutes, session and gapless settings. A series
        /// without all info cannot serve a request that wants all info. Start time and bar count
        /// are not compared.
        /// </summary>
        public virtual bool CanBeClonedFor(CloneTestParameters p)
        {
            string fieldName = p.myTimeReferenceFieldInternalName;
            // A request without a reference field is compared against the default this series
            // would resolve.
            if (fieldName == null)
            {
                fieldName = ResolveDefaultTimeSeriesTimeReferenceField().InternalName;
            }
            // IsNullEqual compares the two tick filters, null included.
            if ((Aggregation == p.myAggregation && myTimeSeriesReferenceField.InternalName.Equals(fieldName)) && (LanriLia.CommonUtils.CommonUtils.IsNullEqual(myTickConditionFilter, p.myTickConditionFilter)))
            {
                if (p.myAggregation == Aggregation.INTRADAY)
                {
                    // Any difference in intraday settings prevents sharing.
                    if ((IntradayMinutesAggregation != p.myIntradayAggregation) || (p.myShowAllSessions != myShowAllSessions) || (p.myIsGaplessIntraday != myIsGapless) || (!myShowAllInfo && p.myShowAllInfos))
                    {
                        return false;
                    }
                }
                if (p.myAggregation == Aggregation.TICK)
                {
                    if (!myShowAllInfo && p.myShowAllInfos)
                    {
                        return false;
                    }
                }
                // This all-info check applies to every aggregation, not just intraday and tick.
                if (mySettleOrClose != p.myShowSettleAsClose || (!myShowAllInfo && p.myShowAllInfos))
                {
                    return false;
                }

                // The end time must match exactly, because end times bound every request of the
                // series.
                if (RequestedEndTime != p.myEndTime)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public override void OnConnected() // implementing the abstract method from parent class
        {
            OnConnected(true);
        }

        /// <summary>
        /// Drops all bars and paging state and starts the download again. With recreateRecord
        /// false, as on rollover, the series treats the record as already seen and sends requests
        /// at once; with true it waits for the record's next update.
        /// </summary>
        public void OnConnected(bool recreateRecord)
        {
            // A fresh list replaces the old one, so iterators keep reading their own copy only
            // through the series reference.
            myBars = new List<GenericBarData>();
            myRequestInfo.Clear();
            myIsTickComplete = false;
            myLastDateTime = DateTime.UtcNow;

            // CreateActiveRecord builds a record only when none exists, so on reconnect the
            // existing record's next update restarts the download.
            myFirstRecordUpdateReceived = !recreateRecord;
            myDailyBarsInitialized = (myAggregation != Aggregation.DAILY &&
                                     myAggregation != Aggregation.WEEKLY &&
                                     myAggregation != Aggregation.MONTHLY &&
                                     myAggregation != Aggregation.QUARTERLY &&
                                     myAggregation != Aggregation.YEARLY);

            // The record is kept; SendRequest only creates one when none exists.
            SendRequest(recreateRecord);
        }

        /// <summary>
        /// Moves dt to the key of its period. Weekly goes forward to the weekly bar day, keeping
        /// the time of day; monthly, quarterly and yearly go to the first day of the period at
        /// midnight. Other aggregations return dt unchanged.
        /// </summary>
        private DateTime GetAggregationAlignedDateTime(DateTime dt, DayOfWeek weeklyBarDay)
        {
            if (myAggregation == Aggregation.WEEKLY)
            {
                DateTime weeklyBarDate = dt;
                // For example, Saturday with a Friday bar day adds 7 + 5 - 6 = 6 days, and a
                // Friday itself adds 0.
                weeklyBarDate = weeklyBarDate.AddDays((dt.DayOfWeek <= weeklyBarDay) ? ((int)weeklyBarDay - (int)dt.DayOfWeek) : (7 + (int)weeklyBarDay - (int)dt.DayOfWeek));
                return weeklyBarDate;
            }
            if (myAggregation == Aggregation.MONTHLY)
            {
                return new DateTime(dt.Year, dt.Month, 1);
            }
            if (myAggregation == Aggregation.QUARTERLY)
            {
                // For example, August gives 1 July and March gives 1 January.
                return new DateTime(dt.Year, (dt.Month <= 3) ? 1 : (dt.Month <= 6) ? 4 : (dt.Month <= 9) ? 7 : 10, 1);
            }
            if (myAggregation == Aggregation.YEARLY)
            {
                return new DateTime(dt.Year, 1, 1);
            }
            return dt;
        }

        /// <summary>
        /// Only the status changes; bars and paging state stay until OnConnected resets them.
        /// </summary>
        public override void OnDisconnected()
        {
            SetState(3, "Disconnected");
        }

        /// <summary>
        /// Handles one batch of historical bars for a request this series sent. Replies for another
        /// symbol or an unknown client id are ignored, because every series shares the session's
        /// event stream.
        /// </summary>
        public override void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, FlexData data)
        {
            // Both checks are needed: the symbol filters other series, and the id filters stale
            // replies for ids this series already released.
            if (!ServerSymbol.Equals(symbol) || !myRequestInfo.HasClientData(clientData))
            {
                return;
            }

            GenericBarData[] bars = data.Bars;
            // The server may send bars newest first. They are reversed so every merge below can
            // assume ascending time.
            if (bars.Length > 1 && bars[0].DateTime > bars[bars.Length - 1].DateTime)
            {
                Array.Reverse(bars);
            }

            // Find the field first

            TimeSeriesField selectedTickField = myRequestInfo.GetUpdateField(clientData);

            // Subclasses may adjust the bars here; the base applies the field's aggregation type
            // through GenericBarData.
            NewBarsAdditionalProcessing(bars, selectedTickField);
            // Stored per field, so the next page of a continuous contract sends it as BACKADJT.
            myRequestInfo.SetLastBackAdjustmentFor(selectedTickField, adjustment);
            // An empty batch is treated as a no-data error, so the field is marked complete and
            // the next field in the round is requested.
            if (bars.Length == 0)
            {
                OnBarsWithClientDataError(clientData, McSession.BarsError_NoDataResponse, "NO DATA");
                return;
            }

            // Logs every accepted batch with its field and id.
            logger.info("onBarsSet() -> symbol: " + StringUtility.ShortSymbol(mySymbol) + ", numOfBars: " + data.Bars.Length + ", isComplete: " + isComplete + ", adjustment: " + adjustment + ", forField: " + myRequestInfo.GetRequestFieldInternalName(selectedTickField) + ", isFuture: " + data.IsFuture + ", clientData: " + clientData + ", TIMESERIESREF: " + myTimeSeriesReferenceField.InternalName);

            // Static fields need their timestamps remapped first; all others merge directly.
            if (!selectedTickField.StaticField)
            {
                OnStandardBarSet(bars);
            }
            else
            {
                OnStaticBarSet(bars);
            }

            // futOldMode becomes true when the new end time equals the stored one. That means the
            // server returned the same oldest bar again, so the field is treated as fully
            // downloaded rather than requested forever.
            bool futOldMode = false;
            // Always true here, since an empty batch returned above.
            if (bars.Length > 0)
            {
                DateTime newFirstDateTime = data.Bars[0].DateTime;
                if (selectedTickField.StaticField)
                {
                    // Static fields are daily values, so only the date is kept as the field's
                    // start.
                    newFirstDateTime = newFirstDateTime.Date;
                }
                myRequestInfo.UpdateFirstDateTime(newFirstDateTime, selectedTickField);

                // The next backward request ends just before the oldest bar received. Weekly bars
                // step back a whole week, because a one-millisecond step would still fall inside
                // the same weekly bucket.
                if (myAggregation == Aggregation.WEEKLY)
                {
                    newFirstDateTime -= TimeSpan.FromDays(7);
                }
                else
                {
                    newFirstDateTime -= TimeSpan.FromMilliseconds(1);
                }
                // For example, a stored end of 09:29:59.999 and an oldest bar again at 09:30:00
                // produce the same end, so the server has no older data for this field.
                if (myRequestInfo.GetEndDateTime(selectedTickField) == newFirstDateTime)
                {
                    futOldMode = true;
                }
                myRequestInfo.UpdateEndDateTime(newFirstDateTime, selectedTickField);
            }

            // A batch that is not the final packet of its reply only merges bars. Request
            // bookkeeping waits for the completing packet.
            if (!isComplete)
            {
                return;
            }

            bool futForwardMode = false;
            // Forward replies extend the field toward newer data instead of paging backward.
            if (data.IsFuture)
            {
                // True when the field's recorded start time is MinValue at this point.
                futForwardMode = (myRequestInfo.GetStartDateTime(selectedTickField) == DateTime.MinValue);
                // A forward (future) reply that fills a whole default-size page may have more data
                // after it. So a new forward request starts at its last bar instead of marking the
                // field done.
                if (!myRequestInfo.IsFutureComplete(selectedTickField) && data.Bars.Length >= ourDefaultRequestSize)
                {
                    // For example, a forward reply of 500 bars moves the field's start to its
                    // newest bar and sends a new forward request from there.
                    myRequestInfo.UpdateFirstDateTime(bars[bars.Length - 1].DateTime, selectedTickField);
                    myRequestInfo.RemoveClientData(clientData);
                    SendForwardRequest(myRequestInfo, selectedTickField);
                    if (!futForwardMode)
                    {
                        return;
                    }
                }
                else if (!myRequestInfo.IsFutureComplete(selectedTickField))
                {
                    // A shorter forward page ends forward paging: the field is marked
                    // future-complete and the id is released.
                    futOldMode = true;
                    myRequestInfo.ApplyFutureComplete(selectedTickField);
                    myRequestInfo.UpdateFirstDateTime(bars[bars.Length - 1].DateTime, selectedTickField);
                    myRequestInfo.RemoveClientData(clientData);
                    if (!futForwardMode)
                    {
                        UpdateStatusAndNotify();
                        return;
                    }
                }
            }
            // The order matters here: the round is marked done before the pre-1970 and futOldMode
            // checks, which then mark the field fully complete.
            myRequestInfo.MarkCompleteRound(selectedTickField);
            //Test whether our old data has timestamps smaller than 1970 - 1 - 1
            if (myBars.Count > 0)
            {
                DateTime firstDate = myBars[0].DateTime;
                if (firstDate < new DateTime(1970, 1, 1))
                {
                    myRequestInfo.ApplyComplete(selectedTickField);
                }
            }
            if (futOldMode)
            {
                myRequestInfo.ApplyComplete(selectedTickField);
            }
            if (myBars.Count > 0)
            {
                // Keeps the fallback time aligned with the newest bar.
                myLastDateTime = myBars[myBars.Count - 1].DateTime;
            }

            // In forward mode without an old-data match, the client id stays registered because
            // the forward request sent above reuses this path.
            if (futForwardMode && !futOldMode)
            {
                return;
            }

            // Releasing the id before the next round makes this field selectable again for that
            // round.
            myRequestInfo.RemoveClientData(clientData);

            // The field's updater, and the updaters of its parser-additional fields, learn that
            // history arrived.
            if (myPredefineBarUpdaters.ContainsKey(selectedTickField))
            {
                myPredefineBarUpdaters[selectedTickField].OnBarsReceived();
            }

            // Parser extras can deliver extra fields in the same reply, so their updaters are
            // notified too.
            FlexDictionaryManager manager = FlexDictionaryManager.Instance;
            if (manager.HasParserAdditionalInfoFor(myExchange.Name, selectedTickField))
            {
                var bulkInfo = manager.GetParserAdditionalInfoFor(myExchange.Name, selectedTickField).AdditionalFields;
                foreach (TimeSeriesField pair in bulkInfo)
                {
                    if (myPredefineBarUpdaters.ContainsKey(pair))
                    {
                        myPredefineBarUpdaters[pair].OnBarsReceived();
                    }
                }
            }

            // The next round is requested before status is updated, so HasPendingRequests sees the
            // new requests and the series stays in Downloading until all fields finish.
            RequestMoreDataForRound();
            UpdateStatusAndNotify();
        }


        /// <summary>
        /// Hook for subclasses to adjust freshly parsed bars before they are merged. The base sorts
        /// the bars ascending and lets GenericBarData apply the field's aggregation type.
        /// </summary>
        protected virtual void NewBarsAdditionalProcessing(GenericBarData[] bars, TimeSeriesField reqTickField)
        {
            if (bars.Length == 0)
            {
                return;
            }

            // Repeats the ascending sort for callers that did not sort; an already ascending array
            // is left as is.
            if (bars[0].DateTime > bars[bars.Length - 1].DateTime)
            {
                Array.Reverse(bars);
            }

            // Applies the field's aggregation type to the parsed bars before they are merged.
            GenericBarData.ProcessBarsOnResponse(bars, reqTickField, myExchange.GetFieldAggregationType(reqTickField));
        }

        /// <summary>
        /// Merges an ascending array of new bars into myBars, keeping it sorted by time. Bars with
        /// equal timestamps are combined into one. bars must be non-empty and already ascending.
        /// </summary>
        private void OnStandardBarSet(GenericBarData[] bars)
        {
            // Defensive, since callers already return for empty arrays.
            if (bars.Length == 0)
            {
                return;
            }

            // Daily-and-larger bars are snapped to their period key so the same period from
            // different fields meets on one timestamp. For example, a monthly bar dated 17 March
            // becomes 1 March, and a quarterly bar dated 14 May becomes 1 April.
            if (myAggregation == Aggregation.DAILY || myAggregation == Aggregation.WEEKLY || myAggregation == Aggregation.MONTHLY || myAggregation == Aggregation.QUARTERLY || myAggregation == Aggregation.YEARLY)
            {
                DateTime dt = new DateTime();
                // The bar objects themselves are re-stamped, so the same instances are later
                // merged into myBars.
                foreach (GenericBarData bar in bars)
                {
                    DateTime barDate = bar.DateTime;
                    dt = barDate.Date;
                    if (myAggregation == Aggregation.WEEKLY)
                    {
                        // GetNextWeekDay moves each date to the weekly bar day used as the weekly
                        // key.
                        dt = DateUtils.GetNextWeekDay(dt, WeeklyBarDay);
                    }
                    else if (myAggregation == Aggregation.MONTHLY)
                    {
                        if (dt.Day > 1)
                        {
                            dt = new DateTime(dt.Year, dt.Month, 1);
                        }
                    }
                    else if (myAggregation == Aggregation.YEARLY)
                    {
                        if (dt.Day > 1 || dt.Month > 1)
                        {
                            dt = new DateTime(dt.Year, 1, 1);
                        }
                    }
                    else if (myAggregation == Aggregation.QUARTERLY)
                    {
                        dt = new DateTime(dt.Year, DateUtils.GetQuarterlyMonth(dt.Month), 1);
                    }
                    // Intraday and tick bars are not reached by this loop and keep their times.
                    bar.DateTime = dt;
                }
            }

            // Both ends are looked up in the existing bars. firstFoundInOld == -1 means the new
            // batch starts before all old data, and lastFoundInOld == -1 means it ends before it
            // too.
            int firstFoundInOld = FindBarPositionSmallerThanOrEqualTo(bars[0].DateTime);
            // Both ends are searched on the current myBars before it is replaced.
            int lastFoundInOld = FindBarPositionSmallerThanOrEqualTo(bars[bars.Length - 1].DateTime);
            DateTime oldTime = default(DateTime);
            DateTime newTime = default(DateTime);

            // Intersection
            if (firstFoundInOld >= 0)
            {
                // Both indexes move forward together, as in a merge of two sorted lists.
                int posInOld = 0;
                int posInNew = 0;
                List<GenericBarData> outBars = new List<GenericBarData>();
                // Old bars strictly before the first new bar are copied unchanged.
                while (posInOld < firstFoundInOld)
                {
                    outBars.Add(myBars[posInOld++]);
                }
                // Walks both lists in time order; each old bar is visited exactly once.
                while (posInOld < myBars.Count)
                {
                    oldTime = myBars[posInOld].DateTime;
                    if (posInNew < bars.Length)
                    {
                        newTime = bars[posInNew].DateTime;
                        if (newTime < oldTime)
                        {
                            // New intraday bars outside the trading session are dropped. Bars from
                            // other aggregations are always kept.
                            if (myAggregation != Aggregation.INTRADAY || IsInSession(newTime))
                            {
                                // A new-only bar takes values from the next old bar it precedes
                                // (Set with false). The comparisons that follow rely on the exact
                                // Set semantics, which this code does not show.
                                bars[posInNew].Set(myBars[posInOld], false);
                                outBars.Add(bars[posInNew]);
                            }
                            posInNew++;
                        }
                        else if (newTime == oldTime)
                        {
                            // The timestamps match, so the new values are merged into the existing
                            // bar object. This keeps references held by updaters valid.
                            GenericBarData old = myBars[posInOld++];
                            old.Set(bars[posInNew++]);
                            outBars.Add(old);
                        }
                        else
                        {
                            // The old bar is earlier than the next new bar, so it takes values
                            // from that new bar with Set(old, false) and keeps its own time.
                            GenericBarData old1 = myBars[posInOld++];
                            old1.Set(bars[posInNew], false);
                            outBars.Add(old1);
                        }
                    }
                    else
                    {
                        // With all new bars used, every remaining old bar takes values from the
                        // newest new bar in the same way.
                        GenericBarData old = myBars[posInOld++];
                        old.Set(bars[bars.Length - 1], false);
                        outBars.Add(old);
                    }
                }
                // New bars after the last old bar are appended. Each takes values from the old
                // last bar, and this requires myBars to be non-empty, which holds in both merge
                // branches.
                while (posInNew < bars.Length)
                {
                    GenericBarData nw = bars[posInNew++];
                    nw.Set(myBars[myBars.Count - 1], false);
                    outBars.Add(nw);
                }
                // The merged list replaces myBars.
                myBars = outBars;

            }
            // TheNewData goes prior to TheOldData
            else if (firstFoundInOld == -1 && lastFoundInOld >= 0)
            {
                // Same merge as above, starting at the first old bar since the batch begins before
                // it; here new bars in front also add their days to the trading-day checker.
                List<GenericBarData> outBars = new List<GenericBarData>();
                int posInOld = 0;
                int posInNew = 0;
                while (posInOld < myBars.Count)
                {
                    oldTime = myBars[posInOld].DateTime;
                    if (posInNew < bars.Length)
                    {
                        newTime = bars[posInNew].DateTime;
                        if (newTime < oldTime)
                        {
                            if (myAggregation != Aggregation.INTRADAY || IsInSession(newTime))
                            {
                                outBars.Add(bars[posInNew]);
                                // myTradingDayChecker exists only after UpdateSessionData has run,
                                // which needs the first record update.
                                myTradingDayChecker.AddTradingDay(bars[posInNew].DateTime);
                            }
                            posInNew++;
                        }
                        else if (newTime == oldTime)
                        {
                            GenericBarData old = myBars[posInOld++];
                            old.Set(bars[posInNew++]);
                            outBars.Add(old);
                        }
                        else
                        {
                            GenericBarData old2 = myBars[posInOld++];
                            old2.Set(bars[posInNew], false);
                            outBars.Add(old2);
                        }
                    }
                    else
                    {
                        GenericBarData old = myBars[posInOld++];
                        old.Set(bars[bars.Length - 1], false);
                        outBars.Add(old);
                    }
                }
                // New bars past the last old bar take values from the previous last old bar.
                while (posInNew < bars.Length)
                {
                    GenericBarData nw = bars[posInNew++];
                    nw.Set(myBars[myBars.Count - 1], false);
                    outBars.Add(nw);
                }
                myBars = outBars;
            }
            else
            {
                // There is no overlap: the whole batch lies before the old data, so filtered new
                // bars are simply placed in front of it.
                List<GenericBarData> outBars = new List<GenericBarData>();
                DateTime time;
                foreach (GenericBarData bar in bars)
                {
                    time = bar.DateTime;
                    if (myAggregation != Aggregation.INTRADAY || IsInSession(time))
                    {
                        outBars.Add(bar);
                        myTradingDayChecker.AddTradingDay(bar.DateTime);
                    }
                }
                // The old bars follow the new ones unchanged, which keeps the list ascending
                // because the whole batch lies earlier.
                outBars.AddRange(myBars);

                myBars = outBars;
            }
        }

        /// <summary>
        /// Static fields (daily values for intraday or larger charts) get their timestamps remapped
        /// before the standard merge.
        /// </summary>
        private void OnStaticBarSet(GenericBarData[] bars)
        {

            // Defensive, since callers already return for empty arrays.
            if (bars.Length == 0)
            {
                return;
            }

            // For intraday charts, each static daily value is moved to the session open of its
            // trading day. A timestamp after that day's open belongs to the session that opened
            // the previous calendar day, so one day is subtracted first.
            if (myAggregation == Aggregation.INTRADAY)
            {
                // Daily, tick and other aggregations skip both remapping branches and merge the
                // bars unchanged.
                DateTime dt = new DateTime();
                // complexity of the code is O(N*logN) becase it could take O(logN) to set up
                // dateTime for the bar.
                foreach (GenericBarData bar in bars)
                {
                    dt = bar.DateTime;
                    // mySessionData must already be set. Requests for static intraday fields are
                    // only sent once the first record update has arrived and the session has been
                    // initialised.
                    Tuple<DateTime, DateTime> marketTimesForDate = mySessionData.GetMinMaxTradingSessionTimeFor(dt, false);
                    DateTime marketTimes = marketTimesForDate.Item1; // market opens time holder
                    // For example, if the returned open is 18:00 and the value is stamped 20:00,
                    // it moves to 18:00 of the previous calendar day; a stamp at or before the
                    // open keeps its own date.
                    if (dt > marketTimes)
                    {
                        dt -= TimeSpan.FromDays(1);
                    }
                    marketTimes = new DateTime(1, 1, 1, marketTimes.Hour, marketTimes.Minute, 0);
                    // The date is combined with the open's time of day.
                    dt = dt.Date + marketTimesForDate.Item1.TimeOfDay;
                    bar.DateTime = dt;
                }
            }
            else if (myAggregation == Aggregation.WEEKLY || myAggregation == Aggregation.MONTHLY || myAggregation == Aggregation.QUARTERLY || myAggregation == Aggregation.YEARLY)
            {
                // Keeps only the last static value of each period, re-dated to the period key.
                List<GenericBarData> outBars = new List<GenericBarData>(bars.Length);

                GenericBarData prevBar = null;
                DateTime barTime = new DateTime();
                DateTime prevBarTime = new DateTime();
                // True right after a bar that was already emitted on its own, so the next period
                // change does not emit it a second time.
                bool lastTimeCovered = false;
                foreach (GenericBarData currentBar in bars)
                {
                    barTime = currentBar.DateTime;
                    if (!(prevBar is null))
                    {
                        prevBarTime = prevBar.DateTime;
                    }
                    // Weekly values stamped on a Friday are emitted as they are.
                    if (myAggregation == Aggregation.WEEKLY && barTime.DayOfWeek == DayOfWeek.Friday)
                    {


                        outBars.Add(currentBar);
                        lastTimeCovered = true;
                    }
                    else if (!lastTimeCovered && prevBar != null && !IsInTheSamePeriod(prevBarTime, barTime))
                    {
                        // The period changed, so the previous bar is the last of its period; it is
                        // re-dated and emitted.
                        prevBar.DateTime = MoveDateToAppropriatePeriod(prevBarTime);
                        outBars.Add(prevBar);
                    }
                    else
                    {
                        // Within the same period the earlier bar is dropped, because prevBar moves
                        // on to the current one.
                        lastTimeCovered = false;
                    }
                    prevBar = currentBar;
                }
                // The trailing bar is emitted as well, dated by its own time.
                if (!lastTimeCovered && prevBar != null)
                {
                    prevBar.DateTime = MoveDateToAppropriatePeriod(prevBar.DateTime);
                    outBars.Add(prevBar);
                }
                // The filtered array replaces the input, so the merge sees one bar per period.
                bars = outBars.ToArray();
            }
            // Both paths end in the standard merge.
            OnStandardBarSet(bars);
        }

        /// <summary>
        /// Full-range variant, used when the exact range of change is unknown.
        /// </summary>
        private void UpdateStatusAndNotify()
        {
            UpdateStatusAndNotify(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Once no request is pending, snapshot fields still awaiting a first fill are pushed to
        /// OnFieldsChanged. This lets real-time values from the record land on the finished
        /// history, and then the status changes to OK.
        /// </summary>
        protected void UpdateStatusAndNotify(DateTime rangeFirst, DateTime rangeLast)
        {
            if (myRequestInfo.HasPendingRequests() == false)
            {
                if (myRequestInfo.HasMoreSnapShotFields())
                {
                    HashSet<ActiveField> fields = new HashSet<ActiveField>();
                    // Bar series use the requested fields and their additional fields; tick series
                    // use every tick field.
                    IEnumerable<TimeSeriesField> requestedFields = (myAggregation != Aggregation.TICK) ? ResolveRequestedFields() : myTickFieldsSet;
                    foreach (TimeSeriesField fld in requestedFields)
                    {
                        if (fld.ActiveField != null && myRequestInfo.HasSnapShotField(fld))
                        {
                            fields.Add(fld.ActiveField);
                            // Each field is pushed only once, since it is removed from the
                            // snapshot list here.
                            myRequestInfo.RemoveSnapShotField(fld);
                        }
                    }

                    if (fields.Count > 0)
                    {
                        // This goes through the same real-time path as a record update, so the
                        // record's current values are merged into the finished history.
                        OnFieldsChanged(myActiveRecord, fields.ToArray());
                    }
                    if (myAggregation == Aggregation.TICK)
                    {
                        // no more ticks could come after this code executed
                        myRequestInfo.ClearFieldsWOSnapShotForTick();
                    }
                }
                // Reached only with no request in flight.
                SetState(Constants.OPERATING_STATUS_OK, "OK");
            }

            // The metadata loader marks the bars on every call, also while requests are still
            // pending.
            myMetaDataInfoLoader.MarkBars();

            // Both a timeline change and a full range change are reported; the range parameters
            // are not used for them.
            NotifyTimeSeriesObserversOnTimeLineChange();
            NotifyObservers(DateTime.MinValue, DateTime.MaxValue);

            // The first complete download after a rollover ends the rollover phase, so real-time
            // updates are accepted again.
            if (myBars.Count > 0 && myRolloverEventInProgress)
            {
                myRolloverEventInProgress = false;
            }

        }

        /// <summary>
        /// Tests whether two dates fall in the same bucket. The weekly test compares DayOfYear
        /// minus DayOfWeek, so two dates in different years can compare equal. Monthly and
        /// quarterly compare only the month, so years are not checked.
        /// </summary>
        private bool IsInTheSamePeriod(DateTime pd, DateTime cd)
        {
            if (myAggregation == Aggregation.WEEKLY)
            {
                return (pd.DayOfYear - (int)pd.DayOfWeek) == (cd.DayOfYear - (int)cd.DayOfWeek);
            }
            if (myAggregation == Aggregation.MONTHLY)
            {
                return pd.Month == cd.Month;
            }
            if (myAggregation == Aggregation.QUARTERLY)
            {
                return DateUtils.GetQuarterlyMonth(pd.Month) == DateUtils.GetQuarterlyMonth(cd.Month);
            }
            if (myAggregation == Aggregation.YEARLY)
            {
                return pd.Year == cd.Year;
            }
            return pd == cd;
        }

        /// <summary>
        /// Maps a date to its period key: weekly to the weekly bar day, monthly to the first of the
        /// month, quarterly to the first month of the quarter, yearly to the first of January.
        /// Other aggregations return the date unchanged.
        /// </summary>
        protected DateTime MoveDateToAppropriatePeriod(DateTime date)
        {
            if (myAggregation == Aggregation.WEEKLY)
            {
                // Same weekly rule as in OnStandardBarSet, so static and standard bars meet on one
                // timestamp.
                return DateUtils.GetNextWeekDay(date, WeeklyBarDay);
            }
            else if (myAggregation == Aggregation.MONTHLY)
            {
                return new DateTime(date.Year, date.Month, 1);
            }
            else if (myAggregation == Aggregation.QUARTERLY)
            {
                // For example, 14 May gives 1 April.
                return new DateTime(date.Year, DateUtils.GetQuarterlyMonth(date.Month), 1);
            }
            if (myAggregation == Aggregation.YEARLY)
            {
                return new DateTime(date.Year, 1, 1);
            }
            return date;
        }

        /// <summary>
        /// Handles tick data replies. Without per-field time resolution only the last tick request
        /// (myClientData) is accepted. With it, any registered client id is accepted.
        /// </summary>
        public override void OnFlexTimeAndSales(int clientData, string symbol, FlexData data, bool hasMoreData)
        {
            // A reply passes when it is for the last tick request, or when the exchange has
            // per-field time resolution and the id is still registered.
            if ((clientData != myClientData) && (myExchange.HasTimeResolutionForFields() == false || myRequestInfo.HasClientData(clientData) == false))
            {
                return;
            }

            // The symbol is checked separately, since ids alone are shared across symbols.
            if (symbol.Equals(ServerSymbol) == false)
            {
                return;
            }

            GenericBarData[] bars = data.Bars;
            if (bars.Length > 1 && bars[0].DateTime > bars[bars.Length - 1].DateTime)
            {
                Array.Reverse(bars);
            }

            // A null list is replaced by the new ticks as they arrived.
            if (myBars == null)
            {
                myBars = new List<GenericBarData>(bars);
            }
            else
            {
                // With time resolution each tick carries field timing, so the regular time-keyed
                // merge is used.
                if (myExchange.HasTimeResolutionForFields())
                {
                    OnStandardBarSet(bars);
                }
                else
                {
                    List<GenericBarData> tmp = new List<GenericBarData>(bars.Length + myBars.Count);

                    var lastDt = DateTime.MinValue;
                    var curDt = DateTime.MinValue;

                    // Ticks that share or go back in timestamp are pushed forward 1 ms each, so
                    // every tick keeps a unique, strictly rising time. For example, three ticks at
                    // 10:00:00.000 become .000, .001 and .002.
                    foreach (var newBar in bars)
                    {
                        curDt = newBar.DateTime;
                        if (curDt <= lastDt)
                        {
                            // Each new tick only moves forward from the previous one, so the list
                            // stays strictly ascending.
                            curDt = lastDt + TimeSpan.FromMilliseconds(1);
                            newBar.DateTime = curDt;
                        }
                        lastDt = curDt;
                        tmp.Add(newBar);
                    }

                    // If the new ticks reach or pass the first old tick, the old ticks are
                    // re-stamped in the same way so the whole list stays strictly ascending.
                    if (myBars.Count > 0 && tmp.Count > 0 && tmp[tmp.Count - 1].DateTime >= myBars[0].DateTime)
                    {
                        // For example, new ticks ending at 10:00:00.002 followed by an old first
                        // tick at 10:00:00.001 move that old tick to .003, and later old ticks
                        // shift as needed.
                        foreach (var bar in myBars)
                        {
                            curDt = bar.DateTime;
                            if (curDt <= lastDt)
                            {
                                curDt = lastDt + TimeSpan.FromMilliseconds(1);
                                bar.DateTime = curDt;
                            }
                            lastDt = curDt;
                            tmp.Add(bar);
                        }
                    }
                    else
                    {
                        tmp.AddRange(myBars);
                    }

                    myBars = tmp;
                }
            }

            // With time resolution each field of the request records the batch's newest and oldest
            // times for later paging.
            if (myExchange.HasTimeResolutionForFields() && bars.Length > 0)
            {
                foreach (TimeSeriesField fld in myRequestInfo.GetUpdateFields(clientData))
                {
                    myRequestInfo.UpdateEndDateTime(bars[bars.Length - 1].DateTime, fld);
                    myRequestInfo.UpdateFirstDateTime(bars[0].DateTime, fld);
                }
            }

            // The last packet of a reply releases the id and settles the status.
            if (hasMoreData == false)
            {
                if (myBars.Count > 0)
                {
                    myLastDateTime = myBars[myBars.Count - 1].DateTime;
                }
                myRequestInfo.RemoveClientData(clientData);
                // UpdateStatusAndNotify sets OK only when no request remains.
                UpdateStatusAndNotify();
                // Ticks without time resolution use one request at a time, so the final packet
                // always means OK. With resolution, all parallel requests must finish first.
                if (myExchange.HasTimeResolutionForFields() == false || myRequestInfo.HasPendingRequests() == false)
                {
                    SetState(Constants.OPERATING_STATUS_OK, "Ok");
                }
                NotifyTimeSeriesObserversOnTimeLineChange();
            }
        }

        /// <summary>
        /// An error for the symbol sets the series to ERROR whatever request it belongs to; the
        /// periodicity is not checked.
        /// </summary>
        public override void OnBarsError(string symbol, short periodicity, string errorMessage)
        {
            if (symbol.Equals(ServerSymbol) == false)
            {
                return;
            }
            // The server's message becomes the status description.
            SetState(Constants.OPERATING_STATUS_ERROR, errorMessage);
        }

        /// <summary>
        /// Routes errors for a request of this series. A no-data reply completes the field, a
        /// server timeout schedules a retry after a random delay, and any other error sets the
        /// series to ERROR.
        /// </summary>
        public override void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
        {
            // Errors for ids this series does not own are ignored.
            if (myRequestInfo.HasClientData(clientData) == false)
            {
                return;
            }

            // Every accepted error is also written to the console.
            Console.WriteLine("\t\tMcFlexTimeSeries.onBarsWithClientDataError(DWM) -> errorCode: " + errorCode + ", msg: " + errorMessage);

            // No data ends paging for a field: the tick path has its own handler, bar series mark
            // the field done and continue with the next one.
            if (errorCode == McSession.BarsError_NoDataResponse)
            {
                if (this.myAggregation == Aggregation.TICK)
                {
                    OnNoDataResponseForTick(clientData);
                }
                else
                {
                    // The field is finished for this round and for good, then its id is released.
                    myRequestInfo.MarkCompleteRound(myRequestInfo.GetUpdateField(clientData));
                    myRequestInfo.ApplyComplete(myRequestInfo.GetUpdateField(clientData));
                    myRequestInfo.RemoveClientData(clientData);
                    // Other fields may still need pages, so the next round is started before the
                    // status is decided.
                    RequestMoreDataForRound();
                    // With requests in flight the series stays Downloading; otherwise it becomes
                    // OK when it has bars, and ERROR when it has none.
                    if (myRequestInfo.HasPendingRequests())
                    {
                        SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                    }
                    else if (myBars.Count > 0 || this is McFlexWeatherTimeSeries)
                    {
                        UpdateStatusAndNotify();
                        NotifyTimeSeriesObserversOnTimeLineChange();
                    }
                    else // No Data at All.
                    {
                        UpdateStatusAndNotify();
                        // Re-checked because UpdateStatusAndNotify may have filled bars through
                        // snapshot fields.
                        if (myBars.Count == 0)
                        {
                            SetState(Constants.OPERATING_STATUS_ERROR, "No data");
                        }
                    }
                }
            }
            else
            {
                // A timeout is retried after a random delay; any other error code sets the series
                // to ERROR.
                if (errorCode == McSession.BarsError_ServerTimeout)
                {
                    if (this.myAggregation == Aggregation.TICK)
                    {
                        RequestAgainDataForTick(clientData);
                    }
                    else
                    {
                        RequestAgainDataFor(clientData);
                    }
                }
                else
                {
                    // The server message becomes the status description.
                    SetState(Constants.OPERATING_STATUS_ERROR, errorMessage);
                }
            }
        }

        /// <summary>
        /// A no-data reply for ticks ends the backward tick download. With time resolution only the
        /// fields of that request complete. Without it a single flag marks every tick field
        /// complete.
        /// </summary>
        protected virtual void OnNoDataResponseForTick(int clientData)
        {
            if (myExchange.HasTimeResolutionForFields())
            {
                foreach (TimeSeriesField trequestInfo in myRequestInfo.GetUpdateFields(clientData))
                {
                    myRequestInfo.MarkCompleteRound(trequestInfo);
                    myRequestInfo.ApplyComplete(trequestInfo);
                }
                myRequestInfo.RemoveClientData(clientData);
            }
            else
            {
                myIsTickComplete = true;
            }
            // The parser information attached to the id is no longer needed.
            FlexDataParser.RemoveAdditionalParsingInformation(clientData);

            // Without time resolution one reply ends the download; with it every parallel request
            // must have finished.
            if (myExchange.HasTimeResolutionForFields() == false || myRequestInfo.HasPendingRequests() == false)
            {
                if (myBars.Count > 0)
                {
                    SetState(Constants.OPERATING_STATUS_OK, "OK");
                }
                else
                {
                    SetState(Constants.OPERATING_STATUS_ERROR, "No Data");
                }
            }
            // Also pushes pending snapshot fields and notifies observers; when the status is
            // already set, SetState does nothing.
            UpdateStatusAndNotify();
        }

        /// <summary>
        /// Rebuilds all field tables from the exchange. This order is required: myFields and the
        /// bar updaters first, then the default fields, then myRequestInfo (which needs
        /// mySpecialDefaultField), then the reference field and the helper list.
        /// </summary>
        private void UpdateFields()
        {
            // Fields for this aggregation; the tick flag selects the exchange's tick field set.
            myTSFields = myExchange.GetTimeSeriesFields(this.myAggregation == Aggregation.TICK);
            // The intraday field list is the base of myFields for every aggregation.
            TimeSeriesField[] intradayFields = myExchange.GetTimeSeriesFields(true);
            // If the exchange has no intraday fields, the series cannot request anything. The
            // error status is posted rather than set, because this runs from the constructor
            // before listeners are attached.
            if (intradayFields.Length == 0)
            {
                MessageQueuePoster.Post(new Action<int, string>(SetState), Constants.OPERATING_STATUS_ERROR, "No fields found");
                return;
            }

            // A mutable copy, so the symbol column can be added or removed.
            var flds = new List<TimeSeriesField>(intradayFields);
            // The symbol column is looked up by name; when it does not exist, the field lists are
            // left as they are.
            TimeSeriesField symbolField = FlexDictionaryManager.Instance.GetTimeSeriesFieldFor("symbol");
            if (symbolField != null)
            {
                // The symbol column is kept only for daily-and-larger charts of '%' symbols on
                // CME. Everywhere else it is removed.
                if (Aggregation.IsDailyAndLarger(myAggregation) && mySymbol.StartsWith("%"))
                {
                    if (flds.Contains(symbolField) == false && myExchange.Name.ToUpperInvariant() == "CME")
                    {
                        flds.Add(symbolField);
                    }
                }
                else
                {
                    if (flds.Contains(symbolField))
                    {
                        flds.Remove(symbolField);
                    }
                }
            }
            // defaultDoubleField sits in front before sorting. myFields[1] below is used as the
            // last-resort default, so with this placeholder there must be at least one real field.
            flds.Insert(0, StandardFields.defaultDoubleField);
            // myFields is still in exchange order here and is sorted only at the end of this
            // method.
            myFields = flds.ToArray();

            // The same exchange call as the intraday list, so requests are made for the same
            // fields that myFields was built from.
            myTickFields = myExchange.GetTimeSeriesFields(true);
            // Updaters are rebuilt from scratch and all share one adapter instance.
            myPredefineBarUpdaters.Clear();
            // One adapter for every predefined updater, reading the live series.
            FlexBarDataSupplierConsumer supplierConsumer = new FlexBarDataSupplierConsumer(this);
            List<SpecialTimeSeriesField> specFields = new List<SpecialTimeSeriesField>();
            foreach (TimeSeriesField tsField in myTickFields)
            {
                if (tsField.IsSpecialField)
                {
                    specFields.Add((SpecialTimeSeriesField)tsField);
                }

                // Each tick field gets its own updater, chosen in this priority: the configured
                // updater, then cumulative delta, then a flexible composite, then the default
                // updater.
                if (FlexDictionaryManager.Instance.HasBarUpdateAdditionalInfoFor(tsField))
                {
                    McFlexDefaultBarUpdater barUpdater = (McFlexDefaultBarUpdater)FlexDictionaryManager.Instance.GetBarUpdateAdditionalInfoFor(tsField).CreateBarUpdater(supplierConsumer, myExchange);
                    myPredefineBarUpdaters[tsField] = barUpdater;
                }
                else if (myExchange.GetFieldAggregationType(tsField) == TimeSeriesField.EAggregationType.CUMULATIVE)
                {
                    myPredefineBarUpdaters[tsField] = new CumulativeDeltaBarUpdater(supplierConsumer, myExchange);
                }
                else if (myExchange.HasAggregationTypeFor(tsField) && TimeSeriesField.IsFlexibleAggregation(myExchange.GetFieldAggregationType(tsField)))
                {
                    myPredefineBarUpdaters[tsField] = DefaultCompositeBarUpdater.CreateFlexibleCompositeBarUpdater(tsField, myExchange.GetFieldAggregationType(tsField), supplierConsumer, myExchange);
                }
                else
                {
                    myPredefineBarUpdaters[tsField] = CreateDefaultBarUpdater(myExchange, supplierConsumer);
                }
            }

            // Records which additional fields each field brings along, from parser extras and, for
            // semi-flex series, from hybrid extras.
            foreach (TimeSeriesField fld2 in myFields)
            {
                if (FlexDictionaryManager.Instance.HasParserAdditionalInfoFor(myExchange.Name, fld2))
                {
                    var bulkInfo = FlexDictionaryManager.Instance.GetParserAdditionalInfoFor(myExchange.Name, fld2).AdditionalFields;
                    foreach (TimeSeriesField pair in bulkInfo)
                    {
                        myAdditionalFields[pair] = fld2;
                    }
                }

                // Hybrid extras apply only to semi-flex series on exchanges that define them.
                if ((this is McSemiFlexTimeSeries) && myExchange.HasFlexHybridAdditionalInfo() && myExchange.FlexHybridAdditionalInfo.HasAdditionalFields(fld2))
                {
                    foreach (TimeSeriesField addField in myExchange.FlexHybridAdditionalInfo.GetAdditionalFields(fld2))
                    {
                        myAdditionalFields[addField] = fld2;
                    }
                }

            }

            // Compound fields collected above, still unsorted.
            mySpecialFields = specFields.ToArray();
            // Only tick series need the field set used for snapshot and update tracking.
            if (myAggregation == Aggregation.TICK)
            {
                myTickFieldsSet = new HashSet<TimeSeriesField>();
                myTickFieldsSet.UnionWith(myTickFields);
            }
            mySpecialDefaultField = ResolveSpecialDefaultTimeSeriesField();
            // For bar charts the special default must be a compound (special) field. Otherwise the
            // first special tick field is used if one exists.
            if (mySpecialDefaultField == null || (this.myAggregation != Aggregation.TICK && mySpecialDefaultField.IsSpecialField == false))
            {
                if (myTickFields.Length > 0)
                {
                    mySpecialDefaultField = null;
                    foreach (TimeSeriesField field in myTickFields)
                    {
                        if (field.IsSpecialField)
                        {
                            mySpecialDefaultField = field;
                            break;
                        }
                    }
                }
            }
            // The usual default must be a plain field, so a compound default is replaced by its
            // default child.
            myUsualDefaultField = ResolveDefaultTimeSeriesField();
            if (myUsualDefaultField == null)
            {
                // myFields is not sorted yet, so index 1 is the first exchange field after the
                // placeholder.
                myUsualDefaultField = mySpecialDefaultField != null && mySpecialDefaultField.IsSpecialField ? ((SpecialTimeSeriesField)mySpecialDefaultField).DefaultChildField : myFields[1];
            }
            else if (myUsualDefaultField.IsSpecialField)
            {
                myUsualDefaultField = ((SpecialTimeSeriesField)myUsualDefaultField).DefaultChildField;
            }

            // With no special field at all, a flexible field containing the usual default is
            // preferred. As a last resort the usual default is used itself.
            if (mySpecialDefaultField == null)
            {
                // Flexible fields are cast to FlexibleTimeSeriesField; the first one containing
                // the usual default becomes the special default.
                TimeSeriesField temp = myTickFields.Where(fld => TimeSeriesField.IsFlexibleAggregation(myExchange.GetFieldAggregationType(fld)) && ((FlexibleTimeSeriesField)fld).ContainsChild(myUsualDefaultField)).FirstOrDefault();
                mySpecialDefaultField = temp != null ? temp : myUsualDefaultField;
            }

            // Request tracking starts with every tick field and the requested end time; the
            // special default must be set before DefaultField is assigned.
            myRequestInfo = CreateRequestInformation(myTickFields, RequestedEndTime);
            myRequestInfo.DefaultField = mySpecialDefaultField;

            // An unresolved reference field becomes the exchange default for this symbol.
            if (myTimeSeriesReferenceField == null)
            {
                myTimeSeriesReferenceField = ResolveDefaultTimeSeriesTimeReferenceField();
            }
            else
            {
                // A requested reference field the exchange does not offer is replaced by the
                // exchange default.
                TimeSeriesField[] fields = myExchange.AllTimeSeriesReferenceFields;
                bool fldFound = false;
                foreach (TimeSeriesField field in fields)
                {
                    if (field.InternalName.Equals(myTimeSeriesReferenceField.InternalName))
                    {
                        fldFound = true;
                        break;
                    }
                }
                if (!fldFound)
                {
                    // The symbol can change the default, so it is passed along.
                    myTimeSeriesReferenceField = myExchange.GetDefaultTimeSeriesTimeReferenceField(mySymbol);
                }
            }

            IComparer<TimeSeriesField> comp = new TimeSeriesFieldComparer();
            // Sorting by InternalName makes FindFieldByName and the helper list follow name order.
            Array.Sort(myFields, comp);
            TimeSeriesField[] mappedFields = mySpecialFields;
            // mappedFields is the same array as mySpecialFields, so this sorts mySpecialFields in
            // place. specialDefaultField is then added at index 0.
            Array.Sort(mappedFields, comp);
            if (mySpecialFields.Length > 0)
            {
                // One extra slot holds the specialDefaultField placeholder at index 0.
                SpecialTimeSeriesField[] newFields = new SpecialTimeSeriesField[mySpecialFields.Length + 1];
                newFields[0] = StandardFields.specialDefaultField;
                Array.Copy(mySpecialFields, 0, newFields, 1, mySpecialFields.Length);
                mySpecialFields = newFields;
            }

            // Standard tick fields that hybrid extras add, collected without duplicates.
            HashSet<TimeSeriesField> tickFldWOSnaps = new HashSet<TimeSeriesField>();
            // Metadata fields are shown on bar charts only.
            TimeSeriesField[] additFlds = this.myAggregation != Aggregation.TICK ? myMetaDataInfoLoader.Fields : new TimeSeriesField[0];

            List<TimeSeriesField> helpers = new List<TimeSeriesField>();
            // Builds the list of fields shown to charts. Fields mapped to close, and compound
            // fields, are expanded into their child or mapped fields for bar charts. For tick
            // charts they stay whole unless children map.
            for (int fldInd = 0; fldInd < myFields.Length; fldInd++)
            {
                // Fields mapped to close appear as close, or, for compound fields on bar charts,
                // as each child or its mapped field.
                if (myFields[fldInd].MappedToField == StandardFields.close)
                {
                    if (myFields[fldInd].IsSpecialField && this.myAggregation != Aggregation.TICK)
                    {
                        TimeSeriesField[] children = ((SpecialTimeSeriesField)myFields[fldInd]).Children;
                        foreach (TimeSeriesField fld in children)
                        {
                            helpers.Add(fld.MappedToField != null ? fld.MappedToField : fld);
                        }
                    }
                    else
                    {
                        helpers.Add(StandardFields.close);
                    }
                }
                else if (myFields[fldInd].IsSpecialField)
                {
                    // Compound fields not mapped to close: a mapped parent or mapped default child
                    // shows as that one field; otherwise tick charts show mapped children or the
                    // whole field, and bar charts show every child.
                    if (myFields[fldInd].MappedToField != null)
                    {
                        helpers.Add(myFields[fldInd].MappedToField);
                    }
                    else if (((SpecialTimeSeriesField)myFields[fldInd]).DefaultChildField.MappedToField != null)
                    {
                        helpers.Add(((SpecialTimeSeriesField)myFields[fldInd]).DefaultChildField.MappedToField);
                    }
                    else if (this.myAggregation == Aggregation.TICK)
                    {
                        // Stays false when no child is mapped, and then the compound field is
                        // listed as a whole.
                        var has = false;
                        foreach (var child in ((SpecialTimeSeriesField)myFields[fldInd]).Children)
                        {
                            if (child.MappedToField != null)
                            {
                                helpers.Add(child.MappedToField);
                                has = true;
                            }
                        }
                        if (!has)
                        {
                            helpers.Add(myFields[fldInd]);
                        }
                    }
                    else
                    {
                        TimeSeriesField[] children = ((SpecialTimeSeriesField)myFields[fldInd]).Children;
                        foreach (TimeSeriesField fld in children)
                        {
                            helpers.Add(fld.MappedToField != null ? fld.MappedToField : fld);
                        }
                    }
                }
                else
                {
                    // Plain fields appear under the standard field they map to, or as themselves.
                    helpers.Add(myFields[fldInd].MappedToField != null ? myFields[fldInd].MappedToField : myFields[fldInd]);
                }

                // Hybrid extras may add standard tick fields for each field; they are appended
                // after the loop.
                if (this.myAggregation == Aggregation.TICK && myExchange.HasFlexHybridAdditionalInfo())
                {
                    FlexHybridAdditionalInfo info = myExchange.FlexHybridAdditionalInfo;
                    if (info.HasStandardTickFieldsToAdd(myFields[fldInd]))
                    {
                        tickFldWOSnaps.UnionWith(info.GetStandardTickFieldsToAdd(myFields[fldInd]));
                    }
                }

            }

            // Appended only for tick charts.
            if ((this.myAggregation == Aggregation.TICK) && tickFldWOSnaps.Count > 0)
            {
                helpers.AddRange(tickFldWOSnaps);
            }

            // Metadata fields are appended after the exchange fields.
            if (additFlds.Length > 0 && this.myAggregation != Aggregation.TICK)
            {
                helpers.AddRange(additFlds);
            }

            // Flexible fields are flattened into their children except on exchanges whose name
            // ends in "AggKPLR". The list is iterated over a copy because it is changed inside the
            // loop.
            if (!myExchange.Name.EndsWith("AggKPLR"))
            {
                foreach (TimeSeriesField fld in new List<TimeSeriesField>(helpers))
                {
                    if (fld is FlexibleTimeSeriesField)
                    {
                        helpers.Remove(fld);
                        foreach (TimeSeriesField child in ((FlexibleTimeSeriesField)fld).Children)
                        {
                            helpers.Add(child);
                        }
                    }
                }
            }
            // The finished list is what charts see through TimeSeriesFields.
            myHelperFields = helpers.ToArray();
        }

        /// <summary>
        /// Subclasses may supply another updater for fields without special handling.
        /// </summary>
        internal virtual BarUpdater CreateDefaultBarUpdater(FlexExchange flexExchange, FlexBarDataSupplierConsumer flexSupplierConsumer)
        {
            return new McFlexDefaultBarUpdater(flexSupplierConsumer, flexExchange);
        }

        /// <summary>
        /// Subclasses may supply their own tracker. The base returns it without calling Initialize,
        /// so myAdditionalFieldsBoundTo stays empty unless a subclass fills it.
        /// </summary>
        protected virtual RequestInformation CreateRequestInformation(TimeSeriesField[] fields, DateTime endTime)
        {
            return new RequestInformation(this, fields, endTime);
        }

        /// <summary>
        /// Overridable so subclasses can choose another default reference field.
        /// </summary>
        protected virtual TimeSeriesField ResolveDefaultTimeSeriesTimeReferenceField()
        {
            return myExchange.GetDefaultTimeSeriesTimeReferenceField(mySymbol);
        }

        /// <summary>
        /// The exchange's special default may depend on the symbol.
        /// </summary>
        protected TimeSeriesField ResolveSpecialDefaultTimeSeriesField()
        {
            return myExchange.GetSpecialDefaultField(mySymbol);
        }

        /// <summary>
        /// The exchange's usual default field.
        /// </summary>
        protected TimeSeriesField ResolveDefaultTimeSeriesField()
        {
            return myExchange.GetDefaultField();
        }

        /// <summary>
        /// Starts or resumes download. Real requests are sent only after the first record update
        /// (myFirstRecordUpdateReceived). Before that, only the active record is created, and
        /// PreRealTimeUpdate calls this again later.
        /// </summary>
        internal void SendRequest(bool createRecord)
        {
            // After the last Dispose the session is null and nothing is sent.
            if (mySession == null)
            {
                return;
            }

            // Semi-flex series keep their status until they actually send.
            if (!(this is McSemiFlexTimeSeries))
            {
                SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
            }

            // Only the first call, from the constructor, creates the record.
            if (createRecord)
            {
                CreateActiveRecord();
            }

            // Before the first record update only the record exists; PreRealTimeUpdate calls this
            // again with createRecord false.
            if (myFirstRecordUpdateReceived)
            {
                // Session hours and trading days must be known before any history reply is merged.
                UpdateSessionData();

                // Subclasses that implement IFinalizeTSInitialization take over the request logic
                // completely.
                if (this is IFinalizeTSInitialization iFinalizeTSInitialization)
                {
                    iFinalizeTSInitialization.FinalizeTimeSeriesInitialization();
                }
                else if (this.myAggregation == Aggregation.TICK)
                {
                    SendTickRequest();
                }
                else if (this is McSemiFlexTimeSeries)
                {
                    // Without requested fields there is nothing to download, so the status goes
                    // straight to OK.
                    if (myRequestInfo.myRequestedFields.Count == 0)
                    {
                        SetState(Constants.OPERATING_STATUS_OK, "OK");
                    }

                    // Iterates over a copy, because setting Field can add to the requested set.
                    foreach (TimeSeriesField fld in new HashSet<TimeSeriesField>(myRequestInfo.myRequestedFields))
                    {
                        myRequestInfo.Field = fld;
                        SendHistoryRequest(myRequestInfo);
                    }
                }
                else
                {
                    // Send History Request
                    while (myRequestInfo.myCurrentRequests.Count < BATCH_SIZE)
                    {
                        // Sends for the current Field, then picks the next eligible field; the
                        // loop stops at BATCH_SIZE in flight or when no field is left. For
                        // example, three requested fields give three requests.
                        SendHistoryRequest(myRequestInfo);
                        if (myRequestInfo.myCurrentRequests.Count >= BATCH_SIZE)
                        {
                            break;
                        }
                        else
                        {
                            if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs the record's exchange, so it does nothing before the first record update.
        /// </summary>
        private void UpdateSessionData()
        {
            if (!myFirstRecordUpdateReceived)
            {
                return;
            }
            InitializeFlexSession();
            InitializeTradingDayChecker();
        }

        /// <summary>
        /// Session hours come from the record's exchange. Without an entry, DummySession is used,
        /// and IsInSession checks compare against that object.
        /// </summary>
        protected virtual void InitializeFlexSession()
        {
            // The record's exchange name chooses the session table.
            string mainExchange = (string)myActiveRecord.ReadField(StandardActiveFields.EXCHANGE);

            // Returns null for an exchange without an entry, handled below.
            mySessionData = FlexDictionaryManager.Instance.GetFlexSessionFor(mainExchange);
            if (mySessionData == null)
            {
                mySessionData = FlexSession.DummySession;
            }

            // With valid symbol information a session built from that information replaces the
            // table entry, and its current trading day is taken from the record.
            if (FlexDictionaryManager.TryToBreakLegacySymbols)
            {
                if (myMetaDataInfoLoader.SymbolInfoArrived && myMetaDataInfoLoader.SymbolInfo.SymbolInfoValid)
                {
                    mySessionData = new FlexSession("hybridFlex", "hybridFlex", myMetaDataInfoLoader.SymbolInfo);
                    mySessionData.SetCurrentTradingDay((DateTime)myActiveRecord.ReadField(StandardActiveFields.CURRENT_TRADING_DATE));
                }
            }
        }

        /// <summary>
        /// mySessionData is never null here, since InitializeFlexSession falls back to
        /// DummySession.
        /// </summary>
        protected void InitializeTradingDayChecker()
        {
            myTradingDayChecker = new TradingDayChecker(mySessionData.GetDayMap());
        }

        /// <summary>
        /// Attaches this series to the symbol's active record once; the record's updates drive the
        /// download.
        /// </summary>
        private void CreateActiveRecord()
        {
            // An existing record is kept, for example on reconnect.
            if (myActiveRecord == null)
            {
                myFirstRecordUpdateReceived = false;
                myActiveRecord = mySession.GetActiveRecordFor(new RawSymbolName(mySymbol));
                myActiveRecord.AddActiveRecordListener(this);
                // The expired flag decides, together with the status and category checks below,
                // whether an immediate snapshot is needed.
                object isExpired = myActiveRecord.ReadField(StandardActiveFields.EXPIRED);
                // A snapshot is requested straight away when the record is already loaded with a
                // category, or is expired. In that case no fresh update would otherwise arrive to
                // trigger the history download.
                if ((myActiveRecord.Status == Constants.OPERATING_STATUS_OK && myActiveRecord.ReadIntField(StandardActiveFields.CATEGORY) != int.MinValue) || isExpired != null && (bool)isExpired)
                {
                    mySession.SendPacketToServer(FormSnapshotRequestPacket());
                }
            }
        }

        /// <summary>
        /// Detaches before disposing, so no further updates reach this series.
        /// </summary>
        private void DisposeActiveRecord()
        {
            if (myActiveRecord != null)
            {
                myActiveRecord.RemoveActiveRecordListener(this);
                myActiveRecord.Dispose();
                myActiveRecord = null;
            }
        }

        /// <summary>
        /// Subclasses may send a different symbol to the server; replies are matched against this
        /// name.
        /// </summary>
        protected internal virtual string ServerSymbol
        {
            get
            {
                return mySymbol;
            }
        }

        /// <summary>
        /// Builds the snapshot request: three fixed leading bytes, then the server symbol as a
        /// byte-length-prefixed string. The layout must match what the server parses.
        /// </summary>
        private byte[] FormSnapshotRequestPacket()
        {
            MemoryStream memoryStream = new MemoryStream();
            NetworkBinaryWriter os = new NetworkBinaryWriter(memoryStream);
            try
            {
                ((BinaryWriter)os).Write((byte)50);
                ((BinaryWriter)os).Write((byte)0);
                ((BinaryWriter)os).Write((byte)1);
                // The length prefix is one byte.
                IOHelpers.writeByteEncodedPascalString(os, ServerSymbol);
                os.Flush();
                os.Close();
                return memoryStream.ToArray();
            }
            catch (IOException e)
            {
                // IO failures are rethrown as a general exception carrying the original text.
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// True when a bar series lacks a value for the field; compound fields check their first
        /// child. Tick series always answer false.
        /// </summary>
        private bool ShouldRequestFor(TimeSeriesField field, GenericBarData bar)
        {
            if (myAggregation != Aggregation.TICK)
            {
                // Plain fields are checked directly.
                if (!field.IsSpecialField)
                {
                    return !bar.ContainsValueFor(field);
                }
                else
                {
                    return !bar.ContainsValueFor((((SpecialTimeSeriesField)field).Children)[0]);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Requests more history for the tick field that owns field. A child of a special or
        /// flexible field resolves to its parent. It does nothing before the first record update,
        /// and does nothing for static fields outside daily charts unless the status is OK.
        /// </summary>
        internal void RequestMoreDataFor(TimeSeriesField field, bool isForward = false)
        {
            // Static fields on non-daily charts are requested only when the series is OK, because
            // they are merged against session data that must be ready.
            if (!myFirstRecordUpdateReceived || (field.StaticField && myAggregation != Aggregation.DAILY && myStatus != Constants.OPERATING_STATUS_OK))
            {
                return;
            }

            // The tick field that owns field; requests are only made for tick fields.
            TimeSeriesField selectedTickField = null;
            if (field.IsSpecialField)
            {
                selectedTickField = field;
            }
            else
            {
                // The first tick field that is field itself, its compound parent, or a flexible
                // field containing it is used.
                foreach (TimeSeriesField tickField in myTickFields)
                {
                    if ((tickField.IsSpecialField && ((SpecialTimeSeriesField)tickField).IsParent(field)) || (TimeSeriesField.IsFlexibleAggregation(myExchange.GetFieldAggregationType(tickField)) && ((FlexibleTimeSeriesField)tickField).ContainsChild(field)))
                    {
                        selectedTickField = tickField;
                        break;
                    }
                    else if (tickField == field)
                    {
                        selectedTickField = field;
                        break;
                    }
                }
            }
            if (selectedTickField != null)
            {
                // Setting Field registers the field and its tracking entries if needed.
                myRequestInfo.Field = selectedTickField;

                // Forward requests fetch newer data; the else branch pages backward.
                if (isForward)
                {
                    if (myRequestInfo.IsFutureComplete(selectedTickField) || myRequestInfo.HasPendingRequestFor(selectedTickField))
                    {
                        return; // No need to get it former
                    }

                    // Nothing is sent once the whole series is complete.
                    if (!myRequestInfo.Complete)
                    {
                        SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                        myRequestInfo.ResetRoundField(selectedTickField);
                        SendForwardRequest(myRequestInfo, selectedTickField);
                    }
                }
                else
                {
                    // A field is skipped when it is already complete, already in flight, or
                    // rejected by SkipField. This keeps repeated iterator reads from flooding the
                    // server.
                    if (myRequestInfo.IsComplete(selectedTickField) || myRequestInfo.HasPendingRequestFor(selectedTickField) || myRequestInfo.SkipField(selectedTickField))
                    {
                        return; // No need to get it former
                    }
                    if (!myRequestInfo.Complete)
                    {
                        SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                        myRequestInfo.ResetRoundField(selectedTickField);
                        SendHistoryRequest(myRequestInfo, selectedTickField);
                    }
                }
            }
        }

        /// <summary>
        /// Retry after a server timeout. The delay is random in [myBeginNumber, myEndNumber)
        /// seconds, 10 to 30 by default, so many series that time out together do not retry in the
        /// same instant.
        /// </summary>
        protected void RequestAgainDataFor(int oldClientData)
        {
            SynchronizedTimer.DefaultTimer.AddListener(new ReRequestDataHalper(this, oldClientData), (long)(RandomNumber * 1000));
        }

        /// <summary>
        /// Tick variant of the retry, using the same random delay.
        /// </summary>
        protected internal virtual void RequestAgainDataForTick(int oldClientData)
        {
            SynchronizedTimer.DefaultTimer.AddListener(new ReRequestTickDataHelper(this, oldClientData), (long)(RandomNumber * 1000));
        }

        /// <summary>
        /// Delay in seconds, uniformly in [myBeginNumber, myEndNumber).
        /// </summary>
        private double RandomNumber
        {
            get
            {
                // For example, begin 10, end 30 and NextDouble 0.25 give 10 + 0.25*20 = 15
                // seconds.
                return myBeginNumber + ((myRndNumGen.NextDouble() * (myEndNumber - myBeginNumber)));
            }
        }

        /// <summary>
        /// Pages older data for every field that still has some: ticks send one tick request, bar
        /// series start a new round.
        /// </summary>
        private void RequestMoreData()
        {
            if (myAggregation == Aggregation.TICK)
            {
                // Complete tick history needs no further request.
                if (Complete)
                {
                    return;
                }
                SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                SendTickRequest();
            }
            else
            {
                // Each field's round flag is reset to its overall completion, so only unfinished
                // fields are eligible.
                myRequestInfo.ResetRound();
                // Send History Request
                if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                {
                    return;
                }

                // Semi-flex series keep their status here.
                if (!(this is McSemiFlexTimeSeries))
                {
                    SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                }

                // The fundamental-data hybrid subclass sends one request per call.
                if (this is McFunDataHybridFlexTimeSeries)
                {
                    SendHistoryRequest(myRequestInfo);
                }
                else
                {
                    // Same batch loop as in SendRequest.
                    while (myRequestInfo.myCurrentRequests.Count < BATCH_SIZE)
                    {
                        SendHistoryRequest(myRequestInfo);
                        if (myRequestInfo.myCurrentRequests.Count >= BATCH_SIZE)
                        {
                            break;
                        }
                        else
                        {
                            if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like RequestMoreData, but only the listed fields are reset for the new round.
        /// </summary>
        private void RequestMoreDataFor(List<TimeSeriesField> fields)
        {
            if (myAggregation == Aggregation.TICK)
            {
                if (Complete)
                {
                    return;
                }
                SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                SendTickRequest();
            }
            else
            {
                // Every listed field must already have a completion entry, or the dictionary
                // lookup throws.
                myRequestInfo.ResetRoundForFields(fields);
                if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                {
                    return;
                }
                if (!(this is McSemiFlexTimeSeries))
                {
                    SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                }

                if (this is McFunDataHybridFlexTimeSeries)
                {
                    SendHistoryRequest(myRequestInfo);
                }
                else
                {
                    while (myRequestInfo.myCurrentRequests.Count < BATCH_SIZE)
                    {
                        SendHistoryRequest(myRequestInfo);
                        if (myRequestInfo.myCurrentRequests.Count >= BATCH_SIZE)
                        {
                            break;
                        }
                        else
                        {
                            if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Continues paging only after the current field finished its round. Otherwise the reply
        /// for that field is still awaited.
        /// </summary>
        protected void RequestMoreDataForRound()
        {
            // Tick series go straight to the next tick request unless complete.
            if (myAggregation == Aggregation.TICK)
            {
                if (Complete)
                {
                    return;
                }
                SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                SendTickRequest();
            }
            else
            {
                // Field is the most recently selected field; while its round is open its reply is
                // still awaited.
                if (myRequestInfo.IsCompleteRound(myRequestInfo.Field))
                {
                    if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                    {
                        return;
                    }

                    // Send History Request
                    SetState(Constants.OPERATING_STATUS_DOWNLOADING, "Downloading");
                    while (myRequestInfo.myCurrentRequests.Count < BATCH_SIZE)
                    {
                        SendHistoryRequest(myRequestInfo);
                        if (myRequestInfo.myCurrentRequests.Count >= BATCH_SIZE)
                        {
                            break;
                        }
                        else
                        {
                            if (!myRequestInfo.UseDefaultOrSearchAnotherAppropriateFieldForRound())
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With time resolution, one tick request goes out per resolution group, and only while
        /// that group's first field is incomplete. Otherwise one request covers all requested
        /// fields.
        /// </summary>
        protected virtual void SendTickRequest()
        {
            // Chooses between one request per time-resolution group and one request for all
            // fields.
            if (this.myExchange.HasTimeResolutionForFields())
            {
                // Each group is a set of fields sharing one interval type.
                foreach (FlexEnum.FieldTimeResolution timeResolution in myExchange.FieldsTimeResolutionSet)
                {
                    var tickFields = myExchange.GetFieldsForTimeResolution(timeResolution);
                    // Hook that runs for every group, also for groups that end up not being
                    // requested.
                    PreSendTickRequestProcessing(timeResolution, tickFields);

                    // Each request writes a new myClientData (SendTickRequest assigns it), so the
                    // fields are registered after the send with the id just used.
                    if (myRequestInfo.IsComplete(tickFields.First()) == false)
                    {
                        SendTickRequest(tickFields, timeResolution);
                        foreach (var fld in tickFields)
                        {
                            myRequestInfo.ApplyClientData(myClientData, fld);
                        }
                    }
                }
            }
            else
            {
                // Without time resolution all requested fields share one request and one id.
                if (myRequestInfo.myRequestedFields.Count > 0)
                {
                    SendTickRequest(myRequestInfo.myRequestedFields, FlexEnum.FieldTimeResolution.none);
                    foreach (var fld in myRequestInfo.myRequestedFields)
                    {
                        myRequestInfo.ApplyClientData(myClientData, fld);
                    }
                }
                else
                {
                    // Nothing is sent, and the status stays as it was.
                    logger.warn("No requested tick fields for " + mySymbol);
                }
            }
        }

        /// <summary>
        /// Builds the tick request packet. The field order written to the stream is fixed, and the
        /// server parses by position.
        /// </summary>
        protected void SendTickRequest(HashSet<TimeSeriesField> tickFields, FlexEnum.FieldTimeResolution timeResolution)
        {
            // Builds and sends one tick request for the given fields. A new client id is taken
            // each time and stored in myClientData.
            try
            {
                // The packet is built in memory and sent as one byte array.
                MemoryStream ms = new MemoryStream();
                NetworkBinaryWriter os = new NetworkBinaryWriter(ms);
                ((BinaryWriter)os).Write((byte)69);


                // The id is stored in myClientData before anything else, since the hooks and the
                // caller read it.
                myClientData = McSession.GetAndIncrementClientData();
                // A custom bar factory must be registered for the id before the reply can be
                // parsed.
                SetBarDataFactoryForFlexDataParser(myClientData);
                // The id follows the message byte.
                os.Write(myClientData);

                // The symbol follows the id as a byte-length-prefixed string.
                IOHelpers.writeByteEncodedPascalString(os, ServerSymbol);

                // Hook for subclasses to register the id in the tracker before the end time is
                // read.
                UpdateRequestInfoClientDataForTickRequest(myClientData, tickFields, myRequestInfo);
                // An unbounded end falls back to the requested end time.
                DateTime endDateTime = ExtractEndDateTimeForCurrentTickRequest(tickFields, myRequestInfo);
                // Both MinValue and MaxValue count as unbounded.
                if (endDateTime == DateTime.MinValue || endDateTime == DateTime.MaxValue)
                {
                    endDateTime = RequestedEndTime;
                }

                // From protocol 285 on, time fields are 64-bit epoch seconds. Older servers take
                // 32-bit values in their own encoding. The zero placeholder before the end time
                // must match that width.
                if (McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_285))
                {
                    os.Write(0L);
                }
                else
                {
                    os.Write(0);
                }
                // The end time uses the same width as the placeholder, and MinValue is written as
                // 0.
                if (McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_285))
                {
                    // timestamp
                    os.Write(endDateTime != DateTime.MinValue ? IOHelpers.GetEpochSeconds(endDateTime) : 0L);
                }
                else
                {
                    os.Write(endDateTime != DateTime.MinValue ? IOHelpers.ConvertTime(endDateTime) : 0);
                }

                if (logger.DebugEnabled)
                {
                    logger.debug("sendTickRequest() -> symbol: " + StringUtility.ShortSymbol(mySymbol) + ", clientData: " + myClientData + ", endTime: " + endDateTime + ", TIMESERIESREF: " + myTimeSeriesReferenceField.InternalName + ", fldTimeRes: " + timeResolution);
                }

                Dictionary<string, string> parms = new Dictionary<string, string>();

                FlexDictionaryManager manager = FlexDictionaryManager.Instance;

                // The tick count is the requested count, or 1200 when none was given.
                parms["NTICS"] = Convert.ToString(RequestedNBars <= 0 ? ourDefaultTickRequestSize : RequestedNBars);

                // Column names are joined with commas; static fields are left out.
                var columns = new StringBuilder();
                foreach (TimeSeriesField tickField in tickFields)
                {
                    // Parser extras for a field are attached to the id so the parser can read the
                    // extra columns.
                    if (manager.HasParserAdditionalInfoFor(myExchange.Name, tickField))
                    {
                        FlexParserAdditionalInfo additionalInfo = manager.GetParserAdditionalInfoFor(myExchange.Name, tickField);
                        FlexDataParser.AppendTickAdditionalParsingInformation(myClientData, additionalInfo);
                    }
                    // Static fields are still passed to the parser extras above but are never
                    // requested as columns.
                    if (!tickField.StaticField)
                        columns.Append(tickField.RealInternalName).Append(',');
                }
                // Drops the trailing comma.
                if (columns.Length > 0)
                    columns.Remove(columns.Length - 1, 1);

                // Column lists longer than 255 characters are split into chunks of up to 255 under
                // the keys COLUMNS1, COLUMNS2 and so on. All are written with the key name
                // "COLUMNS", and the numbered suffix only keeps them distinct in the dictionary.
                // For example, 600 characters become 255 + 255 + 90.
                if (columns.Length > 255)
                {
                    string remainingColumns = columns.ToString();
                    
                    int i = 0;
                    do
                    {
                        var lenTemp = remainingColumns.Length > 255 ? 255 : remainingColumns.Length;
                        parms["COLUMNS" + (++i)] = remainingColumns.Substring(0, lenTemp);
                        remainingColumns = remainingColumns.Substring(lenTemp, remainingColumns.Length - lenTemp);
                    } while (remainingColumns.Length > 0);
                }
                else
                    parms["COLUMNS"] = columns.ToString();

                // Byte order and flex mode are fixed for tick requests.
                parms["BYTEORDER"] = "big";
                parms["FLEX"] = "T";

                // The reference field decides which time the server puts on each tick.
                parms["TIMESERIESREF"] = myTimeSeriesReferenceField.InternalName;

                // Groups with an interval code ask the server to filter by that interval type.
                if (!string.IsNullOrEmpty(timeResolution.myTimeResCode))
                {
                    parms["FILTERS"] = "INTERVAL_TYPE=" + timeResolution.myTimeResCode;
                }
                // Subclass options are added before the tick condition filter, so the filter can
                // replace them.
                addRequestOptions(parms);
                // The tick condition filter may add its own parameters.
                ApplyFilterToTickRequest(parms, timeResolution);

                // The parameter count is written as a 16-bit value before the pairs.
                os.Write((short)parms.Count);
                foreach (KeyValuePair<string, string> entry in parms)
                {
                    // Numbered column chunks are written with the plain key COLUMNS.
                    IOHelpers.writeByteEncodedPascalString(os, entry.Key.StartsWith("COLUMNS") ? "COLUMNS" : entry.Key);
                    // values can be longer than 255 bytes, so newer protocols send them as intEncodedPascalString
                    if (McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_280))
                    {
                        IOHelpers.writeIntEncodedPascalString(os, entry.Value);
                    }
                    else
                    {
                        IOHelpers.writeByteEncodedPascalString(os, entry.Value);
                    }
                }
                os.Flush();
                os.Close();
                byte[] bufferOut = ms.ToArray();
                // Sent over the session; the reply comes back through OnFlexTimeAndSales.
                mySession.SendPacketToServer(bufferOut);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.ToString());
            }

        }

        /// <summary>
        /// Hook that runs before each group's tick request; the base does nothing.
        /// </summary>
        protected virtual void PreSendTickRequestProcessing(FlexEnum.FieldTimeResolution timeResolution, HashSet<TimeSeriesField> tickFields)
        {
        }

        /// <summary>
        /// Hook for subclasses that track tick ids themselves; the base does nothing.
        /// </summary>
        protected virtual void UpdateRequestInfoClientDataForTickRequest(int clientData, HashSet<TimeSeriesField> tickFields, RequestInformation reqInfo)
        {

        }

        /// <summary>
        /// The next backward tick page ends just before the oldest tick held: one second earlier
        /// without time resolution, or at the field's first time with it. An empty series uses the
        /// field's start time, or MinValue when there are no fields.
        /// </summary>
        protected virtual DateTime ExtractEndDateTimeForCurrentTickRequest(HashSet<TimeSeriesField> tickFields, RequestInformation requestInfo)
        {

            // Replaced on every path below.
            DateTime endDateTime = default(DateTime);

            // With bars present the end comes from the held data.
            if (myBars != null && myBars.Count > 0)
            {
                if (myExchange.HasTimeResolutionForFields())
                {
                    endDateTime = requestInfo.GetStartDateTime(tickFields.First());
                }
                else
                {
                    endDateTime = myBars[0].DateTime;
                    endDateTime -= TimeSpan.FromSeconds(1);
                }
            }
            else
            {
                // With no bars the end is the first field's start time, MaxValue before any data
                // arrived, which the caller treats as unbounded.
                endDateTime = (tickFields.Count == 0) ? DateTime.MinValue : requestInfo.GetStartDateTime(tickFields.First());
            }

            return endDateTime;
        }

        /// <summary>
        /// Start time one second before the field's start time (with resolution) or before the
        /// newest tick (without); MinValue when there are no bars.
        /// </summary>
        protected virtual DateTime ExtractStartTimeForCurrentTickRequest(HashSet<TimeSeriesField> tickFields, RequestInformation requestInfo)
        {
            // MinValue means no start bound.
            DateTime startTime = DateTime.MinValue;

            if (myBars != null && myBars.Count > 0)
            {
                if (myExchange.HasTimeResolutionForFields())
                {
                    startTime = requestInfo.GetStartDateTime(tickFields.First());
                    startTime -= TimeSpan.FromSeconds(1);
                }
                else
                {
                    startTime = myBars[myBars.Count - 1].DateTime;
                    startTime -= TimeSpan.FromSeconds(1);
                }
            }
            return startTime;
        }

        /// <summary>
        /// The tick condition filter, when set, adds its request parameters.
        /// </summary>
        protected virtual void ApplyFilterToTickRequest(IDictionary<string, string> parms, FlexEnum.FieldTimeResolution timeResolution)
        {
            if (myTickConditionFilter != null)
                myTickConditionFilter.ApplyFilterToRequestParams(parms);

        }

        /// <summary>
        /// Backward request for the current Field.
        /// </summary>
        private void SendHistoryRequest(RequestInformation requestInfo)
        {
            SendHistoryRequest(requestInfo, default(TimeSeriesField));
        }

        private void SendForwardRequest(RequestInformation requestInfo)
        {
            SendForwardRequest(requestInfo, default(TimeSeriesField));
        }

        private void SendHistoryRequest(RequestInformation requestInfo, TimeSeriesField tickField)
        {
            SendDataRequest(requestInfo, tickField, false);
        }

        private void SendForwardRequest(RequestInformation requestInfo, TimeSeriesField tickField)
        {
            SendDataRequest(requestInfo, tickField, true);
        }

        /// <summary>
        /// Hook for subclasses to add request options; the base adds none.
        /// </summary>
        protected virtual void addRequestOptions(Dictionary<string, string> options)
        {

        }

        /// <summary>
        /// Builds one history request for a single field. Daily-and-larger or static fields use
        /// message 10 with date encoding. Intraday uses message 12, which also carries a
        /// market-state byte after the start time.
        /// </summary>
        protected virtual void SendDataRequest(RequestInformation requestInfo, TimeSeriesField tickField, bool forwardRequest)
        {
            // Without an explicit field the tracker's current Field is used.
            if (tickField == null)
            {
                tickField = requestInfo.Field;
            }

            // The packet layout depends on isDayled and on the protocol version, so the start and
            // end encodings must both follow the same rule.
            bool isDayled = Aggregation.IsDailyAndLarger(myAggregation) || tickField.StaticField;

            // Any failure while building or sending is rethrown as a general exception with the
            // original text.
            try
            {
                MemoryStream ms = new MemoryStream();
                NetworkBinaryWriter os = new NetworkBinaryWriter(ms);

                ((BinaryWriter)os).Write(isDayled ? (byte)10 : (byte)12);

                // A new id for every request; the parser factory is registered before the packet
                // is built.
                int clientData = McSession.GetAndIncrementClientData();
                SetBarDataFactoryForFlexDataParser(clientData);
                // The client id is registered before sending, so a reply that arrives quickly is
                // always recognised by HasClientData.
                requestInfo.ApplyClientData(clientData, tickField);

                // Computed once and written below as SHIFTVOL and SHIFTOI when they apply.
                var volShift = ShouldApplyVolumeOpenIntShift();

                // The id follows the message byte, then the symbol.
                os.Write(clientData);
                IOHelpers.writeByteEncodedPascalString(os, ServerSymbol);

                // Start Time
                DateTime startTime = DateTime.MinValue;
                // A forward request starts at the field's recorded start time; a backward request
                // uses RequestedStartTime, or no start at all.
                if (forwardRequest)
                {
                    startTime = requestInfo.GetStartDateTime(tickField);
                }
                else if (RequestedStartTime != DateTime.MinValue)
                {
                    startTime = RequestedStartTime;
                }

                // Intraday requests on protocol 285 or newer write 64-bit epoch seconds; otherwise
                // a 32-bit date or time value is written, and MinValue becomes 0.
                if (!isDayled && McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_285))
                {
                    os.Write((startTime == DateTime.MinValue) ? 0L : IOHelpers.GetEpochSeconds(startTime));
                }
                else
                {
                    os.Write((startTime == DateTime.MinValue) ? 0 : (isDayled) ? IOHelpers.ConvertDate(startTime) : IOHelpers.ConvertTime(startTime));
                }
                // MarketState
                if (myAggregation == Aggregation.INTRADAY && !tickField.StaticField)
                {
                    ((BinaryWriter)os).Write((byte)1);
                }
                // End Time
                DateTime endTime = DateTime.MinValue;
                // Backward requests end at the field's current end time, or at RequestedEndTime
                // when none is recorded; forward requests leave the end open.
                if (!forwardRequest)
                {
                    endTime = requestInfo.GetEndDateTime(tickField);
                    // MinValue means no end recorded for the field.
                    if (endTime == DateTime.MinValue)
                    {
                        endTime = RequestedEndTime;
                    }
                }
                // The end time follows the same encoding rule as the start time.
                if (!isDayled && McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_285))
                {
                    os.Write((endTime == DateTime.MinValue) ? 0L : IOHelpers.GetEpochSeconds(endTime));
                }
                else
                {
                    os.Write((endTime == DateTime.MinValue) ? 0 : (isDayled) ? IOHelpers.ConvertDate(endTime) : IOHelpers.ConvertTime(endTime));
                }

                // Logs field, id, start and end for every request.
                logger.info("sendHistoryRequest() -> symbol: " + StringUtility.ShortSymbol(mySymbol) + ", forField: " + myRequestInfo.GetRequestFieldInternalName(tickField) + ", clientData: " + clientData + ", startTime: " + startTime.ToLongTimeString() + " " + startTime.ToShortDateString() + ", endTime: " + endTime.ToLongTimeString() + " " + endTime.ToShortDateString());

                // Request options, written as key and value pairs.
                Dictionary<string, string> parms = new Dictionary<string, string>();

                // NBARS is the page size: the requested count, otherwise 500 when no start time
                // was given. It is left out when a start time fully bounds the request.
                parms["MAXBARS"] = "2000";

                // For example, RequestedNBars 0 with no start time gives NBARS 500, and a set
                // start time with no count omits NBARS.
                myCurrentNBarsRequested = -1;
                if (RequestedNBars > 0)
                {
                    myCurrentNBarsRequested = RequestedNBars;
                }
                else if (RequestedStartTime == DateTime.MinValue)
                {
                    myCurrentNBarsRequested = ourDefaultRequestSize;
                }

                // NBARS is only written when a count was chosen above.
                if (myCurrentNBarsRequested > 0)
                {
                    parms["NBARS"] = Convert.ToString(myCurrentNBarsRequested);
                }

                // '%' symbols containing '!' are continuous contracts. They ask for full segments,
                // and "last" also carries the back-adjustment the server returned with the
                // previous page.
                if (mySymbol.StartsWith("%") && mySymbol.IndexOf('!') > 0)
                {
                    parms["CONTCHART"] = "T";
                    parms["FULLSEGMENT"] = "T";
                    if ("last".Equals(tickField.RealInternalName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parms["BACKADJT"] = Convert.ToString(requestInfo.GetLastBackAdjustmentFor(tickField));
                    }
                }

                // Non-intraday requests name their interval; any ordinal not listed stays Daily.
                if (myAggregation != Aggregation.INTRADAY)
                {
                    // Daily is also the fallback for aggregations outside the listed ones.
                    string intervalString = "Daily";
                    switch (myAggregation.Ordinal)
                    {
                        case 4: // weekly
                            intervalString = "Weekly";
                            break;
                        case 5: // monthly
                            intervalString = "Monthly";
                            break;
                        case 10: // quarterly
                            intervalString = "Quarterly";
                            break;
                        case 11: // yearly
                            intervalString = "Yearly";
                            break;
                    }

                    // The shift flags are sent only with BARINTV requests.
                    if (volShift.Item1)
                        parms["SHIFTVOL"] = "T";

                    if (volShift.Item2)
                        parms["SHIFTOI"] = "T";

                    parms["BARINTV"] = intervalString;
                }
                else
                {
                    // Intraday plain fields send the bar length and user sessions; static fields
                    // on intraday charts ask for daily bars.
                    if (!tickField.StaticField)
                    {
                        // Minutes per bar.
                        parms["BAR_LENGTH"] = Convert.ToString(myIntraday);

                        // Custom session times are added only when the template has manual
                        // sessions.
                        FillUserDefinedSessionProperties(parms);

                        // NOCLOSETIME is added unless the reference field carries daily, monthly
                        // or annual times.
                        if (!myIsTimeReferenceFieldDMAType)
                        {
                            parms["NOCLOSETIME"] = "T";
                        }
                    }
                    else
                    {
                        // Static values are fetched as daily bars.
                        parms["BARINTV"] = "Daily";
                    }
                }

                // Every history request carries exactly one column.
                parms["COLUMNS"] = requestInfo.GetRequestFieldInternalName(tickField);
                parms["FLEX"] = "T";
                parms["TIMESERIESREF"] = myTimeSeriesReferenceField.InternalName;
                parms["BYTEORDER"] = "BIG";

                // Subclass options are added last and can overwrite the fixed entries above.
                addRequestOptions(parms);

                // The parameter count is written as a 16-bit value.
                os.Write((short)parms.Count);
                foreach (KeyValuePair<string, string> entry in parms)
                {
                    IOHelpers.writeByteEncodedPascalString(os, entry.Key);
                    // values can be longer than 255 bytes, so newer protocols send them as intEncodedPascalString
                    if (McSession.SupportsProtocol(PacketDcMessageTypes.PROTOCOL_VERSION_280))
                    {
                        IOHelpers.writeIntEncodedPascalString(os, entry.Value);
                    }
                    else
                    {
                        IOHelpers.writeByteEncodedPascalString(os, entry.Value);
                    }
                }
                os.Flush();
                os.Close();
                byte[] bufferOut = ms.ToArray();
                // Sent over the session; replies come back through OnBarsSet or the error
                // handlers.
                mySession.SendPacketToServer(bufferOut);
            }
            catch (Exception ex)
            {
                throw new System.Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Returns (shift volume, shift open interest) for daily requests. Expired symbols always
        /// shift both. Otherwise both are shifted only for categories 2, 3 and 25 whose option
        /// flags have bits 4096 and 8192 clear, respectively.
        /// </summary>
        private Tuple<bool, bool> ShouldApplyVolumeOpenIntShift()
        {
            // The static switch turns the logic off for all series.
            if (!UseVolumeShiftLogic)
            {
                return new Tuple<bool, bool>(false, false);
            }
            // Some symbols are excluded by configuration.
            if (FlexDictionaryManager.ShouldDisableVOIShiftFor(mySymbol))
            {
                return new Tuple<bool, bool>(false, false);
            }

            // Expired symbols always shift both volume and open interest.
            if (myIsExpired)
            {
                return new Tuple<bool, bool>(true, true);
            }

            // Only live symbols reach this point, so the regular category field is read.
            int category = myIsExpired ? myActiveRecord.ReadIntField(StandardActiveFields.CATEGORY_IF_EXPIRED) : myActiveRecord.ReadIntField(StandardActiveFields.CATEGORY);

            // An undefined category never counts.
            bool isElec = Price.IsDefined(category) && (category == 2 || category == 25 || category == 3);
            int flags = myActiveRecord.ReadIntField(StandardActiveFields.OPTION_FLAGS);
            // Undefined flags give no shift; for example, flags 4096 shift open interest but not
            // volume.
            Tuple<bool, bool> result = isElec && !Price.IsUndefined(flags) ? new Tuple<bool, bool>((flags & 4096) == 0, (flags & 8192) == 0) : new Tuple<bool, bool>(false, false);
            if (logger.DebugEnabled)
            {
                logger.debug("McFlexTimeSeries.shouldApplyVolumeOpenIntShift() -> sym: " + StringUtility.ShortSymbol(mySymbol) + ", agg: " + myAggregation + myIntraday + ", volShift: " + result.Item1 + ", oiShift: " + result.Item2);
            }
            return result;
        }

        /// <summary>
        /// Registers a factory only when a subclass supplies one; the base returns null and the
        /// parser keeps its default.
        /// </summary>
        private void SetBarDataFactoryForFlexDataParser(int clientData)
        {
            BarDataFactory barDataFactory = CreateBarDataFactory();
            if (barDataFactory != null)
            {
                FlexDataParser.SetBarDataFactoryFor(clientData, barDataFactory);
            }
        }

        /// <summary>
        /// Base series let the parser create its default bars.
        /// </summary>
        protected internal virtual BarDataFactory CreateBarDataFactory()
        {
            return null;
        }

        /// <summary>
        /// New real-time bars are created through this method, so subclasses can use their own bar
        /// type.
        /// </summary>
        protected internal virtual GenericBarData CreateBarData()
        {
            return new GenericBarData();
        }

        /// <summary>
        /// All sessions are shown only when no template is set and the flag is on.
        /// </summary>
        private bool ShowAllSessionsInner
        {
            get
            {
                return (myTimeTemplate == null && myShowAllSessions);
            }
        }

        /// <summary>
        /// Sends the user's custom session times as OPENTIMEn or CLOSETIMEn in HHMM form. After the
        /// first session that crosses midnight, later hours are shifted by 24. For example, a
        /// 22:00–02:15 session gives OPENTIME1 "2200" and CLOSETIME1 "2615".
        /// </summary>
        private void FillUserDefinedSessionProperties(IDictionary<string, string> @params)
        {
            // This call requests from server marketTimes specified by user in MarketTimeEditor for those Aggregation types where it is sense.
            if (myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed)
            {
                // Sessions are read from the template by index.
                int numberOfMarketTimeData = myTimeTemplate.NumberOfSessionsData;
                bool nextDayStarted = false;



                // The parameter index follows the template index, so skipped sessions leave gaps
                // in the numbering.
                for (int i = 0; i < numberOfMarketTimeData; i++)
                {
                    TemplateRangeAndSessions.TemplateSessionData marketTime = myTimeTemplate.GetTemplateSessionData(i);
                    if (marketTime.InUse && marketTime.SessionValid)
                    {
                        int hourOpen = marketTime.StartTimeHour;
                        int minOpen = marketTime.StartTimeMin;
                        int hourClose = marketTime.EndTimeHour;
                        int minClose = marketTime.EndTimeMin;

                        // The first session that ends on the next day marks the switch; only its
                        // close is shifted.
                        if (!nextDayStarted && marketTime.StartTimeInMin > marketTime.EndTimeInMin)
                        {
                            nextDayStarted = true;
                            hourClose += 24;
                        }
                        else if (nextDayStarted)
                        {
                            // Every later session is entirely on the next day, so both ends are
                            // shifted.
                            hourOpen += 24;
                            hourClose += 24;
                        }

                        // Minutes are padded to two digits, hours are not; for example, 9:05 gives
                        // "905".
                        @params["OPENTIME" + (i + 1)] = hourOpen + (minOpen + "").PadLeft(2, '0');
                        @params["CLOSETIME" + (i + 1)] = hourClose + (minClose + "").PadLeft(2, '0');
                    }
                }
            }
        }

        /// <summary>
        /// Binary search helper that compares each bar's time with the target.
        /// </summary>
        private class FinderSmallerOrEqual : FindSmallerOrEqual
        {
            private readonly McFlexTimeSeries myTimeSeries;

            /// <summary>
            /// Set through Target before each search.
            /// </summary>
            protected internal DateTime myTarget;

            public FinderSmallerOrEqual(McFlexTimeSeries timeSeries)
            {
                myTimeSeries = timeSeries;
            }

            /// <summary>
            /// Returns 1 when the element is earlier than the target and 2 when it is later, as
            /// FindSmallerOrEqual expects. The search gives -1 when every bar is after the target.
            /// </summary>
            protected internal override int CompareElementAt(int pos)
            {
                DateTime time = myTimeSeries.GetSeriesElement(pos).DateTime;

                if (time < myTarget)
                {
                    return 1;
                }
                if (time > myTarget)
                {
                    return 2;
                }
                return 0;
            }

            public virtual DateTime Target
            {
                set
                {
                    myTarget = value;
                }
            }
        }

        /// <summary>
        /// Returns the index of the last bar at or before d.
        /// </summary>
        private int FindBarPositionSmallerThanOrEqualTo(DateTime d)
        {
            myFinderSmallerOrEqual.Target = d;
            // Searches the whole list; for example, bars at 10:00, 10:05 and 10:10 with target
            // 10:07 give index 1.
            return myFinderSmallerOrEqual.Find(0, BarCount - 1);
        }

        /// <summary>
        /// Throws for an index outside myBars.
        /// </summary>
        private GenericBarData GetSeriesElement(int index)
        {
            return myBars[index];
        }

        /// <summary>
        /// Bars rebuilt by the historic aggregator replace the affected real-time bars. The
        /// listener is removed through the message queue, because the aggregator may still be
        /// iterating its listeners during this callback.
        /// </summary>
        public virtual void OnFlexBarData(DateTime requestDateTime, AbstractHistoricBarsAggregator.IAdditionalSettings settings, List<GenericBarData> bars)
        {
            // Each rebuilt bar is first applied through Update and then merged into myBars by the
            // default updater.
            foreach (GenericBarData bar in bars)
            {
                // A null field and first false are passed, because the rebuilt bar already carries
                // all fields.
                myBarUpdater.Update(null, bar.DateTime, false, bar);
                myBarUpdater.Merge(null, bar.DateTime, false, bar);
            }
            NotifyTimeSeriesObserversOnTimeLineChange();
            // Observers learn about the whole timeline and the rebuilt range.
            if (bars.Count > 0)
            {
                NotifyObservers(bars[0].DateTime, bars[bars.Count - 1].DateTime);
            }

            // The listener is removed on the message queue, not in this callback.
            MessageQueuePoster.Post(new Action<AbstractHistoricBarsAggregator.IAdditionalSettings>(RemoveHBListenerLater), settings);
        }

        /// <summary>
        /// Runs from the message queue; after Dispose the session is null and nothing is removed.
        /// </summary>
        private void RemoveHBListenerLater(AbstractHistoricBarsAggregator.IAdditionalSettings settings)
        {
            if (mySession != null)
            {
                mySession.FlexHistoricBarsAggregator.RemoveHistoricBarListener(mySymbol, myAggregation, myIntraday, settings, this);
            }
        }

        /// <summary>
        /// Turns record updates into real-time bar changes. It skips expired symbols, tick charts
        /// (updated elsewhere), the first empty download unless a rollover is running, and intraday
        /// times outside the session.
        /// </summary>
        public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] aChangedFields)
        {
            // A set makes the membership checks in the update path cheap.
            HashSet<ActiveField> changedFields = new HashSet<ActiveField>(aChangedFields);
            // PreRealTimeUpdate also triggers the first download and handles rollover, so it runs
            // even for updates that change no bar.
            if (!PreRealTimeUpdate(record, changedFields))
            {
                return;
            }

            // Expired symbols have no real-time changes.
            if (myIsExpired)
            {
                return;
            }

            // Tick series are not updated from record changes here.
            if (myAggregation == Aggregation.TICK)
            {
                return;
            }

            // The record's time for the reference field decides which bar is updated.
            DateTime lastUpdateTime = ExtractLastUpdateTime(record);
            if (lastUpdateTime == DateTime.MinValue)
            {
                return;
            }

            // Requested fields plus their additional fields.
            HashSet<TimeSeriesField> requestedFields = ResolveRequestedFields();
            // Updates are dropped while the first download has produced no bars, unless a rollover
            // is running.
            bool condition = !myRequestInfo.Complete && myBars.Count == 0 && !myRolloverEventInProgress;
            if ((condition) || lastUpdateTime.Equals(DateTime.MinValue) || (myAggregation == Aggregation.INTRADAY && !IsInSession(lastUpdateTime)))
            {
                return;
            }

            // Hook for subclasses to filter or extend the changed fields.
            changedFields = ProcessChangedFields(changedFields, requestedFields, record);

            try
            {
                DoUpdate(changedFields, requestedFields, record, lastUpdateTime);
            }
            catch (Exception)
            {
                // On failure the pending timestamps are dropped, so the next update does not
                // notify for stale bars.
                myCalculatedDateTimes.Clear();
            }
        }

        protected internal virtual bool PreRealTimeUpdate(ActiveRecord record, HashSet<ActiveField> changedFields)
        {
            // RESERVED updates after data exists, and all RESERVED_AP updates, carry no bar data.
            if ((myBars.Count > 0 && changedFields.Contains(StandardActiveFields.RESERVED) && myFirstRecordUpdateReceived) || changedFields.Contains(StandardActiveFields.RESERVED_AP))
            {
                return false;
            }

            // A rollover reloads the whole series after an optional per-exchange delay. While
            // myRolloverEventInProgress is true, further rollover signals are ignored.
            if (!myRolloverEventInProgress && changedFields.Contains(StandardActiveFields.RESERVED_ROLLOVER))
            {
                // The delay is computed once and reused for later rollovers.
                if (myRolloverDelay == -1)
                {
                    myRolloverDelay = calcRolloverDelay();
                }
                if (logger.DebugEnabled)
                {
                    logger.debug("preRealTimeUpdate() -> ROLLOVER EVENT -> symbol: " + StringUtility.ShortSymbol(mySymbol) + ", agg: " + myAggregation + myIntraday + ", delay: " + myRolloverDelay);
                }
                // The delay is in seconds and the timer takes milliseconds.
                SynchronizedTimer.DefaultTimer.InvokeAfter(myRolloverDelay * 1000, new DelayedRolloverHelper(this));
                return false;
            }

            // The reference type is detected from the first record update that carries it.
            if (!myIsTimeReferenceFieldTypeCheckingInitialized)
            {
                // Only date-based reference fields need the interval type.
                if (myExchange.IsDateTimeTypeBasedField(myTimeSeriesReferenceField))
                {
                    ActiveField intervalType = StandardActiveFields.GetActiveFieldForName("Interval Type");

                    int fieldVal = record.ReadIntField(intervalType);
                    // An undefined value leaves detection open, so the next update tries again.
                    if (Price.IsDefined(fieldVal))
                    {
                        // 'D'aily, 'M'onthly, 'A'nnually
                        myIsTimeReferenceFieldDMAType = fieldVal == 68 || fieldVal == 77 || fieldVal == 65;
                        myIsTimeReferenceFieldTypeCheckingInitialized = true;
                    }
                }
                else
                {
                    // Other reference fields need no detection.
                    myIsTimeReferenceFieldTypeCheckingInitialized = true;
                }
            }

            // The first record update is what starts the history download, and the expired flag is
            // read from it once.
            if (!myFirstRecordUpdateReceived)
            {
                myFirstRecordUpdateReceived = true;
                // The flag is read from the series' own record.
                var value = myActiveRecord.ReadField(StandardActiveFields.EXPIRED);
                myIsExpired = (value != null) ? (bool)value : false;
                // The record already exists, so no new record is created.
                SendRequest(false);
            }

            // The session's trading day follows the record, except for the shared dummy session.
            if (changedFields.Contains(StandardActiveFields.CURRENT_TRADING_DATE) && mySessionData != null && mySessionData != FlexSession.DummySession)
            {
                mySessionData.SetCurrentTradingDay((DateTime)record.ReadField(StandardActiveFields.CURRENT_TRADING_DATE));
            }

            return true;
        }

        /// <summary>
        /// Returns the configured delay in seconds for exchanges listed as delayed, and 0 for all
        /// others.
        /// </summary>
        private int calcRolloverDelay()
        {
            if (ourRolloverDelay != 0)
            {
                string exchangeName = (string)myActiveRecord.ReadField(StandardActiveFields.EXCHANGE);
                // The exchange set must be configured whenever the delay is nonzero.
                if (ourExchangesWithDelayedRollover.Contains(exchangeName))
                {
                    return ourRolloverDelay;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the record's time for the reference field, with LAST_TIME as the fallback, or
        /// RECENT_SETTLEMENT_DATE for symbols ending in "-CMA". Returns MinValue when the record
        /// has no value.
        /// </summary>
        protected internal virtual DateTime ExtractLastUpdateTime(ActiveRecord record)
        {
            // Subclasses can point this at a different record field.
            ActiveField field = ExtractTimeSeriesReferenceActiveField();
            if (field == null)
            {
                if (mySymbol.EndsWith("-CMA", StringComparison.InvariantCultureIgnoreCase))
                {
                    field = StandardActiveFields.RECENT_SETTLEMENT_DATE; //to keep values toDate update (not change them to toDate - 15min)
                }
                else
                {
                    field = StandardActiveFields.LAST_TIME;
                }
            }
            // The value is expected to be a DateTime when it is present.
            object obj = record.ReadField(field);
            if (obj == null)
            {
                return DateTime.MinValue;
            }
            // The kind is cleared so the time zone conversion below treats the value as session
            // local time.
            DateTime result = new DateTime(((DateTime)obj).Ticks, DateTimeKind.Unspecified);
            // Daily, monthly or annual reference times are converted from the session time zone to
            // UTC. Every other time is used as it arrives.
            if (myIsTimeReferenceFieldDMAType && mySessionData.TimeZone.Id != "UTC")
            {
                result = TimeZoneInfo.ConvertTimeToUtc(result, mySessionData.TimeZone);
            }
            return result;
        }

        /// <summary>
        /// The active field linked to the reference field; it may be null.
        /// </summary>
        protected internal virtual ActiveField ExtractTimeSeriesReferenceActiveField()
        {
            return myTimeSeriesReferenceField.ActiveField;
        }

        /// <summary>
        /// Reloads the whole series after a rollover and tells observers about the range that was
        /// replaced.
        /// </summary>
        private void OnRollOverEvent()
        {
            // Both ends are captured before the reset clears the bars.
            DateTime initialRange = (myBars.Count == 0) ? DateTime.MinValue : myBars[0].DateTime;
            DateTime endRange = (initialRange == DateTime.MinValue) ? DateTime.MinValue : myBars[myBars.Count - 1].DateTime;
            // With false the record is kept and requests go out at once.
            OnConnected(false);
            if (initialRange != DateTime.MinValue)
            {
                // Only series that had bars report the old range.
                NotifyObservers(initialRange, endRange);
            }
            // Called with MinValue for both ends.
            NotifyTimeSeriesObserversOnTimeLineChange(DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>
        /// Returns a new set each time, so callers may change it.
        /// </summary>
        protected internal virtual HashSet<TimeSeriesField> ResolveRequestedFields()
        {
            if (myAggregation == Aggregation.TICK)
            {
                return new HashSet<TimeSeriesField>(myTickFieldsSet);
            }
            else
            {
                // Additional fields are included when the field that owns them is requested.
                HashSet<TimeSeriesField> fields = new HashSet<TimeSeriesField>(myRequestInfo.AllRequestedTickFields);
                foreach (TimeSeriesField fld in myAdditionalFields.Keys)
                {
                    if (myRequestInfo.AllRequestedTickFields.Contains(myAdditionalFields[fld]))
                    {
                        fields.Add(fld);
                    }
                }
                return fields;
            }
        }

        /// <summary>
        /// Hook for subclasses; the base returns the set unchanged.
        /// </summary>
        protected internal virtual HashSet<ActiveField> ProcessChangedFields(HashSet<ActiveField> changedFields, HashSet<TimeSeriesField> requestedFields, ActiveRecord record)
        {
            return changedFields;
        }

        /// <summary>
        /// Bar times touched by the current DoUpdate; cleared at its end, or after a failure in
        /// OnFieldsChanged.
        /// </summary>
        private HashSet<DateTime> myCalculatedDateTimes = new HashSet<DateTime>();

        /// <summary>
        /// Applies one record update to every requested field through that field's updater. The
        /// first field that yields a bar fixes the timestamp that later fields reuse, unless their
        /// updater is date-based.
        /// </summary>
        protected internal virtual void DoUpdate(HashSet<ActiveField> changedFields, HashSet<TimeSeriesField> requestedFields, ActiveRecord record, DateTime lastUpdateTime)
        {
            // Subclasses may prepare record data once for all fields; the base prepares none.
            PreUpdateRecordStaticData recData = CreatePreUpdateRecordStaticData(record);

            bool isNewBar = false;

            bool first = true;
            // Some aggregations skip bar invalidation requests after merges.
            bool skipBarInvalidation = FlexDictionaryManager.Instance.ShouldISkipBarInvalidationForAggregation(myAggregation);
            GenericBarData bar = null;
            // The first bar's time, reused by later fields.
            DateTime timeForNextStep = DateTime.MinValue;

            // Fields are handled in the set's iteration order, which decides which field comes
            // first.
            foreach (TimeSeriesField tickField in requestedFields)
            {
                ActiveField field = tickField.ActiveField;
                // The field's own updater, or the default one.
                BarUpdater barUpdater = myPredefineBarUpdaters.ContainsKey(tickField) ? myPredefineBarUpdaters[tickField] : myBarUpdater;
                // An updater is used only when the changed record fields concern it.
                if (field != null && barUpdater.CanDoUpdateWith(field, changedFields))
                {
                    // A new bar for each field; the updater fills it.
                    bar = CreateBarData();
                    // Later fields use the first bar's time, unless their updater is date-based
                    // and sets its own.
                    if (!first && !(barUpdater is DateActiveFieldBasedBarUpdater))
                    {
                        bar.DateTime = timeForNextStep;
                    }
                    // The updater sees the changed fields before it updates.
                    barUpdater.PreUpdateConfiguration(changedFields);
                    barUpdater.Update(tickField, lastUpdateTime, first, bar);

                    // A bar with no values changes nothing and is not merged.
                    if (!bar.HasAllNullValues())
                    {
                        InsertAdditionalDataIn(bar, tickField, record, lastUpdateTime, recData);
                        // A bar rejected by the tick condition filter stops the whole update, so
                        // no other field changes that bar either.
                        if (Filter(bar, record, recData))
                        {
                            if (logger.DebugEnabled)
                            {
                                logger.debug("onFieldsChanged() BAR FILTERED -> symbol: " + StringUtility.ShortSymbol(mySymbol) + ", field: " + tickField + ", updateTime: " + lastUpdateTime + ", barTime: " + bar.DateTime + ", agg: " + myAggregation + myIntraday);
                            }
                            bar = null;
                            isNewBar = false;
                            break;
                        }

                        PreMergeProcessing(tickField, bar);
                        // Merge returns true when it appended a new bar.
                        isNewBar |= barUpdater.Merge(tickField, lastUpdateTime, first, bar);

                        // MinValue means the bar has no time and is not tracked.
                        if (bar.DateTime != DateTime.MinValue)
                        {
                            myCalculatedDateTimes.Add(bar.DateTime);
                        }

                        // The first merged field fixes the time for the fields after it.
                        if (first)
                        {
                            if (bar.DateTime != DateTime.MinValue)
                            {
                                timeForNextStep = bar.DateTime;
                            }
                            // first stays true only for a date-based updater, so the next field
                            // also sets its own time.
                            first = barUpdater is DateActiveFieldBasedBarUpdater;
                        }
                        // The historic aggregator is asked to rebuild the bar; the rebuilt bars
                        // come back through OnFlexBarData.
                        if (myMergeTickUpdates && this.myAggregation != Aggregation.TICK && skipBarInvalidation == false)
                        {
                            SendRequestForBarInvalidation(bar.DateTime, tickField);
                        }
                    }
                    else if (first && bar.DateTime != DateTime.MinValue)
                    {
                        // Even an empty bar provides the time for the following fields.
                        timeForNextStep = bar.DateTime;
                    }
                }
            }

            // Every touched bar is revisited so the subclass can clean it up. Requested fields
            // with no value get an explicit null entry.
            if (myAggregation != Aggregation.TICK && bar != null && myCalculatedDateTimes.Count > 0)
            {
                foreach (DateTime dateTime in myCalculatedDateTimes)
                {
                    // The default updater looks the bar up by time; null means it is not in
                    // myBars.
                    Tuple<GenericBarData, int> tuple = myBarUpdater.SearchForBar(dateTime);

                    if (tuple != null)
                    {
                        bar = tuple.Item1;
                        // Subclass hook runs before missing fields are filled with null.
                        CleanUpCreatedOrModifiedBar(bar, lastUpdateTime, record);
                        foreach (TimeSeriesField fld in requestedFields)
                        {
                            if (fld.IsSpecialField)
                            {
                                foreach (TimeSeriesField child in ((SpecialTimeSeriesField)fld).Children)
                                {
                                    if (!bar.ContainsValueFor(child))
                                    {
                                        bar.SetValueFor(child, null);
                                    }
                                }
                            }
                            else
                            {
                                if (!bar.ContainsValueFor(fld))
                                {
                                    bar.SetValueFor(fld, null);
                                }
                            }
                        }
                    }
                }

            }

            // A new bar where every field is empty is removed again, so charts never show an empty
            // bar.
            if (isNewBar && myBars[myBars.Count - 1].HasAllNullValues())
            {
                myBars.RemoveAt(myBars.Count - 1);
                isNewBar = false;
            }

            // Observers are told about each touched time separately.
            if (isNewBar)
            {
                myLastDateTime = LastTime;
                foreach (DateTime dateTime in myCalculatedDateTimes)
                {
                    NotifyObservers(dateTime, dateTime);
                }
            }

            if (myBars.Count > 0 && myRolloverEventInProgress)
            {
                myRolloverEventInProgress = false;
            }

            myCalculatedDateTimes.Clear();
        }

        /// <summary>
        /// Base series prepare no record data.
        /// </summary>
        protected virtual PreUpdateRecordStaticData CreatePreUpdateRecordStaticData(ActiveRecord record)
        {
            return null;
        }

        /// <summary>
        /// True when the tick condition filter rejects the bar; without a filter nothing is
        /// rejected.
        /// </summary>
        protected internal virtual bool Filter(GenericBarData newBar, ActiveRecord record, PreUpdateRecordStaticData recordData)
        {
            if (this.myTickConditionFilter != null && myTickConditionFilter.FilterBarData(newBar))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hook for subclasses to put extra record data into the bar; the base does nothing.
        /// </summary>
        protected internal virtual void InsertAdditionalDataIn(GenericBarData newBar, TimeSeriesField tickField, ActiveRecord record, DateTime lastUpdateTime, PreUpdateRecordStaticData recData)
        {

        }

        protected internal virtual void PreMergeProcessing(TimeSeriesField tickField, GenericBarData newBar)
        {
        }

        protected internal virtual void CleanUpCreatedOrModifiedBar(GenericBarData bar, DateTime lastUpdateTime, ActiveRecord record)
        {
        }

        /// <summary>
        /// Only matters when automatic sessions are used. Outside the session, a bar is still
        /// accepted for daily, monthly or annual reference times, and any time is accepted when no
        /// session data exists.
        /// </summary>
        private bool IsInSession(DateTime dateTime)
        {
            // Traced by case: all sessions shown, manual template or no session data gives true;
            // inside the session gives true; outside it gives the reference-type flag.
            if (!myShowAllSessions && !(myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed))
            {
                if (mySessionData == null || !mySessionData.IsInSession(dateTime))
                {
                    if (mySessionData != null)
                    {
                        return myIsTimeReferenceFieldDMAType; // daily, weekly, monthly, annual timestamps are not session based
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs every 200 ms for ticks and 500 ms otherwise. An error on the record is passed to
        /// the series status, and any bar range still flagged is flushed once more.
        /// </summary>
        public virtual void OnTimerTick()
        {
            // The lock is shared with NotifyObservers.
            lock (this)
            {
                if (myActiveRecord != null && myActiveRecord.Status == Constants.OPERATING_STATUS_ERROR && myStatus != Constants.OPERATING_STATUS_ERROR)
                {
                    // update my status to error
                    SetState(Constants.OPERATING_STATUS_ERROR, myActiveRecord.StatusDescription.ToString());
                }
                // A pending range is sent once more and then cleared.
                if (myUpdateRangeMin != DateTime.MinValue)
                {
                    NotifyTimeSeriesObserversOnBarsInRangeChange(myUpdateRangeMin, myUpdateRangeMax);
                    myUpdateRangeMin = DateTime.MinValue;
                    myUpdateRangeMax = DateTime.MaxValue;
                }
            }
        }

        /// <summary>
        /// Widens the pending changed range and notifies at once. The timer re-sends the range once
        /// and then resets it.
        /// </summary>
        private void NotifyObservers(DateTime rangeFirst, DateTime rangeLast)
        {
            lock (this)
            {
                if (myUpdateRangeMin == DateTime.MinValue || myUpdateRangeMin > rangeFirst)
                {
                    myUpdateRangeMin = rangeFirst;
                }
                if (myUpdateRangeMax == DateTime.MaxValue || myUpdateRangeMax < rangeLast)
                {
                    myUpdateRangeMax = rangeLast;
                }
                NotifyTimeSeriesObserversOnBarsInRangeChange(myUpdateRangeMin, myUpdateRangeMax);
            }
        }

        /// <summary>
        /// Asks the historic aggregator to rebuild the bar at updateTime for the field; this series
        /// is the listener that receives the result.
        /// </summary>
        private void SendRequestForBarInvalidation(DateTime updateTime, TimeSeriesField requestedField)
        {
            var volShift = ShouldApplyVolumeOpenIntShift();
            // The settings carry the field, reference field, shift settings, record and session.
            McFlexHistoricBarsAggregator.FlexHistoricBarsAdditionalSettings settings = new McFlexHistoricBarsAggregator.FlexHistoricBarsAdditionalSettings(requestedField, myTimeSeriesReferenceField, UseVolumeShiftLogic, myActiveRecord, volShift.Item1, mySessionData);
            // The request is keyed by symbol, aggregation and bar length.
            mySession.FlexHistoricBarsAggregator.AddBarRequestFor(updateTime, mySymbol, myAggregation, myIntraday, settings, this);
        }

        /// <summary>
        /// Text for logs: symbol, aggregation, minutes for intraday, status and filter.
        /// </summary>
        public override string ToString()
        {
            return "McFlexTimeSeries for " + StringUtility.ShortSymbol(mySymbol) + " " + myAggregation + (myAggregation == Aggregation.INTRADAY ? myIntraday.ToString() : "") + " status " + myStatus + " " + myTickConditionFilter;
        }

        /// <summary>
        /// Time iterator for intraday charts. It steps in myIntraday-minute slots aligned to the
        /// session, and jumps to real bar times where a bar falls between slots, in a gap, or
        /// outside the session.
        /// </summary>
        private class FlexIntradayTimeIterator : com.dallezo.jmaf.charts.TimeIterator
        {
            /// <summary>
            /// The series whose bars and session the iterator walks.
            /// </summary>
            private readonly McFlexTimeSeries myTimeSeries;

            /// <summary>
            /// Time returned by GetTime: either a slot time or a bar time.
            /// </summary>
            internal DateTime myCurrentDate = DateTime.MinValue;
            /// <summary>
            /// Slot position on the grid; it can differ from myCurrentDate after a jump to a bar
            /// time.
            /// </summary>
            internal DateTime myCalculatedDate = DateTime.MinValue;
            internal int myIntraday = -1;
            /// <summary>
            /// Bar cursor that walks alongside the slots, so real bar times can be used.
            /// </summary>
            internal TimeSeriesIterator mySeriesIterator;
            /// <summary>
            /// Time of the bar cursor's current bar.
            /// </summary>
            internal DateTime mySeriesItTime;
            internal FlexSession mySessionsData;
            internal bool myIsGapless;
            /// <summary>
            /// True after stepping past the newest bar; Decrement then steps slots only until it
            /// reaches a bar again.
            /// </summary>
            internal bool myInUpperBound;

            /// <summary>
            /// Starts at the slot containing t.
            /// </summary>
            public FlexIntradayTimeIterator(McFlexTimeSeries timeSeries, DateTime t, int intraday, bool isGapless)
            {
                myTimeSeries = timeSeries;
                mySessionsData = myTimeSeries.mySessionData;
                myCurrentDate = t;
                myCalculatedDate = t;
                myIntraday = intraday;
                // The bar cursor starts at the last bar at or before t.
                mySeriesIterator = myTimeSeries.GetSmallerOrEqualIterator(t);
                // adjust
                if (mySeriesIterator.AtHead)
                {
                    // At the head the cursor moves to the first bar, so a bar time is available.
                    mySeriesIterator.Increment();
                }
                mySeriesItTime = mySeriesIterator.GetTime();
                // Without real session data the iterator always follows bar times.
                myIsGapless = (isGapless || mySessionsData == FlexSession.DummySession);

                // Snaps the start to the slot grid.
                AlignTimeInternally();
                // A start after the newest bar begins in the upper region.
                if (myCalculatedDate > myTimeSeries.LastTime)
                {
                    myInUpperBound = true;
                }
            }

            /// <summary>
            /// Copies the state; the bar cursor is searched again from the current time.
            /// </summary>
            public FlexIntradayTimeIterator(McFlexTimeSeries timeSeries, FlexIntradayTimeIterator other)
            {
                myTimeSeries = timeSeries;
                mySessionsData = other.mySessionsData;
                myCurrentDate = other.myCurrentDate;
                myCalculatedDate = other.myCalculatedDate;
                myIntraday = other.myIntraday;
                // A new cursor, so the two iterators move independently.
                mySeriesIterator = myTimeSeries.GetSmallerOrEqualIterator(myCurrentDate);
                // adjust
                if (mySeriesIterator.AtHead)
                {
                    mySeriesIterator.Increment();
                }
                mySeriesItTime = mySeriesIterator.GetTime();
                myIsGapless = other.myIsGapless;
                myInUpperBound = other.myInUpperBound;
            }

            /// <summary>
            /// Moves to the next slot or bar time, whichever comes first. Gaps, out-of-session bars
            /// and the end of data jump or step as explained below.
            /// </summary>
            public virtual void Increment()
            {
                // Past the last bar there are only slots, so the iterator steps one slot and marks
                // the upper region.
                if (mySeriesItTime <= myCalculatedDate && !mySeriesIterator.Increment())
                {
                    myInUpperBound = true;
                    myCalculatedDate += TimeSpan.FromMinutes(myIntraday);
                    myCurrentDate = myCalculatedDate;
                    return;
                }
                // The next bar to compare with.
                mySeriesItTime = mySeriesIterator.GetTime();
                // Gapless mode or a bar outside the session jumps straight to that bar.
                if (myIsGapless || (mySessionsData != null && !mySessionsData.IsInSession(mySeriesItTime)))
                {
                    myCalculatedDate = mySeriesItTime;
                    myCurrentDate = myCalculatedDate;
                    return;
                }

                // One slot ahead.
                myCalculatedDate += TimeSpan.FromMinutes(myIntraday);
                // AlignTime receives the value by copy and does not change myCalculatedDate.
                AlignTime(myCalculatedDate);

                // A slot outside the session jumps to the next bar instead.
                if (mySessionsData != null && !mySessionsData.IsInSession(myCalculatedDate))
                {
                    myCalculatedDate = mySeriesItTime;
                    myCurrentDate = myCalculatedDate;
                    return;
                }

                // The earlier of the slot and the next bar wins; for example, slot 10:15 and bar
                // 10:07 give 10:07.
                if (mySeriesItTime >= myCalculatedDate)
                {
                    myCurrentDate = myCalculatedDate;
                }
                else
                {
                    myCurrentDate = mySeriesItTime;
                }
            }

            /// <summary>
            /// Moves back by one slot or to the previous bar time, mirroring Increment.
            /// </summary>
            public virtual void Decrement()
            {
                // In the upper region, or when the bar cursor cannot step back, the iterator steps
                // whole slots.
                if (!myInUpperBound && (mySeriesItTime < myCalculatedDate || mySeriesIterator.Decrement()))
                {
                    // At the head there is no earlier bar, so only the slot moves.
                    if (!mySeriesIterator.AtHead)
                    {
                        mySeriesItTime = mySeriesIterator.GetTime();
                    }
                    else
                    {
                        // One slot back; reaching the bar time leaves the upper region.
                        myCalculatedDate -= TimeSpan.FromMinutes(myIntraday);
                        myCurrentDate = myCalculatedDate;
                        if (myCalculatedDate <= mySeriesItTime)
                        {
                            myInUpperBound = false;
                        }
                        return;
                    }

                    // Gapless mode or a bar outside the session jumps to that bar.
                    if (myIsGapless || (mySessionsData != null && !mySessionsData.IsInSession(mySeriesItTime)))
                    {
                        myCalculatedDate = mySeriesItTime;
                        myCurrentDate = myCalculatedDate;
                        return;
                    }

                    // One slot back; AlignTime does not change the value.
                    myCalculatedDate -= TimeSpan.FromMinutes(myIntraday);
                    AlignTime(myCalculatedDate);

                    if (mySessionsData != null && !mySessionsData.IsInSession(myCalculatedDate))
                    {
                        myCalculatedDate = mySeriesItTime;
                        myCurrentDate = myCalculatedDate;
                        return;
                    }

                    // The later of the slot and the bar wins when going backward.
                    if (mySeriesItTime <= myCalculatedDate)
                    {
                        myCurrentDate = myCalculatedDate;
                    }
                    else
                    {
                        myCurrentDate = mySeriesItTime;
                    }
                }
                else
                {
                    // Steps a slot; leaving the upper region once the slot reaches the last bar
                    // time.
                    myCalculatedDate -= TimeSpan.FromMinutes(myIntraday);
                    myCurrentDate = myCalculatedDate;
                    if (myCalculatedDate <= mySeriesItTime)
                    {
                        myInUpperBound = false;
                    }
                }
            }

            public virtual DateTime GetTime()
            {
                return myCurrentDate;
            }

            public virtual com.dallezo.jmaf.charts.TimeIterator MakeCopy()
            {
                return new FlexIntradayTimeIterator(myTimeSeries, this);
            }

            /// <summary>
            /// Aligns myCurrentDate to the slot grid, starting from the session alignment, then the
            /// first bar, then midnight.
            /// </summary>
            internal virtual void AlignTimeInternally()
            {
                DateTime alignmentTime = myCurrentDate;
                alignmentTime = alignmentTime.Date;
                // Inside the session the grid is anchored at the session's alignment time.
                if (mySessionsData != null && mySessionsData.IsInSession(myCurrentDate))
                {
                    alignmentTime = mySessionsData.GetAlignmentTimeForIntraday(myCurrentDate);
                }
                else if (mySeriesIterator.HistoryAvailable)
                {
                    // Outside the session the grid is anchored at the bar cursor's time when
                    // history exists.
                    alignmentTime = mySeriesItTime;
                }
                // Rounds down to a whole number of slots from the alignment point. For example,
                // 10:47 with 15-minute bars aligned at 09:30 gives 77 / 15 = 5, so the result is
                // 09:30 + 75 min = 10:45.
                long diff = (long)(myCurrentDate - alignmentTime).TotalMinutes;
                diff /= myIntraday;
                diff *= myIntraday;
                alignmentTime = alignmentTime + TimeSpan.FromMinutes((int)diff);
                myCalculatedDate = alignmentTime;
                myCurrentDate = myCalculatedDate;
            }

            /// <summary>
            /// dateTimeToAlign is a value parameter, so the aligned result is not passed back to
            /// the caller.
            /// </summary>
            internal virtual void AlignTime(DateTime dateTimeToAlign)
            {
                DateTime alignmentTime;
                // Inside the session the grid is anchored at the session's alignment time.
                if (mySessionsData != null && mySessionsData.IsInSession(dateTimeToAlign))
                {
                    alignmentTime = mySessionsData.GetAlignmentTimeForIntraday(dateTimeToAlign);
                }
                else
                {
                    alignmentTime = dateTimeToAlign;
                    // Outside the session the bar time is used when history exists, otherwise
                    // midnight.
                    if (mySeriesIterator.HistoryAvailable)
                    {
                        alignmentTime = mySeriesItTime;
                    }
                    else
                    {
                        alignmentTime = alignmentTime.Date;
                    }
                }
                long diff = (long)(dateTimeToAlign - alignmentTime).TotalMinutes;
                diff /= myIntraday;
                diff *= myIntraday;
                alignmentTime = alignmentTime + TimeSpan.FromMinutes((int)diff);
                dateTimeToAlign = alignmentTime;
            }
        }

        /// <summary>
        /// Runs the rollover reload when the timer fires after the delay.
        /// </summary>
        private class DelayedRolloverHelper : LanriLia.Runnnable.Runnable
        {
            private readonly McFlexTimeSeries outerInstance;

            public DelayedRolloverHelper(McFlexTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            /// <summary>
            /// Runs when the rollover delay expires. A disposed series (reference count 0) does
            /// nothing. Otherwise the reload is posted to the message queue.
            /// </summary>
            public void Run()
            {
                if (outerInstance.myRefCounter > 0)
                {
                    outerInstance.myRolloverEventInProgress = true;
                    // Setting the flag first makes further rollover signals be ignored until the
                    // reload finishes.
                    MessageQueuePoster.Post(new Action(outerInstance.OnRollOverEvent));
                }
            }
        }

        /// <summary>
        /// Tracks per-field paging state: the end time of the next backward page, the oldest time
        /// received, whether the field is complete overall and in the current round, and which
        /// client ids are in flight for which fields.
        /// </summary>
        public class RequestInformation
        {
            /// <summary>
            /// The series whose exchange and aggregation decide the additional-field rules.
            /// </summary>
            private readonly McFlexTimeSeries myTimeSeries;
            /// <summary>
            /// Requested end time; MaxValue means open-ended.
            /// </summary>
            private readonly DateTime myEndTime;
            private readonly string myExchangeName;

            /// <summary>
            /// Field of the current request; null until first set, and then Field falls back to
            /// myDefaultField.
            /// </summary>
            internal TimeSeriesField myField;
            /// <summary>
            /// Fallback field, first the first tick field, later replaced by the series' special
            /// default.
            /// </summary>
            internal TimeSeriesField myDefaultField;

            /// <summary>
            /// End time of the next backward page per field; MinValue means none recorded.
            /// </summary>
            internal Dictionary<TimeSeriesField, DateTime> myFieldsToEndDateTime = new Dictionary<TimeSeriesField, DateTime>();
            /// <summary>
            /// Overall completion per field; null entries count neither as complete nor as
            /// blocking.
            /// </summary>
            internal Dictionary<TimeSeriesField, bool?> myCompletedFields = new Dictionary<TimeSeriesField, bool?>();
            /// <summary>
            /// Completion per field within the current round of paging.
            /// </summary>
            internal Dictionary<TimeSeriesField, bool?> myCompletedFieldsForRound = new Dictionary<TimeSeriesField, bool?>();
            /// <summary>
            /// Fields the series downloads.
            /// </summary>
            internal HashSet<TimeSeriesField> myRequestedFields = new HashSet<TimeSeriesField>();

            /// <summary>
            /// Client id to field for requests in flight.
            /// </summary>
            internal Dictionary<int, TimeSeriesField> myCurrentRequests = new Dictionary<int, TimeSeriesField>();
            /// <summary>
            /// Field to client id, used to see whether a field is in flight.
            /// </summary>
            private readonly Dictionary<TimeSeriesField, int> myCurrentRequestsInverse = new Dictionary<TimeSeriesField, int>();
            /// <summary>
            /// Fields whose forward paging has finished.
            /// </summary>
            private readonly Dictionary<TimeSeriesField, bool> myFieldsToFutureFinished = new Dictionary<TimeSeriesField, bool>();
            /// <summary>
            /// Oldest received time per field: MaxValue before data, MinValue once complete.
            /// </summary>
            private readonly Dictionary<TimeSeriesField, DateTime> myFieldsToFirstDateTime = new Dictionary<TimeSeriesField, DateTime>();
            /// <summary>
            /// Fields whose snapshot has not yet been pushed through OnFieldsChanged.
            /// </summary>
            private readonly HashSet<TimeSeriesField> myFieldsWOSnapShot = new HashSet<TimeSeriesField>();

            /// <summary>
            /// Parser extras per client id, released with the id.
            /// </summary>
            private readonly Dictionary<int, FlexParserAdditionalInfo> myCurrentParserInfo = new Dictionary<int, FlexParserAdditionalInfo>();
            /// <summary>
            /// Additional fields covered by requests in flight.
            /// </summary>
            private HashSet<TimeSeriesField> myCurrentAdditionalRequestedFields = new HashSet<TimeSeriesField>();
            /// <summary>
            /// Additional field to its owning tick field, filled by Initialize.
            /// </summary>
            protected Dictionary<TimeSeriesField, TimeSeriesField> myAdditionalFieldsBoundTo = new Dictionary<TimeSeriesField, TimeSeriesField>();

            /// <summary>
            /// Back-adjustment per field from the last continuous-contract reply.
            /// </summary>
            internal Dictionary<TimeSeriesField, int> myLastBackAdjustment = new Dictionary<TimeSeriesField, int>();

            public RequestInformation(McFlexTimeSeries timeSeries, TimeSeriesField[] fields, DateTime endTime)
            {
                myTimeSeries = timeSeries;
                myExchangeName = timeSeries.myExchange.Name;
                myEndTime = endTime;
                foreach (TimeSeriesField fld in fields)
                {
                    // An open end (MaxValue) is stored as MinValue. A MinValue end means "up to
                    // now" and is replaced with RequestedEndTime when sent.
                    myFieldsToEndDateTime[fld] = endTime == DateTime.MaxValue ? DateTime.MinValue : endTime;
                    // MaxValue means no data received yet, and MinValue means the field reached
                    // the start of history (set by ApplyComplete).
                    myFieldsToFirstDateTime[fld] = DateTime.MaxValue;
                }
                // fields must not be empty, or this indexing throws.
                myDefaultField = fields[0];
                // Every field starts without a snapshot.
                myFieldsWOSnapShot.UnionWith(myFieldsToEndDateTime.Keys);
            }

            /// <summary>
            /// Earliest oldest time among fields with data, or MaxValue when none has any.
            /// </summary>
            public DateTime FirstDateTime
            {
                get
                {
                    var result = DateTime.MaxValue;
                    foreach (TimeSeriesField fld in myFieldsToFirstDateTime.Keys)
                    {
                        // Completed fields hold MinValue, so one complete field makes the result
                        // MinValue.
                        if ((myFieldsToFirstDateTime[fld] != DateTime.MaxValue) && (myFieldsToFirstDateTime[fld] < result))
                        {
                            result = myFieldsToFirstDateTime[fld];
                        }
                    }

                    return result;
                }
            }

            /// <summary>
            /// The result is empty unless at least one other field has started receiving data. So
            /// one field reaching the bar alone does not trigger another round.
            /// </summary>
            public List<TimeSeriesField> GetFieldsStartingAt(DateTime dt)
            {
                var result = new List<TimeSeriesField>();
                if (dt == DateTime.MinValue)
                {
                    return result;
                }
                bool more = false;
                foreach (TimeSeriesField tsf in myFieldsToFirstDateTime.Keys)
                {
                    if (myFieldsToFirstDateTime[tsf] == dt)
                    {
                        result.Add(tsf);
                    }
                    else if (myFieldsToFirstDateTime[tsf] != DateTime.MaxValue)
                    {
                        more = true;
                    }
                }
                return more ? result : new List<TimeSeriesField>();
            }

            /// <summary>
            /// True when a field with data, not yet complete, has its oldest time after dt;
            /// MinValue asks nothing.
            /// </summary>
            public bool HasFieldsStartingAfter(DateTime dt)
            {
                if (dt == DateTime.MinValue)
                {
                    return false;
                }
                foreach (TimeSeriesField tsf in myFieldsToFirstDateTime.Keys)
                {
                    // MaxValue (no data) and MinValue (complete) are both ignored.
                    if (myFieldsToFirstDateTime[tsf] != DateTime.MaxValue && myFieldsToFirstDateTime[tsf] != DateTime.MinValue && myFieldsToFirstDateTime[tsf] > dt)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Fields marked complete whose oldest recorded time is at or after dt; MinValue gives
            /// an empty list.
            /// </summary>
            public List<TimeSeriesField> GetFieldsWithDataAtOrAfter(DateTime dt)
            {
                var result = new List<TimeSeriesField>();
                if (dt == DateTime.MinValue)
                {
                    return result;
                }

                foreach (TimeSeriesField tsf in myFieldsToFirstDateTime.Keys)
                {
                    // A field needs a completion entry to be counted.
                    if (myFieldsToFirstDateTime[tsf] >= dt && myCompletedFields.ContainsKey(tsf))
                    {
                        if ((myCompletedFields[tsf]).GetValueOrDefault())
                        {
                            result.Add(tsf);
                        }
                    }
                }
                if (logger.DebugEnabled && result.Count > 0)
                {
                    logger.debug("Fields with data at or after " + dt.ToString() + ": " + string.Join(", ", result.Select(x => x.Name)));
                }
                return result;
            }

            /// <summary>
            /// Binds each additional field to its owning tick field, for daily-and-larger series
            /// only; returns this for chaining.
            /// </summary>
            public virtual RequestInformation Initialize(TimeSeriesField[] tickFields)
            {
                FlexDictionaryManager manager = FlexDictionaryManager.Instance;
                foreach (TimeSeriesField tickField in tickFields)
                {
                    // Only fields with parser extras have additional fields.
                    if (ShouldUseAdditionalFieldsInRequests() && manager.HasParserAdditionalInfoFor(myExchangeName, tickField))
                    {
                        var bulkInfo = manager.GetParserAdditionalInfoFor(myExchangeName, tickField).AdditionalFields;
                        foreach (TimeSeriesField pair in bulkInfo)
                        {
                            myAdditionalFieldsBoundTo[pair] = tickField;
                        }
                    }
                }

                return this;
            }

            /// <summary>
            /// Membership in the requested set.
            /// </summary>
            internal bool IsFieldRequested(TimeSeriesField fld)
            {
                return myRequestedFields.Contains(fld);
            }

            public virtual TimeSeriesField DefaultField
            {
                get
                {
                    return myDefaultField;
                }
                set
                {
                    myDefaultField = value;
                }
            }

            /// <summary>
            /// Setting registers the field, adding default entries without overwriting existing
            /// ones.
            /// </summary>
            public virtual TimeSeriesField Field
            {
                get
                {
                    // Falls back to the default field until one is set.
                    return myField ?? myDefaultField;
                }
                // No oldest-time entry is added here, so GetStartDateTime reports MinValue for
                // fields first seen through this setter.
                set
                {
                    myField = value;
                    if (!myRequestedFields.Contains(value))
                    {
                        myRequestedFields.Add(value);
                    }
                    if (!myCompletedFields.ContainsKey(value))
                    {
                        myCompletedFields[value] = false;
                    }
                    if (!myCompletedFieldsForRound.ContainsKey(value))
                    {
                        myCompletedFieldsForRound[value] = false;
                    }
                    // A new field starts with no recorded end.
                    if (!myFieldsToEndDateTime.ContainsKey(value))
                    {
                        myFieldsToEndDateTime[value] = DateTime.MinValue;
                    }
                }
            }

            public void RemoveFromRequested(TimeSeriesField tickField)
            {
                myRequestedFields.Remove(tickField);
            }

            /// <summary>
            /// Adds a field to the requested set; returns false when it was already there.
            /// </summary>
            public virtual bool AddFieldRequest(TimeSeriesField fld)
            {
                // The first request ever becomes the current field.
                if (myField == null)
                {
                    Field = fld;
                    return true;
                }
                // A duplicate request returns false below and changes nothing.
                if (!myRequestedFields.Contains(fld))
                {
                    myRequestedFields.Add(fld);
                }
                else
                {
                    // Already requested.
                    return false;
                }
                if (!myCompletedFields.ContainsKey(fld))
                {
                    myCompletedFields[fld] = false;
                }
                if (!myCompletedFieldsForRound.ContainsKey(fld))
                {
                    myCompletedFieldsForRound[fld] = false;
                }
                if (!myFieldsToEndDateTime.ContainsKey(fld))
                {
                    // Same end time rule as the constructor.
                    myFieldsToEndDateTime[fld] = myEndTime == DateTime.MaxValue ? DateTime.MinValue : myEndTime;
                }
                if (!myFieldsToFirstDateTime.ContainsKey(fld))
                {
                    myFieldsToFirstDateTime[fld] = DateTime.MaxValue;
                }
                return true;
            }

            public string GetRequestFieldInternalName(TimeSeriesField tickField)
            {
                return tickField.RealInternalName;
            }

            /// <summary>
            /// Counts as complete only when at least one field exists and none is still false. Null
            /// entries do not block completion.
            /// </summary>
            public virtual bool Complete
            {
                get
                {
                    if (myCompletedFields.Count == 0)
                    {
                        return false;
                    }

                    foreach (bool? isCompleted in myCompletedFields.Values)
                    {
                        if (isCompleted == false)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// Copies each field's overall completion into its round flag, so the next round skips
            /// finished fields.
            /// </summary>
            public virtual void ResetRound()
            {
                foreach (TimeSeriesField fld in new List<TimeSeriesField>(myCompletedFieldsForRound.Keys))
                {
                    myCompletedFieldsForRound[fld] = myCompletedFields[fld];
                }
            }

            /// <summary>
            /// The same reset for the listed fields only.
            /// </summary>
            public virtual void ResetRoundForFields(List<TimeSeriesField> fields)
            {
                foreach (TimeSeriesField fld in fields)
                {
                    myCompletedFieldsForRound[fld] = myCompletedFields[fld];
                }
            }

            /// <summary>
            /// Opens the round for one field, even when it had finished it.
            /// </summary>
            public virtual void ResetRoundField(TimeSeriesField fld)
            {
                myCompletedFieldsForRound[fld] = false;
            }

            /// <summary>
            /// Unknown and null entries count as incomplete.
            /// </summary>
            public virtual bool IsComplete(TimeSeriesField tickField)
            {
                if (myCompletedFields.ContainsKey(tickField))
                {
                    return myCompletedFields[tickField].GetValueOrDefault();
                }
                return false;
            }

            /// <summary>
            /// Unknown and null entries count as incomplete for the round.
            /// </summary>
            public virtual bool IsCompleteRound(TimeSeriesField tickField)
            {
                if (myCompletedFieldsForRound.ContainsKey(tickField))
                {
                    return myCompletedFieldsForRound[tickField].GetValueOrDefault();
                }
                return false;
            }

            /// <summary>
            /// A copy, so callers can change it.
            /// </summary>
            public virtual HashSet<TimeSeriesField> AllRequestedTickFields
            {
                get
                {
                    return new HashSet<TimeSeriesField>(myRequestedFields);
                }
            }

            /// <summary>
            /// Additional fields take part in requests only for daily-and-larger series.
            /// </summary>
            protected internal virtual bool ShouldUseAdditionalFieldsInRequests()
            {
                return (this.myTimeSeries.Aggregation == Aggregation.DAILY) ||
                       (this.myTimeSeries.Aggregation == Aggregation.WEEKLY) ||
                       (this.myTimeSeries.Aggregation == Aggregation.MONTHLY) ||
                       (this.myTimeSeries.Aggregation == Aggregation.QUARTERLY) ||
                       (this.myTimeSeries.Aggregation == Aggregation.YEARLY);
            }

            /// <summary>
            /// Adds the parser-additional fields of tickField to the requested set with default
            /// entries.
            /// </summary>
            protected internal virtual void ApplyRequestForAdditionalFields(TimeSeriesField tickField)
            {
                FlexDictionaryManager manager = FlexDictionaryManager.Instance;
                if (ShouldUseAdditionalFieldsInRequests() && manager.HasParserAdditionalInfoFor(myExchangeName, tickField))
                {
                    var bulkInfo = manager.GetParserAdditionalInfoFor(myExchangeName, tickField).AdditionalFields;
                    foreach (TimeSeriesField pair in bulkInfo)
                    {
                        // Fields already requested keep their state.
                        if (myRequestedFields.Contains(pair) == false)
                        {
                            myRequestedFields.Add(pair);
                            if (myCompletedFields.ContainsKey(pair) == false)
                            {
                                myCompletedFields[pair] = false;
                            }
                            if (myCompletedFieldsForRound.ContainsKey(pair) == false)
                            {
                                myCompletedFieldsForRound[pair] = false;
                            }
                            if (myFieldsToEndDateTime.ContainsKey(pair) == false)
                            {
                                myFieldsToEndDateTime[pair] = DateTime.MinValue;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Records the end time for the field and for its parser-additional fields that already
            /// have an end time entry.
            /// </summary>
            public virtual void UpdateEndDateTime(DateTime endDateTime, TimeSeriesField tickField)
            {
                myFieldsToEndDateTime[tickField] = endDateTime;

                // Only daily-and-larger series propagate the end time.
                if (ShouldUseAdditionalFieldsInRequests())
                {
                    if (FlexDictionaryManager.Instance.HasParserAdditionalInfoFor(myExchangeName, tickField))
                    {
                        var bulkInfo = FlexDictionaryManager.Instance.GetParserAdditionalInfoFor(myExchangeName, tickField).AdditionalFields;
                        foreach (TimeSeriesField pair in bulkInfo)
                        {
                            if (myFieldsToEndDateTime.ContainsKey(pair))
                            {
                                myFieldsToEndDateTime[pair] = endDateTime;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Marks the field done for this round, and its parser-additional fields when legacy
            /// breaking is on.
            /// </summary>
            public virtual void MarkCompleteRound(TimeSeriesField tickField)
            {
                myCompletedFieldsForRound[tickField] = true;
                MarkCompleteRoundForAdditionalFields(tickField);
            }

            /// <summary>
            /// Only additional fields already tracked are marked.
            /// </summary>
            protected internal virtual void MarkCompleteRoundForAdditionalFields(TimeSeriesField tickField)
            {
                if (FlexDictionaryManager.TryToBreakLegacySymbols && FlexDictionaryManager.Instance.HasParserAdditionalInfoFor(myExchangeName, tickField))
                {
                    var bulkInfo = FlexDictionaryManager.Instance.GetParserAdditionalInfoFor(myExchangeName, tickField).AdditionalFields;
                    foreach (TimeSeriesField pair in bulkInfo)
                    {
                        if (myCompletedFieldsForRound.ContainsKey(pair))
                        {
                            myCompletedFieldsForRound[pair] = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Marks the field complete for good.
            /// </summary>
            public virtual void ApplyComplete(TimeSeriesField tickField)
            {
                myCompletedFields[tickField] = true;
                // MinValue as the oldest time means the field reached the start of history.
                myFieldsToFirstDateTime[tickField] = DateTime.MinValue;

                ApplyCompleteForAdditionalFields(tickField);
            }

            /// <summary>
            /// With legacy breaking, the field's parser-additional fields that are already tracked
            /// are marked complete too.
            /// </summary>
            protected internal virtual void ApplyCompleteForAdditionalFields(TimeSeriesField tickField)
            {
                if (FlexDictionaryManager.TryToBreakLegacySymbols && FlexDictionaryManager.Instance.HasParserAdditionalInfoFor(myExchangeName, tickField))
                {
                    var bulkInfo = FlexDictionaryManager.Instance.GetParserAdditionalInfoFor(myExchangeName, tickField).AdditionalFields;
                    foreach (TimeSeriesField pair in bulkInfo)
                    {
                        if (myCompletedFields.ContainsKey(pair))
                        {
                            myCompletedFields[pair] = true;
                            myFieldsToFirstDateTime[tickField] = DateTime.MinValue;
                        }
                    }
                }
            }

            /// <summary>
            /// Resets all paging after a reconnect or rollover. Requested fields and start times
            /// are kept, and end times return to the configured end.
            /// </summary>
            public virtual void Clear()
            {
                foreach (TimeSeriesField fld in new List<TimeSeriesField>(myFieldsToEndDateTime.Keys))
                {
                    if (myFieldsToEndDateTime.ContainsKey(fld))
                    {
                        myFieldsToEndDateTime[fld] = myEndTime;
                    }
                    if (myCompletedFields.ContainsKey(fld))
                    {
                        myCompletedFields[fld] = false;
                    }
                    if (myCompletedFieldsForRound.ContainsKey(fld))
                    {
                        myCompletedFieldsForRound[fld] = false;
                    }
                }
                // All ids in flight are forgotten, so late replies for them are ignored.
                myCurrentRequests.Clear();
                myCurrentRequestsInverse.Clear();
                myCurrentParserInfo.Clear();
                myCurrentAdditionalRequestedFields.Clear();
            }

            /// <summary>
            /// Picks the first requested field with a completion entry equal to false; null entries
            /// are skipped.
            /// </summary>
            public bool UseDefaultOrSearchAnotherAppropriateField()
            {
                foreach (TimeSeriesField requestedField in myRequestedFields)
                {
                    // A requested field without a completion entry makes this indexer throw.
                    if (myCompletedFields[requestedField] == false)
                    {
                        Field = requestedField;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Picks the next field that has not finished this round and has no request in flight.
            /// It returns false when none is left, and that ends the batch loops.
            /// </summary>
            public bool UseDefaultOrSearchAnotherAppropriateFieldForRound()
            {
                foreach (TimeSeriesField currentField in myRequestedFields)
                {
                    // A null round flag counts as not finished.
                    bool conditionForNotCompletedField = (myCompletedFieldsForRound[currentField].GetValueOrDefault() == false);
                    // A field with a request in flight is not picked again.
                    bool conditionForExistingRequest = (myCurrentRequestsInverse.ContainsKey(currentField) == false);
                    if (conditionForNotCompletedField && conditionForExistingRequest)
                    {
                        Field = currentField;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 0 when no adjustment was recorded for the field.
            /// </summary>
            public int GetLastBackAdjustmentFor(TimeSeriesField tickField)
            {
                if (myLastBackAdjustment.ContainsKey(tickField) == false)
                {
                    return 0;
                }
                return myLastBackAdjustment[tickField];
            }

            public void SetLastBackAdjustmentFor(TimeSeriesField tickField, int backAdjustment)
            {
                myLastBackAdjustment[tickField] = backAdjustment;
            }

            /// <summary>
            /// MinValue for unknown fields.
            /// </summary>
            public DateTime GetStartDateTime(TimeSeriesField field)
            {
                return (!myFieldsToFirstDateTime.ContainsKey(field)) ? DateTime.MinValue : myFieldsToFirstDateTime[field];
            }

            /// <summary>
            /// MinValue for unknown fields.
            /// </summary>
            public DateTime GetEndDateTime(TimeSeriesField tickField)
            {
                if (myFieldsToEndDateTime.ContainsKey(tickField))
                {
                    return myFieldsToEndDateTime[tickField];
                }
                return DateTime.MinValue;
            }

            /// <summary>
            /// False for unknown fields.
            /// </summary>
            public bool IsFutureComplete(TimeSeriesField field)
            {
                return myFieldsToFutureFinished.ContainsKey(field) && myFieldsToFutureFinished[field];
            }

            public void ApplyFutureComplete(TimeSeriesField field)
            {
                myFieldsToFutureFinished[field] = true;
            }

            /// <summary>
            /// Overwrites the field's oldest received time.
            /// </summary>
            public void UpdateFirstDateTime(DateTime firstDateTime, TimeSeriesField field)
            {
                myFieldsToFirstDateTime[field] = firstDateTime;
            }

            /// <summary>
            /// Registers a request id for a field. With TryToBreakLegacySymbols, an additional
            /// field is redirected to the field that owns it, and parser extras are attached to the
            /// id.
            /// </summary>
            public void ApplyClientData(int clientData, TimeSeriesField tickField)
            {
                // With legacy breaking, an additional field is tracked under its owner.
                if (FlexDictionaryManager.TryToBreakLegacySymbols && myAdditionalFieldsBoundTo.ContainsKey(tickField))
                {
                    tickField = myAdditionalFieldsBoundTo[tickField];
                }

                // Both directions are kept in step for later lookups.
                myCurrentRequests[clientData] = tickField;
                myCurrentRequestsInverse[tickField] = clientData;

                FlexDictionaryManager manager = FlexDictionaryManager.Instance;
                // With legacy breaking the parser extras are attached to the id.
                if (FlexDictionaryManager.TryToBreakLegacySymbols && manager.HasParserAdditionalInfoFor(myExchangeName, tickField))
                {
                    FlexParserAdditionalInfo parserInfo = manager.GetParserAdditionalInfoFor(myExchangeName, tickField);
                    myCurrentParserInfo[clientData] = parserInfo;
                    myCurrentAdditionalRequestedFields.UnionWith(parserInfo.AdditionalFields);

                    ApplyAdditionalInfoForFlexDataParser(clientData, parserInfo);
                }

                // The field just registered becomes the current field.
                Field = tickField;
            }

            /// <summary>
            /// Passes the extras to the parser for this id.
            /// </summary>
            protected virtual void ApplyAdditionalInfoForFlexDataParser(int clientData, FlexParserAdditionalInfo additionalInfo)
            {
                FlexDataParser.SetAdditionalParsingInformation(clientData, additionalInfo);
            }

            /// <summary>
            /// True while the id is in flight.
            /// </summary>
            public bool HasClientData(int clientData)
            {
                return myCurrentRequests.ContainsKey(clientData);
            }

            /// <summary>
            /// Removes an id in both directions, including any other fields that pointed at it, and
            /// releases the additional fields its parser info covered.
            /// </summary>
            public void RemoveClientData(int clientData)
            {
                // Unknown ids skip the field cleanup.
                TimeSeriesField tsf = myCurrentRequests.ContainsKey(clientData) ? myCurrentRequests[clientData] : null;
                if (tsf != null)
                {
                    myCurrentRequests.Remove(clientData);
                    myCurrentRequestsInverse.Remove(tsf);
                    // Runs after the forward entry is removed, so it cleans up tick requests where
                    // several fields share one id.
                    foreach (TimeSeriesField fld in new HashSet<TimeSeriesField>(from x in myCurrentRequestsInverse where x.Value == clientData select x.Key))
                    {
                        myCurrentRequestsInverse.Remove(fld);
                    }
                }

                // Parser extras are released even for ids without a field entry.
                if (myCurrentParserInfo.ContainsKey(clientData))
                {
                    FlexParserAdditionalInfo additionalInfo = myCurrentParserInfo.ContainsKey(clientData) ? myCurrentParserInfo[clientData] : null;
                    if (additionalInfo != null)
                    {
                        myCurrentParserInfo.Remove(clientData);
                        // The extras' fields leave the in-flight additional set.
                        myCurrentAdditionalRequestedFields = new HashSet<TimeSeriesField>(myCurrentAdditionalRequestedFields.Except(additionalInfo.AdditionalFields));
                    }
                }

            }

            /// <summary>
            /// True while any id is registered.
            /// </summary>
            public bool HasPendingRequests()
            {
                return myCurrentRequests.Count != 0;
            }

            /// <summary>
            /// In flight either directly or as an additional field of another request.
            /// </summary>
            public bool HasPendingRequestFor(TimeSeriesField tickField)
            {
                return myCurrentRequestsInverse.ContainsKey(tickField) || (myCurrentAdditionalRequestedFields.Count > 0 && myCurrentAdditionalRequestedFields.Contains(tickField));
            }

            /// <summary>
            /// Null for unknown ids.
            /// </summary>
            public TimeSeriesField GetUpdateField(int clientData)
            {
                if (!myCurrentRequests.ContainsKey(clientData))
                {
                    return null;
                }
                return myCurrentRequests[clientData];
            }

            /// <summary>
            /// Every field registered under the id; tick requests can share one id.
            /// </summary>
            public HashSet<TimeSeriesField> GetUpdateFields(int clientData)
            {
                HashSet<TimeSeriesField> result = new HashSet<TimeSeriesField>();
                foreach (KeyValuePair<TimeSeriesField, int> entry in myCurrentRequestsInverse)
                {
                    if (entry.Value == clientData)
                    {
                        result.Add(entry.Key);
                    }
                }
                return result;
            }

            /// <summary>
            /// True while the field's snapshot has not been pushed.
            /// </summary>
            public bool HasSnapShotField(TimeSeriesField field)
            {
                return myFieldsWOSnapShot.Contains(field);
            }

            public void RemoveSnapShotField(TimeSeriesField field)
            {
                myFieldsWOSnapShot.Remove(field);
            }

            /// <summary>
            /// True while any snapshot is still pending.
            /// </summary>
            public bool HasMoreSnapShotFields()
            {
                return (myFieldsWOSnapShot.Count != 0);
            }

            /// <summary>
            /// Drops all pending snapshots, used for ticks after history ends.
            /// </summary>
            public virtual void ClearFieldsWOSnapShotForTick()
            {
                myFieldsWOSnapShot.Clear();
            }

            /// <summary>
            /// Returns true only for a field recorded as not complete that has no end-time entry.
            /// Such a field was never registered by Field or AddFieldRequest.
            /// </summary>
            public virtual bool SkipField(TimeSeriesField tickField)
            {
                if (!myFieldsToEndDateTime.ContainsKey(tickField))
                {
                    if (myCompletedFields.ContainsKey(tickField))
                    {
                        bool? isComplete = myCompletedFields[tickField];
                        return isComplete.GetValueOrDefault() == false && isComplete != null;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }
    }
}
