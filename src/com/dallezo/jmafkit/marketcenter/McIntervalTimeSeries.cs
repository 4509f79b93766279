/*
 * Keeps a chart series of tick, second, volume, price-change or range bars for one symbol, fed by
 * a market-data session. SendRequest clears state, attaches an active record and asks for the last
 * five days, and OnBarsSet prepends to myBars each response that matches the pending m_clientData
 * id. Stepping an iterator back past the oldest bar makes RequestMoreData ask for the preceding 12
 * hours, one request at a time. Live record updates go through MyActiveRecordListener, which
 * appends or merges bars under m_barsSyncObj, and observers and status listeners hear of each
 * change. Clone and Dispose share one instance by reference counting.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LanriLia.IOHelpers;
using LanriLia.CommonUtils;
using LanriLia.NetworkDataHandlers;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.util;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.charts.util;

namespace com.dallezo.jmafkit.marketcenter
{
    public class McIntervalTimeSeries : CommunicationEventsAdapter, HistoryTimeSeries, TickTraverserDataSupplier, SymbolInfoListener, CloneTestable
    {
        //ordinals do not really matter here, it is a list of all possibly 
        //represented fields in this TimeSeries.
        //those marked as inUse are currently used.
        //This set is returned by
        //getTimeSeriesFields()

        private static readonly TimeSeriesField[] FIELD_STORAGE =
        {
              StandardFields.defaultDoubleField //inUse=inUse,           Constructor 0
            , StandardFields.open             //inUse=inUse,           Constructor 1
            , StandardFields.high             //inUse=inUse,           Constructor 2
            , StandardFields.low              //inUse=inUse,           Constructor 3
            , StandardFields.close            //inUse=inUse,           Constructor 4
            , StandardFields.bid              //inUse=inUse,           Constructor 5
            , StandardFields.ask              //inUse=inUse,           Constructor 6
            , StandardFields.volume           //inUse=inUse,           Constructor 7
            , StandardFields.openInterest     //inUse=inUse,           Constructor 8
            , StandardFields.split            //inUse=inUse,           Constructor 9
            , StandardFields.hassplit         //inUse=inUse,           Constructor 10
            , StandardFields.opinion          //inUse=inUse,           Constructor 11
            , StandardFields.hasopinion       //inUse=inUse,           Constructor 12
            , StandardFields.hasrecogniabear  //inUse=inUse,           Constructor 13
            , StandardFields.hasrecogniabull  //inUse=inUse,           Constructor 14
            , StandardFields.dividend         //inUse=inUse,           Constructor 15
            , StandardFields.hasdividend      //inUse=inUse,           Constructor 16
            , StandardFields.earnings         //inUse=inUse,           Constructor 17
            , StandardFields.hasearnings      //inUse=inUse,           Constructor 18
            , StandardFields.yearlyhigh       //inUse=inUse,           Constructor 19
            , StandardFields.hasyearlyhigh    //inUse=inUse,           Constructor 20
            , StandardFields.yearlylow        //inUse=inUse,           Constructor 21
            , StandardFields.hasyearlylow     //inUse=inUse            Constructor 22
        };

        /// <summary>
        /// A single-entry array, so PossibleFieldCombinations offers exactly one combination: the
        /// full FIELD_STORAGE list.
        /// </summary>
        private static readonly TimeSeriesField[][] POSSIBLE_FIELD_STORAGE = { FIELD_STORAGE };

        /// <summary>
        /// Status codes held in myStatus and passed to StatusListener callbacks. Iterators and
        /// GetSmallerOrEqualIterator ask for older history only when the status is Status_OK and
        /// myAreBarsInitialized is true.
        /// </summary>
        private const int Status_OK = 0;
        private const int Status_WORKING = 1;
        private const int Status_ERROR = 2;
        private const int Status_CONNECTION_LOST = 3;

        /// <summary>
        /// Sentinels stored in m_clientData between requests. Ready lets RequestMoreData send the
        /// next history request; Exhausted makes Complete true and keeps RequestMoreData from
        /// sending anything.
        /// </summary>
        private const int ClientData_Ready = -1;
        private const int ClientData_Exhausted = -2;

        /// <summary>
        /// Leading byte written by PrepareMessage and by PrepareMessageNewProtocol respectively, so
        /// the server can tell the two request layouts apart.
        /// </summary>
        private const byte Request_SeriesChartStandard = 11;
        private const byte Request_SeriesChart = 12;

        /// <summary>
        /// DEFAULT_INTERVAL_VALUE only seeds myIntervalValue in the parameterless constructor.
        /// DEFAULT_REQUEST_SIZE is the NBARS value of the old-protocol message; the new protocol
        /// uses myDefaultRequestSize instead.
        /// </summary>
        private const int DEFAULT_INTERVAL_VALUE = 10;
        private const int DEFAULT_REQUEST_SIZE = 250;

        /// <summary>
        /// Guards myBars. OnBarsSet prepends history under it and MyActiveRecordListener appends or
        /// replaces the newest bar under it, so the two writers never interleave.
        /// </summary>
        private readonly object m_barsSyncObj = new object();

        /// <summary>
        /// Guards myTimeSeriesObservers. The notify methods hold it for the whole loop over
        /// observers, so the list cannot change while it is being enumerated.
        /// </summary>
        private readonly object m_obsSyncObj = new object();

        /// <summary>
        /// Guards myStatusListeners in the same way, including while NotifyStatusListeners walks
        /// the list.
        /// </summary>
        private readonly object m_statusSyncObj = new object();

        /// <summary>
        /// Sets neutral defaults; the public constructor chains here and then fills in the session,
        /// symbol and request parameters. myRefCount starts at 1 for the creator's reference.
        /// myTradingSessions starts at DEFAULT_TRADING_SESSIONS until ProcessSession installs
        /// validated sessions.
        /// </summary>
        internal McIntervalTimeSeries()
        {
            myRefCount = 1;
            mySession = null;
            mySymbolName = "";
            myIsIndex = myIsForex = false;
            mySymbolInfo = null;
            myAggregation = null;
            myIntervalValue = DEFAULT_INTERVAL_VALUE;
            myBars = new List<BarData>();
            // One finder is reused for every lookup; FindBarPositionSmallerThanOrEqualTo sets its
            // Target right before each Find.
            myFinderSmallerOrEqual = new FinderSmallerOrEqual(this);

            myAreBarsInitialized = false;
            myTimeSeriesObservers = new List<TimeSeriesObserver>();

            myStatus = Status_OK;
            myStatusDescription = new SimpleStatusDescription("OK");
            myStatusListeners = new List<StatusListener>();

            myIntervalStart = myIntervalEnd = DateTime.MinValue;
            myRecord = null;
            // Created here so that InitActiveRecord can attach it to the first record;
            // DisposeActiveRecord replaces it each time a record is released.
            myRecordListener = new MyActiveRecordListener(this);

            myShowAllSessions = false;
            myTradingSessions = DEFAULT_TRADING_SESSIONS;
            myTimeTemplate = null;
            myShowAllInfos = false;
        }

        /// <summary>
        /// Cursor over myBars for charts. m_pos is a bar index, and -1 means the head, before the
        /// oldest loaded bar. Reads take an offset relative to m_pos and return an undefined
        /// sentinel or null when the resulting position falls outside 0..Count-1.
        /// </summary>
        private class SeriesIterator : TimeSeriesIterator, defaultseriesiterator.SimpleDateTimeIterator
        {
            private readonly McIntervalTimeSeries outerInstance;
            internal int m_pos;
            internal Aggregation m_aggregation;

            /// <summary>
            /// When true, the open, high, low and close reads fall back to the bar's Settlement
            /// wherever that price itself is undefined.
            /// </summary>
            public bool UseSettleWhereNoOHLC { get; set; }

            internal SeriesIterator(McIntervalTimeSeries outerInstance, int pos, Aggregation aggregation)
            {
                this.outerInstance = outerInstance;
                m_pos = pos;
                m_aggregation = aggregation;
            }

            /// <summary>
            /// Moves forward one bar. On the newest bar it stays put and returns false, so a loop
            /// over Increment ends at ElementCount - 1.
            /// </summary>
            public virtual bool Increment()
            {
                if (m_pos < ElementCount - 1)
                {
                    m_pos++;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Moving back from index 0 lands on the head (-1) and still returns true. Only a call
            /// made at the head returns false, and that call also asks for older history when the
            /// series is loaded and OK. The bars arrive later through OnBarsSet, so the caller does
            /// not see them on this call.
            /// </summary>
            public virtual bool Decrement()
            {
                if (m_pos != - 1)
                {
                    m_pos--;
                    return true;
                }
                    //  requesting more data
                else if (outerInstance.Status == Status_OK && outerInstance.myAreBarsInitialized)
                {
                    outerInstance.RequestMoreData(outerInstance.myIntervalStart);
                }
                return false;
            }

            /// <summary>
            /// Start time of the current bar, or DateTime.MinValue at the head.
            /// </summary>
            public virtual DateTime GetTime()
            {
                return m_pos != - 1 ? GetSeriesElement(m_pos).StartTime : DateTime.MinValue;
            }

            public virtual bool AtHead
            {
                get
                {
                    return m_pos == - 1;
                }
                
            }

            /// <summary>
            /// The single-argument readers all read the current bar, that is, offset 0.
            /// </summary>
            public virtual System.Object ReadField(TimeSeriesField field)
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
            /// Always true, because stepping back from the head requests older bars on demand.
            /// </summary>
            public virtual bool HistoryAvailable
            {
                get
                {
                    return true;
                }
                
            }

            /// <summary>
            /// Returns boxed bar values by field ordinal. A special field yields a ShortBarData
            /// built from its child fields: the first four children fill Open, High, Low and Close,
            /// and a fifth fills MidPoint when the field has one. Ordinals not listed return null.
            /// </summary>
            public virtual System.Object ReadField(TimeSeriesField field, int offset)
            {
                int pos = m_pos + offset;
                if (pos < 0 || pos >= outerInstance.myBars.Count)
                    return null;
                BarData be = GetSeriesElement(pos);
                if (field.IsSpecialField)
                {
                    ShortBarData cdi = new ShortBarData();
                    SpecialTimeSeriesField specField = (SpecialTimeSeriesField)field;
                    TimeSeriesField[] clf = specField.Children;
                    cdi.Open = ReadDoubleField(clf[0]);
                    cdi.High = ReadDoubleField(clf[1]);
                    cdi.Low = ReadDoubleField(clf[2]);
                    cdi.Close = ReadDoubleField(clf[3]);
                    if (specField.HasMidPpoint())
                    {
                        cdi.MidPoint = ReadDoubleField(clf[4]);
                    }
                    return cdi;
                }
                switch (field.Ordinal)
                {
                    
                case 4: 
                    return be.Volume;

                case 5: 
                    return be.OpenInt;
                    
                case 13: 
                    return be.Split;
                    
                case 14: 
                    // Split information comes from the symbol info, not from the bar, and is null
                    // while the symbol info is not valid.
                    return outerInstance.mySymbolInfo.SymbolInfoValid ? outerInstance.mySymbolInfo.GetSplitInfo(be.StartTime) : null;
                    
                case 16: 
                    return be.Opinion;
                    
                case 18: 
                    return be.Dividend;
                    
                case 20: 
                    return be.Earnings;
                    
                case 22: 
                    return be.YearlyHigh;
                    
                case 23: 
                {
                    // Builds an HTML label: the symbol name, the date of the high in parentheses,
                    // then the high price in bold. The 52-week high and its date are used when the
                    // 52-week high is defined; otherwise the contract high and its date are used.
                    // The result is null until the active record is initialized.
                    if (!outerInstance.RecordInitialized)
                        return null;
                    return outerInstance.mySymbolName + "&nbsp;(" + StandardActiveFieldFormatter.FormatField(outerInstance.myRecord, Price.IsDefined(outerInstance.myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) ? StandardActiveFields.FIFTYTWO_HIGH_DATE : StandardActiveFields.CONTRACT_HIGH_DATE) + "):&nbsp;&nbsp;<b>" + StandardActiveFieldFormatter.FormatField(outerInstance.myRecord, Price.IsDefined(outerInstance.myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)) ? StandardActiveFields.FIFTYTWO_HIGH : StandardActiveFields.CONTRACT_HIGH, ((LiveFormatDef)outerInstance.myRecord).FormatDefinition, false) + "</b>";
                }
                    
                case 24: 
                    return be.YearlyLow;
                    
                case 25: 
                {
                    // Same label as ordinal 23, but for the low, choosing between the 52-week and
                    // the contract low in the same way.
                    if (!outerInstance.RecordInitialized)
                        return null;
                    return outerInstance.mySymbolName + "&nbsp;(" + StandardActiveFieldFormatter.FormatField(outerInstance.myRecord, Price.IsDefined(outerInstance.myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) ? StandardActiveFields.FIFTYTWO_LOW_DATE : StandardActiveFields.CONTRACT_LOW_DATE) + "):&nbsp;&nbsp;<b>" + StandardActiveFieldFormatter.FormatField(outerInstance.myRecord, Price.IsDefined(outerInstance.myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)) ? StandardActiveFields.FIFTYTWO_LOW : StandardActiveFields.CONTRACT_LOW, ((LiveFormatDef)outerInstance.myRecord).FormatDefinition, false) + "</b>";
                }

                case 27: 
                    return be.RecogniaBear;
                    
                case 28: 
                    return be.RecogniaBull;
                }

                return null;
            }

            /// <summary>
            /// Integer reads. Open interest is cast to int when it is defined, and ordinal 15
            /// always yields 0. Every other ordinal, and every out-of-range position, yields
            /// Price.undefinedInt.
            /// </summary>
            public virtual int ReadIntField(TimeSeriesField field, int offset)
            {
                int pos = m_pos + offset;
                if (pos < 0 || pos >= outerInstance.myBars.Count)
                    return Price.undefinedInt;
                BarData be = GetSeriesElement(pos);
                switch (field.Ordinal)
                {
                    
                case 5: 
                {
                    if (!Price.IsDefined(be.OpenInt))
                        return Price.undefinedInt;
                    else
                        return (int) be.OpenInt;
                }
                    
                case 15: 
                {
                    return 0;
                }
                }
                return Price.undefinedInt;
            }

            /// <summary>
            /// Only ordinal 4, the volume, has a long value here; every other field returns the
            /// undefined int sentinel widened to long.
            /// </summary>
            public virtual long ReadLongField(TimeSeriesField field, int offset)
            {
                int pos = m_pos + offset;
                if (pos < 0 || pos >= outerInstance.myBars.Count)
                    return Price.undefinedLong;
                BarData be = GetSeriesElement(pos);
                return field.Ordinal == 4?(long)be.Volume:Price.undefinedInt;
            }

            /// <summary>
            /// Double reads by ordinal. Derived prices are computed from the bar: ordinal 7
            /// averages open, high, low and close (10, 12, 9 and 11 give 10.5), ordinal 6 is (high
            /// + low) / 2, and ordinal 41 is (high + low + close) / 3. Ordinals 3, 8 and 9 all
            /// return the close.
            /// </summary>
            public virtual double ReadDoubleField(TimeSeriesField field, int offset)
            {
                int pos = m_pos + offset;
                if (pos < 0 || pos >= outerInstance.myBars.Count)
                    return Price.undefined;
                BarData be;
                // Integer fields are read through ReadIntField and converted.
                if (field.FieldClass == typeof(int))
                {
                    return Price.ToDouble(ReadIntField(field, offset));
                }

                if (field.IsSpecialField)
                {
                    // A special field is read through its default child, so a composite field
                    // still gives a single number here.
                    field = ((SpecialTimeSeriesField) field).DefaultChildField;
                }

                be = GetSeriesElement(pos);
                switch (field.Ordinal)
                {
                    
                case 0: 
                    // Settlement is substituted only for an undefined value; a defined open is
                    // returned unchanged even when UseSettleWhereNoOHLC is on.
                    return UseSettleWhereNoOHLC ? (Price.IsUndefined(be.Open) ? be.Settlement : be.Open) : be.Open;
                    
                case 1: 
                    return UseSettleWhereNoOHLC ? (Price.IsUndefined(be.High) ? be.Settlement : be.High) : be.High;
                    
                case 2: 
                    return UseSettleWhereNoOHLC ? (Price.IsUndefined(be.Low) ? be.Settlement : be.Low) : be.Low;
                    
                case 3: 
                case 8:
                case 9:
                    return UseSettleWhereNoOHLC ? (Price.IsUndefined(be.Close) ? be.Settlement : be.Close) : be.Close;
                    
                case 26: 
                    return be.Settlement;
                    
                case 7: 
                    return (be.Open + be.High + be.Low + be.Close) / 4.0;
                    
                case 6: 
                    return (be.High + be.Low) / 2.0;
                    
                case 41: 
                    return (be.High + be.Low + be.Close) / 3.0;
                    
                case 11: 
                    return be.Bid;
                    
                case 12: 
                    return be.Ask;
                    
                case 4: 
                    return be.Volume;

                case 10: 
                    return Price.undefinedInt;
                }
                return Price.undefined;
            }

            /// <summary>
            /// Copies the position and the aggregation into an independent cursor; moving the copy
            /// does not move this one.
            /// </summary>
            public virtual defaultseriesiterator.SimpleDateTimeIterator MakeCopy()
            {
                return new SeriesIterator(outerInstance, m_pos, m_aggregation);
            }

            /// <summary>
            /// Raw index into myBars, or -1 at the head.
            /// </summary>
            public virtual int BarIndex
            {
                get
                {
                    return m_pos;
                }
                
            }

            internal virtual BarData GetSeriesElement(int index)
            {
                return outerInstance.GetSeriesElement(index);
            }

            internal virtual int ElementCount
            {
                get
                {
                    return outerInstance.ElementCount;
                }
                
            }
        }
        /// <summary>
        /// Walks time by trading session rather than by bar, on top of SimulatedTimeIterator. It
        /// tracks the canonical session the current time falls in (m_tradingSessionPos) and the
        /// absolute start of that session occurrence (m_sessionBeginning). AtSessionStart and
        /// DecrementToSessionStart use these to tell a real session start from a time whose minute
        /// of the week merely matches.
        /// </summary>
        private class ImprovedSimulatedTimeIterator : SimulatedTimeIterator
        {
            private readonly McIntervalTimeSeries outerInstance;
            internal int m_tradingSessionPos;
            internal DateTime m_sessionBeginning;
            internal DateTime myHelperDate;
            public ImprovedSimulatedTimeIterator(McIntervalTimeSeries outerInstance, DateTime d, TimeTraverser t) :base(d, t)
            {
                this.outerInstance = outerInstance;
                Initialize(d);
            }

            /// <summary>
            /// Finds the session that covers the current time, or the last one before it, and
            /// derives the week base by subtracting the minute of the week from the time truncated
            /// to minutes. Example: 14:30 on a day for which DOWToInt returns 2 is minute 2*1440 +
            /// 870 = 3750, so 3750 minutes are taken off. m_sessionBeginning then becomes that base
            /// plus the session's starting minute.
            /// </summary>
            protected internal virtual void Initialize(DateTime date)
            {
                myHelperDate = GetTime();
                int minutesInsideWeek = outerInstance.GetMinutesInsideWeek(myHelperDate);
                m_tradingSessionPos = outerInstance.GetLastSession(minutesInsideWeek);
                DateTime weekBase;
                weekBase = myHelperDate;
                weekBase = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(weekBase);
                weekBase = weekBase - System.TimeSpan.FromMinutes(minutesInsideWeek);
                UpdateData(weekBase);
            }

            protected internal virtual bool AtSessionStart
            {
                /// Purpose: Determine whether current iterating date is really
                ///          begining of session.
                ///          If current date hour/minute corresponds ot the
                ///          starting hour/minute of session, still need to check date
                ///          (this session could have started on earlier date, or later date).
                /// Examples:
                /// session_start_MinuteOfWeek=590(09:50, start time).
                ///      case #1: we're at 09:50, AtSessionStart()=true (exact match)
                ///      case #2: we're at 09:55, AtSessionStart()=false.
                ///               adjust(decrement) could cause problems in the future:
                ///               incorrect session m_sessionBeginning date calculation
                ///      case #3: we're at 09:40, AtSessionStart()=false.
                ///      case #4: we're at 09:40, AtSessionStart()=true (byte case, 
                ///               yet when decrementToSessionStart is called
                ///               to adjust current time, if session started earlier
                ///               than current time, we're adjust(decrement) into
                ///               wrong session)
                /// Cases #2 - #4 get fixed by using m_sessionBeginning variable.
                /// and more complicated situation with several sessions used per day is identified.
                get
                {
                    // A time whose minute exactly matches the session's start minute counts as a
                    // start at once.
                    myHelperDate = GetTime();
                    int minutesInsideWeek = outerInstance.GetMinutesInsideWeek(myHelperDate);
                    int startMinute = outerInstance.myTradingSessions[m_tradingSessionPos].StartingMinuteOfWeek;
                    if (startMinute == minutesInsideWeek)
                    {
                        return true;
                    }
                    // This code handles the following special case
                    // The minimum session length is one minute.
                    // This means sessionStart == sessionEnd
                    // Now let's assume that we want to go during the minute 
                    // of say 10:33.  This minute will be contained in the
                    // session 10:33/10:33 since this session begins and
                    // ends at 10:33.
                    // A not inelegant way to solve this 
                    // "boundary" problem is just to increment and 
                    // decrement once and reevaluate the evidence.
                    // Let's see: if we go backwards, we find the session 
                    // that ends on 9:33, so now we decrement up,
                    // and we reevaluate.
                    Decrement();
                    // Reads the time one step back and then steps forward again. If the session's
                    // start minute falls strictly between that earlier minute and the current one,
                    // the session began in the gap. For example, a start at 590 with the previous
                    // step at 585 and the current time at 595 returns true.
                    myHelperDate = GetTime();
                    Increment();
                    int newMinutesInsideWeek = outerInstance.GetMinutesInsideWeek(myHelperDate);
                    if (startMinute < minutesInsideWeek && startMinute > newMinutesInsideWeek)
                        return true;
                    // this is a special case put in to deal with 24X7 for exchanges like
                    // HKFEX where the trading day goes well past midnight
                    if (myHelperDate < m_sessionBeginning)
                    {
                        return true;
                    }
                    return false;
                }
                
            }

            /// <summary>
            /// Moves back to the start of the previous session. If the iterator already sits at a
            /// session start, the session index first steps back one with wrap-around, and
            /// m_sessionBeginning is rebuilt from a week base: m_sessionBeginning minus its own
            /// minute of the week, and 7 more days back when the wrap lands on the last session.
            /// With 3 sessions, index 0 becomes (0 - 1 + 3) % 3 = 2. The loop then decrements at
            /// least once and stops at the first time AtSessionStart reports true.
            /// </summary>
            protected internal virtual void  DecrementToSessionStart()
            {
                if (AtSessionStart)
                {
                    m_tradingSessionPos = (m_tradingSessionPos - 1 + outerInstance.myTradingSessions.Length) % outerInstance.myTradingSessions.Length;
                    int beginMins = outerInstance.GetMinutesInsideWeek(m_sessionBeginning);
                    myHelperDate = m_sessionBeginning;
                    myHelperDate = LanriLia.CommonUtils.Extensions.TruncatedToMinutePrecision(myHelperDate);
                    myHelperDate = myHelperDate - TimeSpan.FromMinutes(beginMins);
                    if (m_tradingSessionPos == outerInstance.myTradingSessions.Length - 1)
                        myHelperDate = myHelperDate - TimeSpan.FromDays(7);
                    UpdateData(myHelperDate);
                }
                do 
                {
                    Decrement();
                }
                while (!AtSessionStart);
            }

            //m_sessionBeginning date has to be
            //recalculated every time the session
            //position changes
            protected internal virtual void UpdateData(DateTime weekBase)
            {
                m_sessionBeginning = weekBase;
                // Adds the session's starting minute to the week base, giving the absolute start
                // of this session occurrence.
                m_sessionBeginning = m_sessionBeginning + TimeSpan.FromMinutes(outerInstance.myTradingSessions[m_tradingSessionPos].StartingMinuteOfWeek);
            }

            //this might seem odd, but I am using
            //myTradingData.tradingSessions[tradingSessionPos].LogicalLength
            //instead of length because length could
            //be 0, and we might end up pointing to the
            //end of the session instead of the beginning
            //also by trying to look at logical length first
            //we always get the right result, that is, the
            //last trading day
            protected internal virtual DateTime GetTradingDate()
            {
                // Trading date of the current session. The session start plus its logical length
                // gives its end; one tick is removed so that an end exactly at midnight stays on
                // the earlier day; the symbol's GMT offset in minutes is added; and the result is
                // truncated to the day. Example: a session starting at 22:00 with logical length
                // 1080 ends at 16:00 the next day, so with a zero offset its trading date is that
                // next day.
                return (m_sessionBeginning + TimeSpan.FromMinutes(outerInstance.myTradingSessions[m_tradingSessionPos].LogicalLength) - TimeSpan.FromTicks(1) + TimeSpan.FromMinutes(outerInstance.mySymbolInfo.GMTOffset)).TruncatedToDayPrecision();
            }
        }
        /// <summary>
        /// Comparison callback for the FindSmallerOrEqual base. CompareElementAt returns 1 when the
        /// bar at pos starts before m_target, 2 when it starts after, and 0 when they are equal.
        /// Callers treat a result of -1 as meaning that no loaded bar starts at or before the
        /// target.
        /// </summary>
        private class FinderSmallerOrEqual:FindSmallerOrEqual
        {
            private readonly McIntervalTimeSeries outerInstance;
            protected internal DateTime m_target;

            public FinderSmallerOrEqual(McIntervalTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            protected internal override int CompareElementAt(int pos)
            {
                DateTime date = outerInstance.GetSeriesElement(pos).StartTime;
                return date < m_target?1:(date > m_target?2:0);
            }

            public virtual DateTime Target
            {
                set
                {
                    m_target = value;
                }
                
            }
        }
        /// <summary>
        /// Always false; this series never reports trading as closed.
        /// </summary>
        public bool IsTradingClosed
        {
            get
            {
                return false;
            }
            
        }
        /// <summary>
        /// Always false here; the end of history is reported through Complete instead.
        /// </summary>
        public bool DataSourceExhausted
        {
            get
            {
                return false;
            }
            
        }
        /// <summary>
        /// Selects PrepareMessageNewProtocol over PrepareMessage for every history request. It also
        /// changes how OnBarsSet filters bars and decides that history is exhausted.
        /// </summary>
        public static bool UseNewProtocol = true; // always use it.
        internal McSession mySession;
        /// <summary>
        /// Reference count, raised by Clone and lowered by Dispose; resources are released when it
        /// reaches 0.
        /// </summary>
        internal int myRefCount;
        internal string mySymbolName;
        /// <summary>
        /// The requested start and end, truncated to seconds by the constructor. An end of
        /// DateTime.MinValue means up to now in ResetTimeSeries and SendSubscribeQuery.
        /// </summary>
        internal DateTime myRequestedStartTime;
        internal DateTime myRequestedEndTime;
        /// <summary>
        /// Stored and exposed through RequestedNBars; the request sizes sent to the server come
        /// from DEFAULT_REQUEST_SIZE and myDefaultRequestSize.
        /// </summary>
        internal int myRequestedNBars;
        /// <summary>
        /// Set from the symbol name in the constructor. Forex and index symbols get synthetic
        /// volumes in UpdateFields, and their tick aggregation is built as volume bars.
        /// </summary>
        private bool myIsIndex;
        private bool myIsForex;
        internal SymbolInfoProvider mySymbolInfo;
        protected internal Aggregation myAggregation;
        protected internal int myIntervalValue;
        /// <summary>
        /// Range size sent as the bar length in requests for RANGEBAR aggregation.
        /// </summary>
        protected internal double myRangeIntervalValue;
        /// <summary>
        /// Loaded bars, oldest first, with strictly increasing StartTime; history is prepended and
        /// live bars are appended.
        /// </summary>
        protected internal List<BarData> myBars;
        private FinderSmallerOrEqual myFinderSmallerOrEqual;
        /// <summary>
        /// False until the first history batch is applied, and again after a disconnect or a reset.
        /// While it is false, live ticks and on-demand history requests are ignored.
        /// </summary>
        protected internal bool myAreBarsInitialized;
        private IList<TimeSeriesObserver> myTimeSeriesObservers;
        private int myStatus;
        private StatusDescription myStatusDescription;
        // set to OK at the beginning
        private IList<StatusListener> myStatusListeners;
        // vector of stautus listeners
        internal static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McIntervalTimeSeries));
        /// <summary>
        /// Window of the last history request. After a batch, myIntervalStart sits one second
        /// before the oldest loaded bar, so RequestMoreData asks for the 12 hours that precede it.
        /// </summary>
        internal DateTime myIntervalStart;
        internal DateTime myIntervalEnd;

        //set this clientData to ensure that our OnBars will not be corrupted by concurrent requests.
        internal int m_clientData;

        //new parameters
        private bool myShowAllSessions;
        /// <summary>
        /// Canonical sessions used for session filtering and time iteration. IsInSession and
        /// GetLastSession scan them in order and stop at the first session that starts after the
        /// minute, so the array is expected in ascending order.
        /// </summary>
        private CanonicalSession[] myTradingSessions;
        private com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions myTimeTemplate;
        private bool myShowAllInfos;
        private ActiveRecord myRecord;
        private MyActiveRecordListener myRecordListener;

        /// <summary>
        /// Null when the symbol has no holidays; GetStartOfTradingDay then treats every date as a
        /// trading day.
        /// </summary>
        private HolidayChecker m_holidayChecker;

        /// <summary>
        /// Back-adjustment value from the last complete history response, sent back as BACKADJT in
        /// continuous-contract requests.
        /// </summary>
        private int myLastAdjustment;
        /// <summary>
        /// Number of bars asked for (NBARS) in each new-protocol request.
        /// </summary>
        public static int myDefaultRequestSize = 250;

        /// <summary>
        /// Fallback used before ProcessSession installs sessions from the symbol info or the time
        /// template. Sessions also returns it whenever myTradingSessions is null or empty.
        /// </summary>
        private static readonly CanonicalSession[] DEFAULT_TRADING_SESSIONS = CanonicalSession.BreakDown(new TradingSession[] { new TradingSession(DayMap.DOWToInt(System.DayOfWeek.Monday), DayMap.DOWToInt(System.DayOfWeek.Sunday), 10 * 60, 14 * 60) });

        /// <summary>
        /// While false, UpdateFields drops special trades for every aggregation other than tick
        /// bars, unless ourUseTickVolumeCalculation lets them through outside range bars.
        /// </summary>
        public static bool ourIncludeSpecialTrades = false;

        // debug switch
        public static bool ourUseTickVolumeCalculation = false;

        /// <summary>
        /// Registers for the session's connection and bar events, and for symbol-info changes,
        /// before anything is requested. If the session is connected and the symbol info is already
        /// valid, the first request goes out at once. Otherwise the status is set to Working, and
        /// OnConnected or OnSymbolInfoChanged sends the request later.
        /// </summary>
        public McIntervalTimeSeries(McSession session, RawSymbolName symbol, Aggregation aggregation, int intervalValue, bool showAllSessions, bool showAllInfos, com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions timeTemplate, DateTime startTime, DateTime endTime, int nBars) : this()
        {
            mySession = session;
            mySession.AddCommunicationEventsListener(this);

            myRequestedStartTime = startTime;
            myRequestedEndTime = endTime;

            //do extra truncation, because there could be coming convertion
            //DateTime -> int32 -> DateTime coming on the fly.
            if (myRequestedStartTime != DateTime.MinValue)
            {
                myRequestedStartTime = myRequestedStartTime.TruncatedToSecondPrecision();
            }

            //do extra truncation, because there could be coming convertion
            //DateTime -> int32 -> DateTime coming on the fly.
            if (myRequestedEndTime != DateTime.MinValue)
            {
                myRequestedEndTime = myRequestedEndTime.TruncatedToSecondPrecision();
            } 

            myRequestedNBars = nBars;

            mySymbolName = symbol.ToString();
            // Forex is recognised by a -FX suffix in any letter case and an index by a leading $;
            // these flags change how UpdateFields derives volume.
            myIsForex = mySymbolName.ToUpper().EndsWith("-FX");
            myIsIndex = mySymbolName.StartsWith("$");
            mySymbolInfo = mySession.GetSymbolInfoFor(mySymbolName);
            mySymbolInfo.AddSymbolInfoListener(this);
            
            myAggregation = aggregation;
            myIntervalValue = intervalValue;

            //new parameters
            myShowAllSessions = showAllSessions;
            myTimeTemplate = timeTemplate;
            myShowAllInfos = showAllInfos;

            if (mySession.Connected && mySymbolInfo.SymbolInfoValid)
            {
                SendRequest();
            }
            else
            {
                SetStatus(Status_WORKING, "Downloading");
            }
        }

        public virtual string SymbolName
        {
            get
            {
                return mySymbolName;
            }
        }

        public DateTime RequestedStartTime
        {
            get
            {
                return myRequestedStartTime;
            }
        }

        public DateTime RequestedEndTime
        {
            get
            {
                return myRequestedEndTime;
            }
        }

        public int RequestedNBars
        {
            get
            {
                return myRequestedNBars;
            }
        }

        public virtual bool ShowAllSessions
        {
            get
            {
                return myShowAllSessions;
            }
            
        }

        public virtual com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions TimeTemplate
        {
            get
            {
                return myTimeTemplate;
            }
            
        }

        public virtual bool ShowAllInfos
        {
            get
            {
                return myShowAllInfos;
            }
        }

        /// SIG - SERIES
        /// FUN - onConnected()
        /// PUR - notifies the time series that the connection with the server has been (re)established    
        public override void OnConnected()
        {
            // A connection or reconnection always restarts from scratch: SendRequest clears the
            // loaded bars and asks for the initial window again.
            SendRequest();
        }

        /// FUN - onDisconnected()
        /// PUR - notifies the time series that the connection with the server has been dropped
        public override void OnDisconnected()
        {
            // Marking the bars uninitialized stops live updates and on-demand history until the
            // next OnBarsSet. The active record is released here; SendRequest attaches a new one
            // after reconnecting.
            myAreBarsInitialized = false;
            SetStatus(Status_CONNECTION_LOST, "Disconnected");
            DisposeActiveRecord();
        }

        /// FUN - onQuotesError
        /// PUR - notifies that server was not able to fetch bars for this time series
        public override void OnQuotesError(string symbol, string errorMessage)
        {
            // The symbol is compared exactly here, while OnBarsSet compares it ignoring case.
            if (symbol.Equals(mySymbolName))
            {
                SetStatus(Status_ERROR, errorMessage);
            }
        }

        protected internal int m_UTCExchangeOffset = int.MaxValue;

        //New Bar Processing Functions

        public override void OnBarsSet(int clientData, string symbol, short periodicity, bool isComplete, int adjustment, BarData[] bars)
        {
            // Drops a response that belongs to another request, carries no bar array, or names
            // another symbol (compared ignoring case). m_clientData must equal the id written by
            // the last Prepare call.
            if (m_clientData != clientData || bars == null || !(symbol.Equals(mySymbolName, System.StringComparison.CurrentCultureIgnoreCase)))
            {
                return ;
            }

            logger.debug("----- OnBars for symbol: " + mySymbolName + "; aggregation: " + periodicity.ToString() + (myRequestedEndTime == DateTime.MinValue ? "" : "; endTime: " + myRequestedEndTime.ToString("yyyy-MM-ddTHH:mm:ss")) + " [" + bars.Length.ToString() + " bars]" + (UseNewProtocol ? " NP " : " ") + (bars.Length == 0 ? "<0 bars received>" : bars[0].StartTime.ToString("yyyy-MM-ddTHH:mm:ss") + "-" + bars[bars.Length - 1].StartTime.ToString("yyyy-MM-ddTHH:mm:ss")));

            lock (m_barsSyncObj)
            {
                if (bars.Length != 0)
                {
                    // Only a complete response updates the back-adjustment that later
                    // continuous-contract requests send back.
                    if (isComplete)
                    {
                        myLastAdjustment = adjustment;
                    }
                    IList<BarData> rest;
                    // Out-of-session bars are removed when all sessions are not shown, or when a
                    // time template is used under the old protocol. In every other case the batch
                    // is used as received.
                    if (!myShowAllSessions || myTimeTemplate != null && !UseNewProtocol)
                    {
                        int size = bars.Length;
                        rest = new List<BarData>(size);
                        for (int i = 0; i < size; i++)
                        {
                            BarData br = bars[i];
                            // IsInSession returns -1 for a minute that lies outside every session.
                            if (IsInSession(GetMinutesInsideWeek(br.StartTime)) != - 1)
                                rest.Add(br);
                        }
                    }
                    else
                    {
                        rest = bars;
                    }
                    // Each batch holds bars older than those already loaded, so it goes in front.
                    myBars.InsertRange(0, rest);
                    // Forces strictly increasing start times across the whole list: a bar that is
                    // not later than its predecessor is moved to one tick after it. Two bars both
                    // at 10:00:00 become 10:00:00 and 10:00:00 plus one tick, and a third at
                    // 10:00:00 then lands two ticks after.
                    for (int k = 0; k < myBars.Count; k++)
                    {
                        if (k == 0)
                        {
                            continue;
                        }
                        BarData br = myBars[k];
                        BarData prevBr = myBars[k - 1];
                        DateTime brStartTime = br.StartTime;
                        DateTime prevBrDate = prevBr.StartTime;
                        if (prevBr != null && brStartTime <= prevBrDate)
                        {
                            br.StartTime = prevBrDate + System.TimeSpan.FromTicks(1L);
                        }
                    }
                    // The next RequestMoreData window therefore ends one second before the oldest
                    // bar.
                    if (myBars.Count > 0)
                    {
                        myIntervalStart = myBars[0].StartTime;
                        myIntervalStart -= System.TimeSpan.FromSeconds(1);
                        myIntervalEnd = myBars[myBars.Count - 1].StartTime;
                    }
                    // When every received bar was filtered out, the window still moves back to
                    // just before the received batch, so the next request asks for earlier data
                    // instead of repeating this one.
                    if (rest.Count == 0 && bars.Length != 0)
                    {
                        myIntervalStart = bars[0].StartTime;
                        myIntervalStart -= System.TimeSpan.FromSeconds(1);
                        myIntervalEnd = myIntervalStart;
                    }
                }
                myAreBarsInitialized = true;
                // Both notifications pass the full MinValue to MaxValue range, telling observers
                // that anything in the series may have changed.
                NotifyOnTimeLineChanged(DateTime.MinValue, DateTime.MaxValue);
                NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                SetStatus(Status_OK, "OK");

                // Under the old protocol an empty batch ends history when the oldest bar, or
                // LastDateTime when none is loaded, is more than 30 days away from
                // myIntervalStart. Otherwise, and always under the new protocol, the series is
                // ready for the next request.
                if (!UseNewProtocol && bars.Length == 0)
                {
                    if (Math.Abs((myBars.Count > 0 ? myBars[0].StartTime : LastDateTime).Ticks - myIntervalStart.Ticks) > TimeSpan.FromDays(30).Ticks)
                    {
                        m_clientData = ClientData_Exhausted;
                    }
                    else
                    {
                        m_clientData = ClientData_Ready;
                    }
                }
                else
                {
                    m_clientData = ClientData_Ready;
                }
            }
        }

        public override void OnTimeAndSales(int clientData, string symbol, BarData[] tics, bool hasMoreData)
        {
        }

        public override void OnBarsError(String symbol, short periodicity, String errorMessage)
        {
            // Only logs the error; neither the status nor m_clientData changes.
            logger.debug("McIntervalTimeSeries.onBarsError() - symbol: " + symbol + ", periodicity: " + periodicity.ToString() + ", errorMessage: " + errorMessage);
        }

        public override void OnBarsWithClientDataError(int clientData, int errorCode, String errorMessage)
        {
            // Errors for earlier or other requests are ignored.
            if (clientData != m_clientData)
            {
                return ;
            }

            logger.debug("McIntervalTimeSeries.onBarsWidthClientDataError() - symbol: " + mySymbolName + " clientData: " + clientData.ToString() + ", (my: " + m_clientData.ToString() + "), errorCode = " + errorCode.ToString() + ", errorMessage: " + errorMessage);
            // A no-data answer or a server timeout ends history: Complete becomes true and the
            // status returns to OK.
            if (UseNewProtocol && errorCode == McSession.BarsError_NoDataResponse)
            {
                m_clientData = ClientData_Exhausted;
                SetStatus(Status_OK, "OK");
            }
            if (UseNewProtocol && errorCode == McSession.BarsError_ServerTimeout)
            {
                logger.warn("Received timeout for " + mySymbolName + " for " + myAggregation);
                m_clientData = ClientData_Exhausted;
                SetStatus(Status_OK, "OK");
            }
        }


        private void MarkRecogniaEventBars()
        {
        }

        private void MarkYearlyHighLowBars()
        {
            if (myRecord != null && RecordInitialized)
            {
                bool foundHigh = false;
                bool foundLow = false;
                DateTime dateHigh;
                if (Price.IsDefined(myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_HIGH)))
                {
                    dateHigh = (DateTime) myRecord.ReadField(StandardActiveFields.FIFTYTWO_HIGH_DATE);
                }
                else
                {
                    dateHigh = (DateTime) myRecord.ReadField(StandardActiveFields.CONTRACT_HIGH_DATE);
                }
                dateHigh = dateHigh.TruncatedToDayPrecision();
                DateTime dateLow;
                if (Price.IsDefined(myRecord.ReadDoubleField(StandardActiveFields.FIFTYTWO_LOW)))
                {
                    dateLow = (DateTime) myRecord.ReadField(StandardActiveFields.FIFTYTWO_LOW_DATE);
                }
                else
                {
                    dateLow = (DateTime) myRecord.ReadField(StandardActiveFields.CONTRACT_LOW_DATE);
                }
                dateLow = dateLow.TruncatedToDayPrecision();
                for (int i = myBars.Count - 1; i >= 0; i--)
                {
                    BarData br = myBars[i];
                    if (!foundHigh && br.StartTime <= dateHigh)
                    {
                        myBars[i].YearlyHigh = true;
                        foundHigh = true;
                    }
                    if (!foundLow && br.StartTime <= dateLow)
                    {
                        myBars[i].YearlyLow = true;
                        foundLow = true;
                    }
                    if (foundHigh & foundLow)
                    {
                        break;
                    }
                }
            }
        }

        private void MarkSplitBars()
        {
            if (mySymbolInfo != null && mySymbolInfo.SymbolInfoValid)
            {
                System.DateTime[] splDates = mySymbolInfo.SplitDates;
                if (splDates == null)
                    return ;
                for (int i = 0; i < myBars.Count; i++)
                {
                    myBars[i].Split = false;
                }
                int last = myBars.Count - 1;
                for (int count = 0; count < splDates.Length && last >= 0; last--)
                {
                    if (myBars[last].StartTime < splDates[count])
                    {
                        myBars[last < myBars.Count - 1?last + 1:last].Split = true;
                        count++;
                    }
                }
            }
        }

        private void MarkEarningsBars()
        {
        }

        private void MarkOpinionBars()
        {
        }

        private void MarkDividendBars()
    {
    }

        //Implement HistoryTimeSeries

        private bool RecordInitialized
        {
            // True only for an McActiveRecord that reports itself initialized; the HTML high and
            // low labels require it.
            get { return myRecord is McActiveRecord && ((McActiveRecord)myRecord).Initialized; }
        }

        public virtual TimeSeriesField[] TimeSeriesFields
        {
            get
            {
                return FIELD_STORAGE;
            }
        }

        /// <summary>
        /// No special fields and no reference fields are offered; empty arrays are returned rather
        /// than null.
        /// </summary>
        public virtual TimeSeriesField[] SpecialTimeSeriesFields
        {
            get
            {
                return new TimeSeriesField[0];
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
                return null;
            }
            
        }

        public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
        {
            get
            {
                return new TimeSeriesField[0];
            }
        }

        public virtual TimeSeriesField[][] PossibleFieldCombinations
        {
            get
            {
                return POSSIBLE_FIELD_STORAGE;
            }
        }

        /// <summary>
        /// Iterator on the newest bar, or on the head (-1) when no bars are loaded.
        /// </summary>
        public virtual TimeSeriesIterator LastBarIterator
        {
            get
            {
                return new SeriesIterator(this, ElementCount - 1, Aggregation);
            }
        }

        /// <summary>
        /// Positions an iterator on the last bar that starts at or before d. When there is none,
        /// because d precedes the oldest loaded bar or nothing is loaded, and the series is loaded
        /// and OK, older history is requested. The returned iterator then stays at the head until
        /// OnBarsSet delivers the bars.
        /// </summary>
        public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            int pos = FindBarPositionSmallerThanOrEqualTo(d);
            if (pos == - 1 && Status == Status_OK && myAreBarsInitialized)
            {
                RequestMoreData(d);
            }
            return new SeriesIterator(this, pos, Aggregation);
        }

        public virtual TimeSeriesIterator Head
        {
            get
            {
                return new SeriesIterator(this, - 1, Aggregation);
            }
        }

        /// FUN - addObserver
        /// PUR - Registers the specified observer to receive updates from this source.  All
        ///       observers are notified in no particular order. 
        // SIG - TimeSeriesObserver o The observer to be added.
        public virtual void AddObserver(TimeSeriesObserver o)
        {
            // Duplicate registrations are ignored, so each observer is notified once per event.
            lock (m_obsSyncObj)
            {
                // return if the observer is already in the list of observers
                if (myTimeSeriesObservers.Contains(o))
                {
                    return;
                }
                myTimeSeriesObservers.Add(o);
            }
        }

        /// FUN - removeObserver
        /// PUR - Removes the specified observer
        // SIG - TimeSeriesObserver o The observer to be removed.
        public virtual void RemoveObserver(TimeSeriesObserver o)
        {
            lock (m_obsSyncObj)
            {
                if (myTimeSeriesObservers.Count > 0)
                {
                    if (myTimeSeriesObservers.Contains(o))
                    {
                        myTimeSeriesObservers.Remove(o);
                    }
                }
            }
        }

        public virtual int BarCount
        {
            get
            {
                return ElementCount;
            }
        }

        public virtual DateTime GetDateTimeOf(int bar)
        {
            return GetSeriesElement(bar).StartTime;
        }

        /// <summary>
        /// True once the server has reported no data or a timeout, or once the old protocol has
        /// detected exhaustion in OnBarsSet.
        /// </summary>
        public virtual bool Complete
        {
            get
            {
                return this.m_clientData == ClientData_Exhausted;
            }
        }

        /// <summary>
        /// The requested fields do not affect the answer.
        /// </summary>
        public bool IsComplete(ICollection<TimeSeriesField> fields)
        {
            return Complete;
        }

        public bool MultiTickAspect
        {
            get
            {
                return true;
            }
            
        }

        public virtual bool Restricting
        {
            get
            {
                return false;
            }
        }

    /// <summary>
    /// Holds m_obsSyncObj through the whole loop, so observers cannot be added or removed while the
    /// list is being enumerated.
    /// </summary>
    private void NotifyOnTimeLineChanged(DateTime before, DateTime after)
        {
            lock (m_obsSyncObj)
            {
                IEnumerator iter = myTimeSeriesObservers.GetEnumerator();
                while (iter.MoveNext())
                {
                    ((TimeSeriesObserver)iter.Current).OnTimelineChanged(this, before, after);
                }
            }
        }

        private void NotifyOnBarsInRangeChanged(DateTime before, DateTime after)
        {
            lock (m_obsSyncObj)
            {
                IEnumerator iter = myTimeSeriesObservers.GetEnumerator();
                while (iter.MoveNext())
                {
                    ((TimeSeriesObserver)iter.Current).OnBarsInRangeChanged(this, before, after);
                }
            }
        }

        /// <summary>
        /// Sets the shared finder's target and then searches; the two steps must stay together.
        /// With no bars the search range is 0..-1.
        /// </summary>
        private int FindBarPositionSmallerThanOrEqualTo(DateTime d)
        {
            myFinderSmallerOrEqual.Target = d;
            return myFinderSmallerOrEqual.Find(0, ElementCount - 1);
        }

        // SIG - TimeSeries
        public virtual void Dispose()
        {
            // Only the call that brings the count to 0 releases resources. It drops the active
            // record, clears the bars, detaches from the symbol info and the session, and removes
            // the series from the session registry under its parameters.
            myRefCount--;
            if (myRefCount == 0)
            {
                DisposeActiveRecord();
                ResetTimeSeries();
                mySymbolInfo.RemoveSymbolInfoListener(this);
                mySymbolInfo.Dispose();
                mySession.RemoveCommunicationEventsListener(this);
                
                mySession.RemoveTimeSeriesFromRegistry(mySymbolName, myAggregation, myIntervalValue, false, myShowAllSessions, false, false, 0, true, myTimeTemplate, myIntervalEnd);  
            }
        }

        /// <summary>
        /// Returns this same instance, not a copy, and counts one more reference, so every Clone
        /// must be matched by a Dispose.
        /// </summary>
        public virtual System.Object Clone()
        {
            myRefCount++;
            return this;
        }

        /// <summary>
        /// True after the final Dispose.
        /// </summary>
        public virtual bool DbgIsDisposed()
        {
            return myRefCount == 0;
        }

        /// <summary>
        /// Session-aware iterator at the newest bar's time, or at now; GetStartOfTradingDay casts
        /// it back to ImprovedSimulatedTimeIterator.
        /// </summary>
        public virtual TimeIterator LastTimeIterator
        {
            get
            {
                return GetSmallerOrEqualTimeIterator(LastDateTime);
            }
        }

        /// <summary>
        /// Builds a session-aware time iterator, with this series as the data supplier of its
        /// TickTraverser.
        /// </summary>
        public virtual TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            return new ImprovedSimulatedTimeIterator(this, d, new TickTraverser((TickTraverserDataSupplier)this));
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
                return myIntervalValue;
            }
        }

        public virtual bool AreAggregationsCompatible()
        {
            return true;
        }

        /// <summary>
        /// Falls back to DEFAULT_TRADING_SESSIONS when the session array is null or empty.
        /// </summary>
        public virtual CanonicalSession[] Sessions
        {
            get
            {
                return myTradingSessions != null && myTradingSessions.Length != 0 ? myTradingSessions : DEFAULT_TRADING_SESSIONS;
            }
        }

        public virtual System.Object Identity
        {
            get
            {
                return this;
            }
        }

        public virtual DateTime LastTime
        {
            get
            {
                return LastDateTime;
            }
        }

        /// <summary>
        /// The oldest loaded bar's DateTime, or LastDateTime, the current UTC time, when the series
        /// is empty.
        /// </summary>
        public virtual DateTime FirstTime
        {
            get
            {
                return myBars.Count!=0 ? myBars[0].DateTime : LastDateTime;
            }
        }

        /// <summary>
        /// Start of a stretch period. StretchPeriod computes it from LastDateTime; for a day
        /// stretch with a non-negative StartOfTradingDayOffset it is replaced by the start of that
        /// trading day, counted back from the latest one. The session-aware iterator then snaps to
        /// a time at or before it. When the period asks for it, the iterator steps forward until
        /// that time is no longer earlier than fromTime.
        /// </summary>
        public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
        {
            DateTime fromTime = StretchPeriod.GetFirstTime(LastDateTime, stretchPeriod);
            if (stretchPeriod != null && (object)stretchPeriod is StretchPeriod.DayStretchPeriod)
            {
                int offset = ((StretchPeriod.DayStretchPeriod)stretchPeriod).StartOfTradingDayOffset;
                if (offset >= 0)
                {
                    fromTime = GetStartOfTradingDay(offset);
                }
            }
            TimeIterator ti = GetSmallerOrEqualTimeIterator(fromTime);
            DateTime last = ti.GetTime();
            while (stretchPeriod.ShouldFirstTimeBeMovedForwardToFitWithingRange() && last < fromTime)
            {
                ti.Increment();
                last = ti.GetTime();
            }
            return last;
        }

        /// <summary>
        /// End of a stretch period. When the data source defines it, this is the time at the newest
        /// bar. Otherwise StretchPeriod computes it, and a day stretch marked Yesterday ends one
        /// minute before the start of the current trading day.
        /// </summary>
        public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
        {
            if (stretchPeriod.LastTimeDefinedByDataSource)
            {
                return GetSmallerOrEqualTimeIterator(LastDateTime).GetTime();
            }
            else
            {
                DateTime toTime = StretchPeriod.GetLastTime(LastDateTime, stretchPeriod);
                if (stretchPeriod != null && (object)stretchPeriod is StretchPeriod.DayStretchPeriod && ((StretchPeriod.DayStretchPeriod) stretchPeriod).Yesterday)
                {
                    toTime = GetStartOfTradingDay(0);
                    toTime -= TimeSpan.FromMinutes(1);
                }
                return GetSmallerOrEqualTimeIterator(toTime).GetTime();
            }
        }

        /// <summary>
        /// The newest bar's start time, or the current UTC time when nothing is loaded; it anchors
        /// the stretch and iterator calculations.
        /// </summary>
        private DateTime LastDateTime
        {
            get
            {
                DateTime t;
                if (myBars.Count == 0)
                {
                    t = DateTime.UtcNow;
                }
                else
                {
                    int bc = myBars.Count;
                    t = myBars[bc - 1].StartTime;
                }
                return t;
            }
        }

        /// <summary>
        /// Start of the trading day lying offset days back from the latest one: 0 gives the current
        /// day, 1 the previous day, and so on. From the last time, the iterator is aligned to a
        /// session start and then walked back one session at a time, taking each session's trading
        /// date from GetTradingDate. Several sessions with the same trading date fold into one day,
        /// because res keeps moving back to the earlier session until the date drops.
        /// </summary>
        private DateTime GetStartOfTradingDay(int offset)
        {
            ImprovedSimulatedTimeIterator it = (ImprovedSimulatedTimeIterator)LastTimeIterator;
            if (!it.AtSessionStart)
                it.DecrementToSessionStart();
            DateTime res = it.GetTime();
            DateTime lastTradingDate = it.GetTradingDate();
            DateTime last = default(DateTime);
            DateTime curTradingDate = default(DateTime);
            int cnt = 0;
            while (true)
            {
                it.DecrementToSessionStart();
                last = it.GetTime();
                curTradingDate = it.GetTradingDate();
                // If the day being tracked is a holiday and the earlier session's day is not,
                // tracking restarts from that earlier session without counting a day.
                if (m_holidayChecker != null && m_holidayChecker.IsHoliday(lastTradingDate) && !m_holidayChecker.IsHoliday(curTradingDate))
                {
                    res = last;
                    lastTradingDate = curTradingDate;
                    continue;
                }
                // A drop in trading date to a non-holiday counts one day. With offset 0 the first
                // such drop ends the loop, and res is the earliest session of the latest trading
                // day; with offset 1 the loop runs through one more day.
                if (curTradingDate < lastTradingDate && (m_holidayChecker == null || !m_holidayChecker.IsHoliday(curTradingDate)))
                {
                    cnt++;
                    if (cnt > offset)
                        break;
                    lastTradingDate = curTradingDate;
                }
                // Sessions of the same trading day, or of a holiday that was not counted, move res
                // further back.
                res = last;
            }
            return res;
        }

        /// FUN - getStatus
        /// PUR - Returns the status of this TimeSeries
        public virtual int Status
        {
            get
            {
                return myStatus;
            }
        }

        /// FUN - getStatusDescription
        /// PUR - returns a status description with more detailed information about error
        /// further info    return value is never null
        public virtual StatusDescription StatusDescription
        {
            get
            {
                return myStatusDescription;
            }
        }

        /// FUN - addStatusListener
        /// PUR - registers the specified listener to recieve notifications when this source connects 
        ///       or disconnects from the realtime data server
        /// IN  - statusListener  the listener to be added
        public virtual void AddStatusListener(StatusListener statusListener)
        {
            // A new listener gets the current status straight away through OnConnectedToSource; a
            // listener that is already registered gets nothing.
            lock (m_statusSyncObj)
            {
                if (!myStatusListeners.Contains(statusListener))
                {
                    myStatusListeners.Add(statusListener);
                    statusListener.OnConnectedToSource(this, myStatus);
                }
            }
        }

        /// FUN - methodremoveStatusListener
        /// PUR - removes the specified StatusListener
        /// IN  - statusListener    the status listener to be removed
        ///                         if the parameters are wrong nothing happens
        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            // An unknown listener is ignored; a removed listener receives OnDisconnectedFromSource
            // with the current status.
            lock (m_statusSyncObj)
            {
                if (myStatusListeners.Count > 0)
                {
                    if (myStatusListeners.Contains(statusListener))
                    {
                        myStatusListeners.Remove(statusListener);
                        statusListener.OnDisconnectedFromSource(this, myStatus);
                    }
                }
            }
        }

        private void NotifyStatusListeners(int oldStatus, int newStatus)
        {
            lock (m_statusSyncObj)
            {
                IEnumerator iter = myStatusListeners.GetEnumerator();
                while (iter.MoveNext())
                {
                    ((StatusListener)iter.Current).OnStatusChanged(this, oldStatus, newStatus);
                }
            }
        }

        private void SetStatus(int newStatus, String statusDescriptionMsg)
        {
            // Listeners are notified on every call, even when the status code does not change. The
            // description object is replaced each time, so StatusDescription is never null after
            // construction.
            int oldStatus = myStatus;
            myStatus = newStatus;
            myStatusDescription = new SimpleStatusDescription(statusDescriptionMsg);
            NotifyStatusListeners(oldStatus, myStatus);
        }

        //Implements SymbolInfoListener
        public virtual void OnSymbolInfoChanged()
        {
            // Invalid symbol info puts the series into error. Once valid info arrives, the whole
            // request is redone from scratch.
            if (!mySymbolInfo.SymbolInfoValid)
            {
                SetStatus(Status_ERROR, "Symbol Info not valid!");
                return;
            }
            SendRequest();
        }

        /// FUN - sendRequest
        /// PUR - sends a request to the server to fetch the data
        private void SendRequest()
        {
            // The order matters. The status is set first so listeners see Working; then the old
            // bars and window are cleared; then a fresh active record is attached for live ticks.
            // Sessions and the history request wait for valid symbol info, and if it is not valid
            // yet, OnSymbolInfoChanged calls back here.
            SetStatus(Status_WORKING, "Downloading");
            ResetTimeSeries();
            InitActiveRecord();
            if (mySymbolInfo.SymbolInfoValid)
            {
                ProcessSession();
            }
        }

        private void ResetTimeSeries()
        {
            // Resets the window to the requested end, or to now when no end was requested, and
            // empties the series.
            myIntervalStart = myRequestedEndTime == DateTime.MinValue ? DateTime.UtcNow : myRequestedEndTime;
            myIntervalEnd = myIntervalStart;
            myBars.Clear();
            myAreBarsInitialized = false;
        }

        private void SendSubscribeQuery()
        {
            // The initial request covers the 5 days that end at the requested end, or at now.
            myIntervalEnd = myRequestedEndTime == DateTime.MinValue ? DateTime.UtcNow : myRequestedEndTime;
            myIntervalStart = myIntervalEnd;
            myIntervalStart -= System.TimeSpan.FromDays(5);
            byte[] msg = !UseNewProtocol ? PrepareMessage(myIntervalStart, myIntervalEnd) : PrepareMessageNewProtocol(myIntervalStart, myIntervalEnd);
            mySession.SendPacketToServer(msg);
        }

        private void RequestMoreData(DateTime d)
        {
            // Only one history request is outstanding at a time. m_clientData holds the pending id
            // until OnBarsSet or the error handler resets it, so calls made in between return
            // here. Each request covers the 12 hours before myIntervalStart: a start of 09:00 asks
            // for 21:00 of the previous day up to 09:00.
            lock (this)
            {
                if (m_clientData != ClientData_Ready)
                    return ;
                SetStatus(Status_WORKING, "Downloading");
                myIntervalEnd = myIntervalStart;
                myIntervalStart -= TimeSpan.FromHours(12);
                byte[] msg = !UseNewProtocol ? PrepareMessage(myIntervalStart, myIntervalEnd) : PrepareMessageNewProtocol(myIntervalStart, myIntervalEnd);
                mySession.SendPacketToServer(msg);
            }
        }

        // Prepare a message to be sent based on our parameters
        private byte[] PrepareMessage(DateTime intervalStart, DateTime intervalEnd)
        {
            // Old-protocol request: the header byte, a fresh client id, the symbol, the series
            // type, and the start and end times, followed by a counted list of name and value
            // properties.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            NetworkBinaryWriter buf = new NetworkBinaryWriter(ms);
            try
            {
                ((BinaryWriter)buf).Write(Request_SeriesChartStandard);
                // The new id is stored before sending, so only the response to this request passes
                // the check in OnBarsSet.
                m_clientData = McSession.GetAndIncrementClientData();
                buf.Write(m_clientData);
                IOHelpers.writeByteEncodedPascalString(buf, mySymbolName); // symbolName
                buf.Write((short)1); // type of series

                buf.Write(IOHelpers.ConvertTime(intervalStart)); // requested start time
                buf.Write(IOHelpers.ConvertTime(intervalEnd)); // requested end time


                IDictionary<String, String> pars = new Dictionary<String, String>(); // additional properties
                // The name of the bar-size property depends on the aggregation; range bars send
                // myRangeIntervalValue and the others send myIntervalValue.
                if (myAggregation == Aggregation.TICKSPERBAR)
                {
                    pars["NTICBAR"] = Convert.ToString(myIntervalValue);
                }
                else if (myAggregation == Aggregation.SECONDSPERBAR)
                {
                    pars["NTICBAR_SEC"] = Convert.ToString(myIntervalValue);
                }
                else if (myAggregation == Aggregation.VOLUMESPERBAR)
                {
                    pars["NTICBAR_VOL"] = Convert.ToString(myIntervalValue);
                }
                else if (myAggregation == Aggregation.PRICESPERBAR)
                {
                    pars["NTICBAR_PRCCHG"] = Convert.ToString(myIntervalValue);
                }
                else if (myAggregation == Aggregation.RANGEBAR)
                {
                    pars["NTICBAR_RANGE"] = Convert.ToString(myRangeIntervalValue);
                }
                pars["NBARS"] = Convert.ToString(DEFAULT_REQUEST_SIZE);
                FillUserDefinedSessionProperties(pars);
                // Here OUTSESSION=F is sent only when all sessions are hidden and no time template
                // is used; the new protocol uses a different condition.
                if (!ShowAllSessions && myTimeTemplate == null)
                {
                    pars["OUTSESSION"] = "F";
                }
                // The count is written before the entries, so pars must not change after this
                // point.
                buf.Write((short)pars.Count); // read the properties
                foreach (KeyValuePair<string, string> e in pars)
                {
                    IOHelpers.writeByteEncodedPascalString(buf, e.Key); // property name
                    // A server that supports protocol 280 gets values with an int length prefix;
                    // an older server gets a byte prefix.
                    if (McSession.SupportsProtocol(280))
                    {
                        IOHelpers.writeIntEncodedPascalString(buf, e.Value); // property value   
                    }
                    else
                    {
                        IOHelpers.writeByteEncodedPascalString(buf, e.Value); // property value  
                    }                                    
                }
                buf.Close();

                return ms.ToArray();
            }
            catch (IOException)
            {
                throw;
            }
        }

        /// <summary>
        /// Set to myDefaultRequestSize by each new-protocol request.
        /// </summary>
        private int myCurrentNBarsRequested = -1;

        // Prepare a message to be sent based on our parameters
        private byte[] PrepareMessageNewProtocol(DateTime intervalStart, DateTime intervalEnd)
        {
            // New-protocol request: the header byte, a fresh client id, the symbol, flags, a time
            // unit and one time point, followed by a counted list of properties.
            MemoryStream ms = new System.IO.MemoryStream();

            LanriLia.NetworkDataHandlers.NetworkBinaryWriter buf = new LanriLia.NetworkDataHandlers.NetworkBinaryWriter(ms);

            try
            {
                ((BinaryWriter)buf).Write(Request_SeriesChart);
                m_clientData = McSession.GetAndIncrementClientData();
                buf.Write(m_clientData);
                IOHelpers.writeByteEncodedPascalString(buf, mySymbolName);

                // Protocol 285 widens the flags to 8 bytes and writes the time as epoch seconds;
                // earlier servers get a 4-byte flags field and IOHelpers.ConvertTime.
                if (McSession.SupportsProtocol(285))
                {
                    buf.Write(0L); //Flags
                }
                else
                {
                    buf.Write(0); //Flags
                }

                ((BinaryWriter)buf).Write((byte) 1); //TimeUnits


                // The time point is one second before the oldest loaded bar, so the server returns
                // bars older than those already held; with no bars loaded it is intervalEnd. It is
                // truncated to seconds either way.
                DateTime requestStartTime = intervalEnd;
                if (myBars.Count > 0)
                {
                    requestStartTime = myBars[0].StartTime - TimeSpan.FromMilliseconds(1000);
                }

                requestStartTime = requestStartTime.TruncatedToSecondPrecision();

                if (McSession.SupportsProtocol(285))
                {
                    buf.Write(IOHelpers.GetEpochSeconds(requestStartTime));   
                }
                else
                {
                    buf.Write(IOHelpers.ConvertTime(requestStartTime)); // requested end time    
                }

                IDictionary<String, String> pars = new Dictionary<String, String>(); // additional properties

                pars["MAXBARS"] = Convert.ToString(2000);

                myCurrentNBarsRequested = myDefaultRequestSize;
                pars["NBARS"] = Convert.ToString(myCurrentNBarsRequested); 

                // A symbol that starts with % and contains ! after its first character is
                // requested as a continuous chart, sending back the back-adjustment of the last
                // complete response.
                if ((mySymbolName.StartsWith("%")) && mySymbolName.IndexOf('!') > 0)
                {
                    pars["CONTCHART"] = "T";
                    pars["BACKADJT"] = Convert.ToString(myLastAdjustment);
                }

                // BAR_LENGTH is the size followed by a unit letter: 10 ticks becomes 10T and 30
                // seconds becomes 30S.
                if (myAggregation == Aggregation.TICKSPERBAR)
                {
                    pars["BAR_LENGTH"] = Convert.ToString(myIntervalValue) + "T";
                }
                else if (myAggregation == Aggregation.SECONDSPERBAR)
                {
                    pars["BAR_LENGTH"] = Convert.ToString(myIntervalValue) + "S";
                }
                else if (myAggregation == Aggregation.VOLUMESPERBAR)
                {
                    pars["BAR_LENGTH"] = Convert.ToString(myIntervalValue) + "V";
                }
                else if (myAggregation == Aggregation.PRICESPERBAR)
                {
                    pars["BAR_LENGTH"] = Convert.ToString(myIntervalValue) + "P";
                }
                else if (myAggregation == Aggregation.RANGEBAR)
                {
                    pars["BAR_LENGTH"] = Convert.ToString(myRangeIntervalValue) + "R";
                }

                FillUserDefinedSessionProperties(pars);
                // Out-of-session bars are excluded when all sessions are hidden or when any time
                // template is set.
                if (!ShowAllSessions || myTimeTemplate != null)
                {
                    pars["OUTSESSION"] = "F";
                }

                pars["NOCLOSETIME"] = "T";

                buf.Write((short) pars.Count); // read the properties
                foreach (KeyValuePair<string, string> e in pars)
                {
                    IOHelpers.writeByteEncodedPascalString(buf, e.Key); // property name
                    if (McSession.SupportsProtocol(280))
                    {
                        IOHelpers.writeIntEncodedPascalString(buf, e.Value); // property value   
                    }
                    else
                    {
                        IOHelpers.writeByteEncodedPascalString(buf, e.Value); // property value  
                    }                                    
                }
                buf.Close();
                return ms.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds OPENTIMEn and CLOSETIMEn for each valid, in-use session of a user-defined template,
        /// written as the hour followed by two-digit minutes, with n the template index plus 1. The
        /// first session that ends before it starts crosses midnight, so 24 is added to its close
        /// hour, and later sessions get 24 added to both hours. Example: 22:00-02:30 then
        /// 03:00-05:05 give 2200/2630 and 2700/2905. A 9:05 open is written 905.
        /// </summary>
        private void FillUserDefinedSessionProperties(IDictionary<String, String> pars)
        {
            if (myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed)
            {
                int max = myTimeTemplate.NumberOfSessionsData;
                bool found = false;
                for (int i = 0; i < max; i++)
                {
                    com.dallezo.jmaf.charts.timetemplate.TemplateRangeAndSessions.TemplateSessionData data = myTimeTemplate.GetTemplateSessionData(i);
                    if (data.InUse && data.SessionValid)
                    {
                        int oh = data.StartTimeHour;
                        int om = data.StartTimeMin;
                        int ch = data.EndTimeHour;
                        int cm = data.EndTimeMin;
                        if (!found && data.StartTimeInMin > data.EndTimeInMin)
                        {
                            found = true;
                            ch += 24;
                        }
                        else if (found)
                        {
                            oh += 24;
                            ch += 24;
                        }
                        pars["OPENTIME" + (i + 1)] = Convert.ToString(oh) + (om < 10 ? "0" : "") + Convert.ToString(om);
                        pars["CLOSETIME" + (i + 1)] = Convert.ToString(ch) + (cm < 10 ? "0" : "") + Convert.ToString(cm);
                    }
                }
            }
        }

        private void InitActiveRecord()
        {
            // Releases any previous record before attaching the listener, so the series listens to
            // at most one record.
            DisposeActiveRecord();
            myRecord = mySession.GetActiveRecordFor(new RawSymbolName(mySymbolName));
            myRecord.AddActiveRecordListener(myRecordListener);
        }

        private void DisposeActiveRecord()
        {
            if (myRecord != null)
            {
                myRecord.RemoveActiveRecordListener(myRecordListener);
                // A fresh listener replaces the old one, so tick state such as previous volumes
                // and counters does not carry over to the next record.
                myRecordListener = new MyActiveRecordListener(this);
                myRecord.Dispose();
                myRecord = null;
            }
        }

        private BarData GetSeriesElement(int index)
        {
            return myBars[index];
        }

        private int ElementCount
        {
            get
            {
                return myBars.Count;
            }
        }

        /// <summary>
        /// Builds the session table and the holiday checker, then sends the initial history
        /// request. A user-defined template needs the exchange UTC offset, which stays int.MaxValue
        /// until the first record update. In that case nothing is sent yet, and
        /// MyActiveRecordListener calls back here once the offset is known.
        /// </summary>
        private void ProcessSession()
        {
            if (myTimeTemplate != null && !myTimeTemplate.SessionsAutomaticOrNotUsed && m_UTCExchangeOffset == int.MaxValue)
            {
                return ;
            }

            TradingSession[] tss = myTimeTemplate == null ? mySymbolInfo.TradingSessions : myTimeTemplate.GetTradingSessions(m_UTCExchangeOffset);
            // An invalid session list, one that is empty or has a zero-length session, keeps the
            // current table, which at first is the default.
            if (AreTradingSessionsValid(tss))
            {
                myTradingSessions = FormSessions(tss);
            }
            m_holidayChecker = mySymbolInfo.HolidayCount == 0 ? null : new HolidayCheckerImpl(mySymbolInfo.Holidays);
            SendSubscribeQuery();
        }

        /// <summary>
        /// Turns trading sessions into canonical weekly sessions. A session whose end touches the
        /// next one's start is shortened by one minute: start 600, length 240, followed by a start
        /// at 840, becomes length 239, so IsInSession's inclusive end never matches two sessions. A
        /// last session ending at the end of the week is shortened the same way. Forex without a
        /// time template gets one more session, starting at minute 6 * 1440 + 1380 = 9900 with
        /// length 59.
        /// </summary>
        private CanonicalSession[] FormSessions(TradingSession[] tradingSessions)
        {
            CanonicalSession[] session = CanonicalSession.BreakDown(tradingSessions);
            for (int i = 0; i < session.Length - 1; i++)
            {
                // do correction for sessions growing
                if (session[i].StartingMinuteOfWeek + session[i].Length == session[i + 1].StartingMinuteOfWeek)
                {
                    session[i] = new CanonicalSession(session[i].StartingMinuteOfWeek, session[i].Length - 1, session[i].SessionNumber, session[i].LogicalLength);
                }
            }
            CanonicalSession last = session[session.Length - 1];
            if (last.StartingMinuteOfWeek + last.Length == DayMap.MINUTES_PER_WEEK)
            {
                // last session ends at drainage, adjust it
                session[session.Length - 1] = new CanonicalSession(last.StartingMinuteOfWeek, last.Length - 1, last.SessionNumber, last.LogicalLength);
            }
            if (myIsForex && myTimeTemplate == null)
            {
                CanonicalSession[] old = session;
                session = new CanonicalSession[old.Length + 1];
                Array.Copy(old, 0, session, 0, old.Length);
                session[old.Length] = new CanonicalSession(6 * 24 * 60 + 23 * 60, 59, 0, 61);
            }
            return session;
        }

        private bool AreTradingSessionsValid(TradingSession[] tradingSessions)
        {
            if (tradingSessions.Length == 0)
                return false;
            for (int cnt = 0; cnt < tradingSessions.Length; cnt++)
            {
                if (tradingSessions[cnt].LengthInMinutes == 0)
                    return false;
            }
            return true;
        }

        // Utility functions

        private int GetMinutesInsideWeek(DateTime t)
        {
            // Minute of the week: DOWToInt's day index times 1440, plus the minutes into the day.
            // Seconds are ignored, so 14:30:59 and 14:30:00 map to the same minute.
            return DayMap.DOWToInt(t.DayOfWeek) * 24 * 60 + t.Hour * 60 + t.Minute;
        }

        // FUN
        // SIG - INT minutesInsideWeek
        // Returns the position of the trading session containing minutesInsideWeek, or -1
        private int IsInSession(int minutesInsideWeek)
        {
            // Find the trading session that this minute is in, and store the position
            for (int pos = 0; pos < myTradingSessions.Length; pos++)
            {
                // Sessions are scanned in order, and the scan stops at the first session that
                // starts after the minute. The end is inclusive: a session starting at 600 with
                // length 239 covers minutes 600 through 839.
                int sessionStarts = myTradingSessions[pos].StartingMinuteOfWeek;
                int sessionEnds = sessionStarts + myTradingSessions[pos].Length;
                if (minutesInsideWeek < sessionStarts)
                {
                    break;
                }
                if (minutesInsideWeek >= sessionStarts && minutesInsideWeek <= sessionEnds)
                {
                    return pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Index of the session that contains the minute, with the end exclusive. Failing that, it
        /// is the last session that started before the minute, wrapping to the table's last session
        /// for minutes before the first one. With sessions starting at 600 (length 239) and 2040,
        /// minute 1000 gives 0 and minute 5 gives 1.
        /// </summary>
        private int GetLastSession(int minutesInsideWeek)
        {
            int rez = - 1;
            for (int pos = 0; pos < myTradingSessions.Length; pos++)
            {
                int sessionStarts = myTradingSessions[pos].StartingMinuteOfWeek;
                int sessionEnds = sessionStarts + myTradingSessions[pos].Length;
                if (minutesInsideWeek < sessionStarts)
                {
                    rez = (pos - 1 + myTradingSessions.Length) % myTradingSessions.Length;
                    break;
                }
                else
                {
                    if (minutesInsideWeek >= sessionStarts && minutesInsideWeek < sessionEnds)
                    {
                        rez = pos;
                    }
                }
            }
            if (rez == - 1)
            {
                rez = myTradingSessions.Length - 1;
            }
            return rez;
        }

        public virtual bool DependsOn(TimeSeries ts)
        {
            // Depends only on itself, compared by reference.
            return (object)this == ts;
        }

        /// <summary>
        /// Decides whether this series can serve a request described by p. The aggregation, the
        /// interval and the all-sessions flag must match, as must the requested end time and the
        /// time template (both null, or equal). A series that shows all infos serves requests
        /// either way; one that does not serves only requests that also do not.
        /// </summary>
        public virtual bool CanBeClonedFor(CloneTestParameters p)
        {
            if (Aggregation == p.myAggregation && IntradayMinutesAggregation == p.myIntradayAggregation && ShowAllSessions == p.myShowAllSessions)
            {
                if (ShowAllInfos || ShowAllInfos == p.myShowAllInfos)
                {
                    if (RequestedEndTime != p.myEndTime)
                    {
                        return false;
                    }
                    if (TimeTemplate == null && p.myTimeTemplate == null || TimeTemplate != null && TimeTemplate.Equals(p.myTimeTemplate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Turns live updates of the symbol's active record into bar changes. UpdateFields reads
        /// each update into the fields below. The per-aggregation methods then either append a new
        /// bar or merge the tick into the newest one under m_barsSyncObj, and they notify
        /// observers. Previous volumes and counters live here, so the listener is replaced whenever
        /// the record is.
        /// </summary>
        private class MyActiveRecordListener : ActiveRecordListener
        {
            private readonly McIntervalTimeSeries outerInstance;
            /// <summary>
            /// NaN until the first update, which seeds them from the record so that the first delta
            /// is measured from that value.
            /// </summary>
            internal double m_prevVolume = double.NaN;
            internal double m_prevCumVolume = double.NaN;
            internal double m_open;
            internal double m_high;
            internal double m_low;
            internal double m_close;
            internal double m_prevClose = double.NaN;
            internal double m_currentVolume;
            internal int m_pricesChangeCounter;
            /// <summary>
            /// Start out true so the first counted tick opens a new bar; Reset sets them back to
            /// true.
            /// </summary>
            internal bool m_pricesChangeCounterReached = true;
            internal DateTime myHelperDateTime;
            internal DateTime myLastBarDTInSecPrecision;
            internal int m_numberOfTicks;
            internal bool m_numberOfTicksReached = true;
            internal DateTime myLastDate;
            internal bool m_foundFormt;
            internal bool m_isBid;
            internal bool m_isAsk;
            internal bool m_foundHeadlineCount = false;
            internal bool m_foundBid;
            internal bool m_foundAsk;
            internal bool m_foundTrade;
            internal bool m_foundLast;
            internal bool m_foundTime;
            internal bool m_foundVolume;
            internal bool m_foundCumVolume;
            internal bool m_statusTrade;
            internal bool m_foundSpecialTrade;
            /// <summary>
            /// Set by Reset for an out-of-session tick, so the next in-session tick opens a new bar
            /// instead of merging into the bar from before the gap.
            /// </summary>
            internal bool m_forceBarCreationOutOfSession;
            /// <summary>
            /// Scratch list for the bars created by a volume split in VolumesPerBar; it is cleared
            /// after each use.
            /// </summary>
            internal LinkedList<BarData> m_newBars = new LinkedList<BarData>();

            public MyActiveRecordListener(McIntervalTimeSeries outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void 	OnFieldsChanged (ActiveRecord record, com.dallezo.jmaf.tuple.ActiveField[] changedFields)
            {
                // The first update supplies the exchange GMT offset. A user-defined template that
                // was waiting on it is processed now, which also sends the initial history
                // request.
                if (outerInstance.m_UTCExchangeOffset == int.MaxValue)
                {
                    outerInstance.m_UTCExchangeOffset = record.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);
                    if (outerInstance.mySymbolInfo.SymbolInfoValid && outerInstance.myTimeTemplate != null && !outerInstance.myTimeTemplate.SessionsAutomaticOrNotUsed)
                    {
                        outerInstance.ProcessSession();
                    }
                }

                // An update that is not a tick to chart stops here; UpdateFields has already
                // refreshed the close, time and volume state.
                if (!UpdateFields(record, changedFields))
                    return;

                // Nothing is changed until the first history batch has been applied and the symbol
                // info is valid.
                if (!outerInstance.myAreBarsInitialized || !outerInstance.mySymbolInfo.SymbolInfoValid)
                    return;

                if (!outerInstance.myShowAllSessions || outerInstance.myTimeTemplate != null)
                {
                    // A tick outside every session is not charted; it calls Reset so that charting
                    // resumes with a fresh bar.
                    if (outerInstance.IsInSession(outerInstance.GetMinutesInsideWeek(myLastDate)) == -1)
                    {
                        Reset();
                        return;
                    }
                }

                // The aggregation picks the bar builder; each builder reads m_close,
                // m_currentVolume and myLastDate as set by UpdateFields.
                if (outerInstance.myAggregation == Aggregation.TICKSPERBAR)
                {
                    TicksPerBar();
                }
                else if (outerInstance.myAggregation == Aggregation.SECONDSPERBAR)
                {
                    SecondsPerBar();
                }
                else if (outerInstance.myAggregation == Aggregation.VOLUMESPERBAR)
                {
                    VolumesPerBar();
                }
                else if (outerInstance.myAggregation == Aggregation.PRICESPERBAR)
                {
                    PricesPerBar();
                }
            }

            /// <summary>
            /// Tick bars. Forex and index symbols are built as volume bars instead, where
            /// UpdateFields supplies 1 per update for forex and 1 or 0 for an index. Only ticks
            /// with positive volume advance the counter. When the counter reaches myIntervalValue
            /// it resets, and the tick that reached it opens the next bar. With an interval of 3,
            /// every third counted tick starts a bar and the two after it merge into it.
            /// </summary>
            public virtual void TicksPerBar()
            {
                if (outerInstance.myIsForex || outerInstance.myIsIndex)
                {
                    VolumesPerBar();
                    return;
                }
                if (m_currentVolume > 0)
                {
                    m_numberOfTicks++;
                    if (m_numberOfTicks >= outerInstance.myIntervalValue)
                    {
                        m_numberOfTicks = 0;
                        m_numberOfTicksReached = true;
                    }
                }
                if (m_numberOfTicksReached)
                {
                    m_numberOfTicksReached = false;
                    lock (outerInstance.m_barsSyncObj)
                    {
                        // A tick in the same second as the newest bar gets a millisecond offset
                        // one above that bar's, keeping start times increasing. The newest bar at
                        // 10:00:05.002 and a tick at 10:00:05 give 10:00:05.003.
                        long NewBarMS = 0;
                        if (outerInstance.myBars.Count > 0)
                        {
                            BarData last = outerInstance.myBars[outerInstance.myBars.Count - 1];
                            if (last.StartTime.TruncatedToSecondPrecision() == myLastDate)
                            {
                                NewBarMS = last.StartTime.Millisecond + 1;
                            }        
                        }
                        DateTime newBarTime = myLastDate + TimeSpan.FromMilliseconds(NewBarMS);
                        outerInstance.myBars.Add(new BarData(newBarTime, newBarTime, m_close, m_currentVolume));
                    }
                    outerInstance.NotifyOnTimeLineChanged(DateTime.MinValue, DateTime.MaxValue);
                    m_forceBarCreationOutOfSession = false;
                }
                else
                {
                    if (!m_forceBarCreationOutOfSession)
                    {
                        lock (outerInstance.m_barsSyncObj)
                        {
                            BarData l = outerInstance.myBars[outerInstance.myBars.Count - 1];
                            l = l.MergeBar(new BarData(myLastDate, myLastDate, m_close, m_currentVolume), false);
                            outerInstance.myBars[outerInstance.myBars.Count - 1] = l;
                        }
                        outerInstance.NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                    }
                }
            }

            /// <summary>
            /// Second bars; updates without volume are ignored. A new bar opens when the tick's
            /// second is at least myIntervalValue seconds after the newest bar's start, with
            /// milliseconds stripped. It starts at the tick's own second, not at a multiple of the
            /// interval. With an interval of 10 and the newest bar at 10:00:00, a tick at 10:00:09
            /// merges and one at 10:00:10 opens a bar at 10:00:10. After a quiet spell, a tick at
            /// 10:00:13 opens a bar at 10:00:13.
            /// </summary>
            public virtual void SecondsPerBar()
            {
                if (m_currentVolume == 0)
                    return ;
                myHelperDateTime = myLastDate.TruncatedToSecondPrecision();
                BarData lastBar = null;
                long myInterval = outerInstance.myIntervalValue * 1000L;
                bool makeNewBar = false;
                lock (this.outerInstance.m_barsSyncObj)
                {
                    if (outerInstance.myBars.Count > 0)
                    {
                        lastBar = outerInstance.myBars[outerInstance.myBars.Count - 1];
                        myLastBarDTInSecPrecision = lastBar.StartTime;
                        long ms = myLastBarDTInSecPrecision.Millisecond;
                        myLastBarDTInSecPrecision = myLastBarDTInSecPrecision.AddMilliseconds(- (ms));
                        if (myLastBarDTInSecPrecision.AddMilliseconds(myInterval) <= myHelperDateTime)
                        {
                            makeNewBar = true;
                        }
                    } else
                    {
                        makeNewBar = true;
                    }

                    if (makeNewBar)
                    {
                        long ms = myHelperDateTime.Millisecond;
                        myHelperDateTime = myHelperDateTime.AddMilliseconds(- (ms));
                        BarData br = new BarData(myHelperDateTime, myHelperDateTime, m_close, m_currentVolume);
                        outerInstance.myBars.Add(br);
                        outerInstance.NotifyOnTimeLineChanged(DateTime.MinValue, DateTime.MaxValue);
                    }
                    else
                    {
                        // The merged tick carries the bar's own start time rather than the tick
                        // time.
                        BarData br = new BarData(myLastBarDTInSecPrecision, myLastBarDTInSecPrecision, m_close, m_currentVolume);
                        lastBar = lastBar.MergeBar(br, false);
                        outerInstance.myBars[outerInstance.myBars.Count - 1] = lastBar;
                        // NotifyObservers
                        outerInstance.NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                    }
                }
            }

            /// <summary>
            /// Volume bars of exactly myIntervalValue each. A full newest bar, an empty series or a
            /// pending Reset opens a new bar with the tick. A tick that would overfill the newest
            /// bar is split: the bar is topped up to the interval at its own close, and the rest is
            /// cut into new bars of interval size, with a final bar holding the remainder.
            /// Otherwise the tick merges into the newest bar.
            /// </summary>
            public virtual void VolumesPerBar()
            {
                BarData lastBar = null;
                bool timelineChanged = false;
                bool barsInRangeChanged = false;
                bool partialBarChanged = false;
                lock (outerInstance.m_barsSyncObj)
                {
                    if (outerInstance.myBars.Count > 0)
                    {
                        lastBar = outerInstance.myBars[outerInstance.myBars.Count - 1];
                        if (lastBar.Volume >= outerInstance.myIntervalValue)
                        {
                            timelineChanged = true;
                        }
                        else if (lastBar.Volume + m_currentVolume >= outerInstance.myIntervalValue)
                        {
                            barsInRangeChanged = true;
                        }
                    }
                    else
                    {
                        timelineChanged = true;
                    }

                    if (m_forceBarCreationOutOfSession || timelineChanged)
                    {
                        lastBar = new BarData(myLastDate, myLastDate, m_close, m_currentVolume);
                        outerInstance.myBars.Add(lastBar);
                        timelineChanged = true;
                        m_forceBarCreationOutOfSession = false;
                    }
                    else if (barsInRangeChanged)
                    {
                        // Trace with an interval of 100, the newest bar at 80 and a tick of 250:
                        // volumeDiff is 20 and fills the bar, and restVolume 230 yields new bars
                        // of 100, 100 and 30.
                        int volumeDiff = outerInstance.myIntervalValue - (int)lastBar.Volume;
                        lastBar = lastBar.MergeBar(new BarData(myLastDate, myLastDate, lastBar.Close, volumeDiff), false);
                        double restVolume = m_currentVolume - volumeDiff;
                        // The split bars share the tick's second and get increasing millisecond
                        // offsets, starting one above the newest bar's when it is in the same
                        // second.
                        long ms = 0;
                        if (lastBar.StartTime.TruncatedToSecondPrecision() == myLastDate)
                        {
                            ms = lastBar.StartTime.Millisecond + 1;
                        }
                        while (restVolume >= 0)
                        {
                            double tmp = restVolume;
                            restVolume -= outerInstance.myIntervalValue;
                            DateTime newDate = myLastDate.AddMilliseconds(ms++);
                            m_newBars.AddLast(new BarData(newDate, newDate, m_close, restVolume >= 0 ? outerInstance.myIntervalValue : tmp));
                        }
                        outerInstance.myBars[outerInstance.myBars.Count - 1] = lastBar;
                        outerInstance.myBars.AddRange(m_newBars);
                        m_newBars.Clear();
                        timelineChanged = true;
                    }
                    else
                    {
                        lastBar = lastBar.MergeBar(new BarData(myLastDate, myLastDate, m_close, m_currentVolume), false);
                        outerInstance.myBars[outerInstance.myBars.Count - 1] = lastBar;
                        partialBarChanged = true;
                    }
                }
                // Notifications are sent after the lock is released.
                if (timelineChanged)
                {
                    outerInstance.NotifyOnTimeLineChanged(DateTime.MinValue, DateTime.MaxValue);
                }
                if (partialBarChanged)
                {
                    outerInstance.NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                }
            }

            /// <summary>
            /// Price-change bars follow the same structure as TicksPerBar, but the counter advances
            /// whenever the close differs from the previous update's close, whatever the volume.
            /// m_prevClose is updated on every call.
            /// </summary>
            public virtual void PricesPerBar()
            {

                if (m_close != m_prevClose)
                {
                    m_pricesChangeCounter++;
                    if (m_pricesChangeCounter >= outerInstance.myIntervalValue)
                    {
                        m_pricesChangeCounter = 0;
                        m_pricesChangeCounterReached = true;
                    }
                }
                if (m_pricesChangeCounterReached)
                {
                    m_pricesChangeCounterReached = false;
                    lock (outerInstance.m_barsSyncObj)
                    {
                        long NewBarMS = 0;
                        if (outerInstance.myBars.Count > 0)
                        {
                            BarData last = outerInstance.myBars[outerInstance.myBars.Count - 1];
                            if (last.StartTime.TruncatedToSecondPrecision() == myLastDate)
                            {
                                NewBarMS = last.StartTime.Millisecond + 1;
                            }        
                        }
                        DateTime newBarTime = myLastDate + TimeSpan.FromMilliseconds(NewBarMS);
                        outerInstance.myBars.Add(new BarData(newBarTime, newBarTime, m_close, m_currentVolume));
                    }
                    outerInstance.NotifyOnTimeLineChanged(DateTime.MinValue, DateTime.MaxValue);
                    m_forceBarCreationOutOfSession = false;
                }
                else
                {
                    if (!m_forceBarCreationOutOfSession)
                    {
                        lock (outerInstance.m_barsSyncObj)
                        {
                            BarData l = outerInstance.myBars[outerInstance.myBars.Count - 1];
                            l = l.MergeBar(new BarData(myLastDate, myLastDate, m_close, m_currentVolume), false);
                            outerInstance.myBars[outerInstance.myBars.Count - 1] = l;
                        }
                        outerInstance.NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                    }
                }

                m_prevClose = m_close;
            }

            public virtual void RangeBar()
            {
                if (Price.IsDefined(m_close) && outerInstance.myBars.Count > 0)
                {
                    BarData last = outerInstance.myBars[outerInstance.myBars.Count - 1];
                    if (Math.Abs(m_close - last.Low) > outerInstance.myRangeIntervalValue || Math.Abs(m_close - last.High) > outerInstance.myRangeIntervalValue || m_forceBarCreationOutOfSession)
                    {
                        lock (outerInstance.m_barsSyncObj)
                        {
                            long NewBarMS = 0;
                            if (last.StartTime.TruncatedToSecondPrecision() == myLastDate)
                            {
                                NewBarMS = last.StartTime.Millisecond + 1;
                            }
                            if (!m_forceBarCreationOutOfSession)
                            {
                                double m = m_close;
                                if (m < last.Low)
                                {
                                    m = last.High - outerInstance.myRangeIntervalValue;
                                }
                                else if (m > last.High)
                                {
                                    m = last.Low + outerInstance.myRangeIntervalValue;
                                }
                                last = last.MergeBar(new BarData(myLastDate, myLastDate, m, 0), false);
                                outerInstance.myBars[outerInstance.myBars.Count - 1] = last;
                            }
                            DateTime newBarTime = myLastDate + TimeSpan.FromMilliseconds(NewBarMS);
                            outerInstance.myBars.Add(new BarData(newBarTime, newBarTime, m_close, m_currentVolume));
                        }
                        outerInstance.NotifyOnBarsInRangeChanged(DateTime.MinValue, DateTime.MaxValue);
                        m_forceBarCreationOutOfSession = false;
                    }
                    else
                    {
                        lock (outerInstance.m_barsSyncObj)
                        {
                            last = last.MergeBar(new BarData(myLastDate, myLastDate, m_close, m_currentVolume), false);
                            outerInstance.myBars[outerInstance.myBars.Count - 1] = last;
                        }
                        outerInstance.NotifyOnBarsInRangeChanged(myLastDate, DateTime.MaxValue);
                    }
                    m_prevClose = m_close;
                }
            }

            /// <summary>
            /// Reads one record update into the listener's fields and returns whether it is a tick
            /// to chart. All found flags are cleared first, so they describe only this update.
            /// Special trades are rejected early for every aggregation other than tick bars.
            /// ourIncludeSpecialTrades lets them through; so does ourUseTickVolumeCalculation,
            /// except for range bars.
            /// </summary>
            internal virtual bool UpdateFields(ActiveRecord record, com.dallezo.jmaf.tuple.ActiveField[] changedFields)
            {
                m_foundVolume = m_foundCumVolume = m_foundAsk = m_foundBid = m_foundFormt = m_foundTrade = m_foundHeadlineCount = false;
                m_isAsk = m_isBid = m_statusTrade = m_foundLast = m_foundSpecialTrade = false;
                m_currentVolume = 0;
                bool foundBlackHole = false;
                if (double.IsNaN(m_prevVolume))
                {
                    m_prevVolume = record.ReadDoubleField(StandardActiveFields.VOLUME);
                }
                if (double.IsNaN(m_prevCumVolume))
                {
                    m_prevCumVolume = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
                }
                myLastDate = (DateTime)(record.ReadField(StandardActiveFields.LAST_TIME));
                int status1 = record.ReadIntField(StandardActiveFields.STATUS1);
                int status6 = record.ReadIntField(StandardActiveFields.STATUS6);
                // Bit 3 of STATUS6 sets m_statusTrade and bit 0 sets m_foundSpecialTrade.
                m_statusTrade = (status6 & (1 << 3)) != 0;
                m_foundSpecialTrade = ((1 << 0) & status6) != 0;
                if (m_foundSpecialTrade && !m_foundFormt && outerInstance.myAggregation != Aggregation.TICKSPERBAR && !McIntervalTimeSeries.ourIncludeSpecialTrades)
                {
                    if (outerInstance.myAggregation == Aggregation.RANGEBAR)
                    {
                        return false;
                    }
                    if (outerInstance.myAggregation != Aggregation.TICKSPERBAR && !McIntervalTimeSeries.ourUseTickVolumeCalculation)
                    {
                        return false;
                    }
                }
                for (int i = 0; i < changedFields.Length; i++)
                {
                    // Each changed field sets a flag; a reserved field or a headline-count change
                    // aborts with false.
                    com.dallezo.jmaf.tuple.ActiveField changedField = changedFields[i];
                    // SIG - STATUS
                    if (changedField == StandardActiveFields.RESERVED || changedField == StandardActiveFields.RESERVED_AP)
                    {
                        return false;
                    }
                    if (changedField == StandardActiveFields.LAST)
                        m_foundLast = true;
                    if (changedField == StandardActiveFields.VOLUME)
                        m_foundVolume = true;
                    if (changedField == StandardActiveFields.CumulativeVolume)
                        m_foundCumVolume = true;
                    if (changedField == StandardActiveFields.BID)
                        m_isBid = true;
                    if (changedField == StandardActiveFields.ASK)
                        m_isAsk = true;
                    if (changedField == StandardActiveFields.BID_VOLUME)
                        m_isBid = true;
                    if (changedField == StandardActiveFields.ASK_VOLUME)
                        m_isAsk = true;
                    if (changedField == StandardActiveFields.BID_EXCHANGE)
                        m_isBid = true;
                    if (changedField == StandardActiveFields.ASK_EXCHANGE)
                        m_isAsk = true;
                    if (changedField == StandardActiveFields.FORMT)
                        m_foundFormt = true;
                    if (changedField == StandardActiveFields.TRADE_SIZE)
                        m_foundTrade = true;
                    if (changedField == StandardActiveFields.HEADLINE_COUNT)
                    {
                        m_foundHeadlineCount = true;
                        return false;
                    }
                    if (changedField == StandardActiveFields.LastTradeTime)
                        m_foundTime = true;
                }
                m_open = record.ReadDoubleField(StandardActiveFields.OPEN);
                m_high = record.ReadDoubleField(StandardActiveFields.HIGH);
                m_low = record.ReadDoubleField(StandardActiveFields.LOW);

                double formats = m_foundFormt ? record.ReadDoubleField(StandardActiveFields.FORMT) : Price.undefined;

                // When FORMT changed and is defined, its value takes precedence over LAST as the
                // tick price.
                m_close = Price.IsUndefined(formats) ? record.ReadDoubleField(StandardActiveFields.LAST) : formats;
                // The first close seeds m_prevClose, so PricesPerBar does not count the first
                // update as a change.
                if (Price.IsUndefined(m_prevClose))
                {
                    m_prevClose = m_close;
                }
                if (outerInstance.myAreBarsInitialized) //full history already received
                {                        
                    // Volume for this update. Forex always gets 1. Otherwise it is the change of
                    // VOLUME since the last update (1200 then 1250 gives 50), or the change of
                    // cumulative volume, or 1 for a trade with LAST but no volume, or TRADE_SIZE,
                    // not below 0, when no cumulative volume is known. Index symbols then get 1
                    // for a trade and 0 otherwise.
                    if (m_statusTrade || m_foundLast || m_foundTrade || m_foundSpecialTrade || m_foundFormt || m_foundVolume || m_foundCumVolume || m_isBid || m_isAsk || outerInstance.myIsForex)
                    {
                        if (outerInstance.myIsForex)
                        {
                            m_currentVolume = 1.0;
                        }
                        else if (m_foundVolume && m_prevVolume != Price.undefinedInt)
                        {
                            double VolRecord = record.ReadDoubleField(StandardActiveFields.VOLUME);
                            m_currentVolume = VolRecord - m_prevVolume;
                            m_prevVolume = VolRecord;
                        }
                        else if (m_foundCumVolume && m_prevCumVolume != Price.undefinedInt)
                        {                            
                            double CumRecord = record.ReadDoubleField(StandardActiveFields.CumulativeVolume);
                            m_currentVolume = CumRecord - m_prevCumVolume;
                            m_prevCumVolume = CumRecord;
                        }
                        else if (m_statusTrade && !m_foundVolume && m_foundLast)
                        // if Volume is not defined, but is a trade
                        {
                            m_currentVolume = 1;
                        }
                        else if (m_prevCumVolume == Price.undefinedInt && m_foundTrade)
                        {
                            m_currentVolume = Math.Max(0, record.ReadDoubleField(StandardActiveFields.TRADE_SIZE));
                        }
                        if (outerInstance.myIsIndex)
                        {
                            m_currentVolume = (m_statusTrade == true) ? 1 : 0;
                        }
                        // At the moment for the tickPerBar charts we only need
                        // to process ticks (lsts),
                        // So we can skip all other ticks.
                        if (!outerInstance.myIsForex && !outerInstance.myIsIndex && (outerInstance.myAggregation == Aggregation.TICKSPERBAR || McIntervalTimeSeries.ourUseTickVolumeCalculation))
                        {
                            if (m_foundSpecialTrade && !m_foundFormt && outerInstance.myAggregation != Aggregation.TICKSPERBAR && !McIntervalTimeSeries.ourIncludeSpecialTrades)
                            {
                                return false;
                            }
                            // For tick bars, or when ourUseTickVolumeCalculation is on, only real
                            // trades count. The trade flags are re-derived from STATUS6 bits 1, 3,
                            // 4 and 5, or else from STATUS1 with bit 1 set and bit 0 clear. The
                            // volume is then the trade size, and a special trade also takes its
                            // own price.
                            m_foundFormt = (status6 & (1 << 1)) != 0;

                            m_foundTrade = (status6 & (1 << 3)) != 0 || m_foundFormt || m_foundSpecialTrade;
                            m_foundBid = (status6 & (1 << 4)) != 0;
                            m_foundAsk = (status6 & (1 << 5)) != 0;
                            if (!m_foundTrade)
                            {
                                m_foundTrade = ((status1 & (1 << 1)) != 0) && ((status1 & (1 << 0)) == 0);
                            }
                            if (!outerInstance.myIsForex && m_foundTrade)
                            {
                                m_currentVolume = m_foundSpecialTrade ? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_SIZE) : record.ReadDoubleField(StandardActiveFields.TRADE_SIZE);
                                m_close = m_foundSpecialTrade ? record.ReadDoubleField(StandardActiveFields.SPECIAL_TRADE_PRICE) : m_close;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                // Reached when history is not loaded or no relevant field changed. Forex, index
                // and tick-bar series return false here; any other series returns true only when
                // m_foundFormt and m_foundSpecialTrade are both set.
                if (!outerInstance.myIsForex && !outerInstance.myIsIndex && outerInstance.myAggregation != Aggregation.TICKSPERBAR)
                {
                    // we have to signal smth whenever 
                    // no LSTS and no QUOTES in the ticks
                    if ((!foundBlackHole || m_isBid || m_isAsk) && (!m_foundFormt || !m_foundSpecialTrade))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }

            internal virtual void Reset()
            {
                // Arms a fresh start: the counters are cleared, both reached flags are set and
                // out-of-session bar creation is forced, so the next in-session tick opens a new
                // bar.
                m_currentVolume = 0.0;
                m_pricesChangeCounter = 0;
                m_pricesChangeCounterReached = true;
                m_numberOfTicks = 0;
                m_numberOfTicksReached = true;
                m_forceBarCreationOutOfSession = true;
            }
        }

        public System.Object ReadRecordField (com.dallezo.jmaf.tuple.ActiveField field)
        {
            // Reads a field of the current active record, or returns null when no record is
            // attached, for example after a disconnect.
            if (myRecord != null)
			{
				return myRecord.ReadField(field);
			}
			return null;
        }
    }
}
