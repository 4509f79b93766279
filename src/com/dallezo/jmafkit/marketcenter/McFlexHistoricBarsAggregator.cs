/*
 * Builds flex historic-bar requests for a market-center session, sends them as binary packets, and
 * collects the bar replies into one list per request. The aggregator creates a FlexBarsHandler for
 * each symbol and aggregation. The handler creates FlexAggregatedBarsRequest objects and a context
 * that wraps FlexHistoricBarsAdditionalSettings. Each request registers its own session listener
 * and encodes dates plus a key/value parameter map in SendRealRequest, returning the client data
 * number that replies are matched against. Replies pass through OnBarsSet, which restamps bar
 * dates per aggregation and prepends them to myBars; a server timeout schedules a resend after a
 * random delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.session;
using com.dallezo.util;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;

namespace com.dallezo.jmafkit.marketcenter
{
    public class McFlexHistoricBarsAggregator : AbstractHistoricBarsAggregator
    {
        /// <summary>
        /// Shared by every request of this aggregator to draw the resend delay in RandomNumber;
        /// seeded from the tick count at construction.
        /// </summary>
        private Random myRndNumGen = new Random(Environment.TickCount);

        public McFlexHistoricBarsAggregator(McSession session) : base(session)
        {
            // Session-wide listener whose only action is to forward a disconnect to the base
            // class's ClearAll.
            session.AddCommunicationEventsListener(new CommunicationEventsAdapterAnonymousInnerClassHelper(this));
        }

        protected internal override BarsHandler CreateBarsHandler(string symbolName, Aggregation agg, int intraday, AbstractHistoricBarsAggregator.IAdditionalSettings additionalSettings)
        {
            // Passes the aggregator itself so the handler and its requests can reach mySession and
            // myRndNumGen.
            return new FlexBarsHandler(this, agg, intraday, symbolName, additionalSettings);
        }


        /// <summary>
        /// This method will be used by "private" utils to read the property value that's 'under-documented' in CVN Builder's 'ApplicationSettings.xml'
        /// </summary>
        /// <param name="initProp"> value of the property <code> "session.historicalbarsagg.reqagain.sec.range" </code> </param>
        public static void SetRequestAgainRandomTime(string initProp)
        {
            // Null or empty input keeps the current bounds, which start as 10 and 30.
            if (String.IsNullOrEmpty(initProp))
            {
                return;
            }

            // Needs exactly two comma-separated entries, e.g. "5,20". Empty entries are dropped,
            // so "5,,20" also gives two, while "5" or "5,10,20" return early and leave both bounds
            // unchanged.
            string[] arr = initProp.Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length != 2)
            {
                return;
            }

            // The bounds are not checked against each other. RandomNumber computes begin + r *
            // (end - begin), so "5,20" makes a timeout wait between 5 and 20 seconds.
            myBeginNumber = CommonUtils.ParseInt(arr[0], 10);
            myEndNumber = CommonUtils.ParseInt(arr[1], 30);
        }

        /// <summary>
        /// Static, so one call to SetRequestAgainRandomTime changes the resend range for every
        /// aggregator in the process. Values are seconds, because RandomNumber is multiplied by
        /// 1000 before it is handed to the timer.
        /// </summary>
        private static int myBeginNumber = 10;
        private static int myEndNumber = 30;


        private static readonly RenviRio.Logger m_logger = RenviRio.LoggerFactory.GetLogger(typeof(McFlexHistoricBarsAggregator));

        private class CommunicationEventsAdapterAnonymousInnerClassHelper : CommunicationEventsAdapter
        {
            private readonly McFlexHistoricBarsAggregator outerInstance;

            public CommunicationEventsAdapterAnonymousInnerClassHelper(McFlexHistoricBarsAggregator outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public override void OnDisconnected()
            {
                outerInstance.ClearAll();
            }
        }


        /// <summary>
        /// Per-request flex options: the requested column, the time-series reference column, the
        /// volume-shift inputs, the active record, and the session used to move static intraday
        /// bars onto trading-session start times.
        /// </summary>
        public class FlexHistoricBarsAdditionalSettings : AbstractHistoricBarsAggregator.IAdditionalSettings
        {
            internal readonly TimeSeriesField myRequestField;
            internal readonly TimeSeriesField myTimeSeriesReferenceField;
            internal readonly bool myUseVolumeShiftLogic;
            internal readonly ActiveRecord myRecord;
            internal readonly bool myIsInVOIExchanges;
            /// <summary>
            /// This is the object that is used to determine the max and min dates/times 
            /// We can ask it for specific Min max date of specific agg (depending on session's min max date and calendar)
            /// </summary>
            internal readonly FlexSession mySessionData;

            public FlexHistoricBarsAdditionalSettings(TimeSeriesField requestField, TimeSeriesField timeSeriesReferenceField, bool useVolumeShift, ActiveRecord record, bool isInVOI, FlexSession sessionData)
            {
                this.myRequestField = requestField;
                this.myTimeSeriesReferenceField = timeSeriesReferenceField;
                this.myUseVolumeShiftLogic = useVolumeShift;
                this.myRecord = record;
                this.myIsInVOIExchanges = isInVOI;
                this.mySessionData = sessionData;
            }

            /// <summary>
            /// Joins the two internal names with a colon, so request field "A" and reference field
            /// "B" give "A:B". Both fields must be non-null here.
            /// </summary>
            public virtual string GenerateKey()
            {
                return myRequestField.InternalName + ":" + myTimeSeriesReferenceField.InternalName;
            }

            public virtual TimeSeriesField RequestField
            {
                get
                {
                    return myRequestField;
                }
            }

            public virtual TimeSeriesField TimeSeriesReferenceField
            {
                get
                {
                    return myTimeSeriesReferenceField;
                }
            }

            /// <summary>
            /// Turns on SHIFTVOL only for non-intraday requests, and only when the record's
            /// EXCHANGE value is not blank and InVOIExchanges is true (see SendRealRequest).
            /// </summary>
            public virtual bool UseVolumeShiftLogic()
            {
                return myUseVolumeShiftLogic;
            }

            public virtual ActiveRecord ActiveRecord
            {
                get
                {
                    return myRecord;
                }
            }

            public virtual bool InVOIExchanges
            {
                get
                {
                    return myIsInVOIExchanges;
                }
            }

            public virtual FlexSession SessionData
            {
                get
                {
                    return mySessionData;
                }
            }
        }

        /// <summary>
        /// Context handed back into SendRealRequest. Ok holds only when the request field, the
        /// reference field and the active record are all non-null.
        /// </summary>
        private class FlexBarsAggregatorContext : AbstractHistoricBarsAggregator.IBarsAggregatorContext
        {
            private readonly McFlexHistoricBarsAggregator outerInstance;
            public FlexHistoricBarsAdditionalSettings myAdditionalSettings;

            public FlexBarsAggregatorContext(McFlexHistoricBarsAggregator outerInstance, FlexHistoricBarsAdditionalSettings additionalSettings)
            {
                this.outerInstance = outerInstance;
                this.myAdditionalSettings = additionalSettings;
            }

            public virtual bool Ok
            {
                get
                {
                    return myAdditionalSettings.RequestField != null && myAdditionalSettings.TimeSeriesReferenceField != null && myAdditionalSettings.ActiveRecord != null;
                }
            }
        }

        private class FlexBarsHandler : AbstractHistoricBarsAggregator.BarsHandler
        {
            private readonly McFlexHistoricBarsAggregator outerInstance;

            public FlexBarsHandler(McFlexHistoricBarsAggregator outerInstance, Aggregation agg, int intraday, string symbolName, AbstractHistoricBarsAggregator.IAdditionalSettings additionalSettings) : base(outerInstance, agg, intraday, symbolName, additionalSettings)
            {
                this.outerInstance = outerInstance;
            }


            // abstract method implementation
            protected internal override AggregatedBarsRequest CreateAggregatedBarsRequest()
            {
                // Each new request subscribes its own communication listener in its constructor.
                // OnRemovedAggregatedBarsRequest below unsubscribes it when the base class drops
                // the request.
                return new FlexAggregatedBarsRequest(outerInstance, Symbol, Aggregation, AdditionalSettings);
            }

            // abstract method implementation
            protected internal override void OnRemovedAggregatedBarsRequest(AggregatedBarsRequest aggBarsRequestRemoved)
            {
                ((FlexAggregatedBarsRequest)aggBarsRequestRemoved).UnsubscribeForCommunicationEvents();
            }

            // abstract method implementation
            protected internal override IBarsAggregatorContext PrepareBarsAggregatorContext()
            {
                // AdditionalSettings must be a FlexHistoricBarsAdditionalSettings; any other type
                // makes this cast throw InvalidCastException.
                return new FlexBarsAggregatorContext(outerInstance, (FlexHistoricBarsAdditionalSettings)AdditionalSettings);
            }

            // abstract method implementation
            protected internal override void DoBeforeSendingRequest(AggregatedBarsRequest aggregator)
            {
            }
        }


        private class FlexAggregatedBarsRequest : AbstractHistoricBarsAggregator.AggregatedBarsRequest
        {
            private readonly McFlexHistoricBarsAggregator outerInstance;


            /// <summary>
            /// Stored by SendRealRequest so that the reply handlers and the resend timer can reuse
            /// them. They stay null, and myIntraday stays -1, until the first send.
            /// </summary>
            internal FlexBarsAggregatorContext myContext;
            internal Aggregation myAggregation;
            internal CommunicationEventsAdapter myCommAdapter;
            internal int myIntraday = -1;

            /// <summary>
            /// Bars accumulated across partial replies. Each new batch is placed in front of what
            /// is already here.
            /// </summary>
            internal List<GenericBarData> myBars = new List<GenericBarData>();

            public FlexAggregatedBarsRequest(McFlexHistoricBarsAggregator outerInstance, string symbolName, Aggregation agg, IAdditionalSettings settings) : base(outerInstance, symbolName, agg, settings)
            {
                this.outerInstance = outerInstance;
                // Every request's listener receives every reply on the session, which is why
                // OnBarsSet and OnBarsWithClientDataError filter by client data.
                myCommAdapter = new CommunicationEventsAdapterAnonymousInnerClassHelper2(this);
                outerInstance.mySession.AddCommunicationEventsListener(myCommAdapter);
            }

            protected internal virtual void UnsubscribeForCommunicationEvents()
            {
                outerInstance.mySession.RemoveCommunicationEventsListener(myCommAdapter);
            }


            // abstract method implementation
            protected internal override int SendRealRequest(AbstractHistoricBarsAggregator.IBarsAggregatorContext context, Aggregation aggregation, int intraday)
            {
                // Daily-and-larger aggregations and static fields share one message type byte and
                // date-only encoding. Non-static intraday and tick requests use time encoding.
                bool isDailyOrLarger = com.dallezo.jmaf.charts.Aggregation.IsDailyAndLarger(aggregation);
                myContext = (FlexBarsAggregatorContext)context;
                myAggregation = aggregation;
                myIntraday = intraday;
                FlexHistoricBarsAdditionalSettings addSet = myContext.myAdditionalSettings;
                DateTime min = MinDate;
                DateTime max = MaxDate;

                var symbol = Symbol;
                var reqFld = addSet.RequestField;
                var timeSeriesRefFld = addSet.TimeSeriesReferenceField;

                if (m_logger.DebugEnabled)
                {
                    m_logger.debug("FlexAggregatedBarsRequest.sendRealRequest() -> symbol: " + symbol + ", agg: " + (aggregation == null ? null : aggregation.ToString()) + intraday + ", requestField: " + (addSet.RequestField == null ? null : addSet.RequestField.ToString()) + ", timeSeriesReference: " + addSet.TimeSeriesReferenceField.InternalName + ", interval: " + min.ToString() + " <---> " + max.ToString());
                }

                try
                {
                    // Packet layout in order: type byte, client data int, symbol, start, optional
                    // flag byte, end, parameter count as short, then the key/value pairs.
                    MemoryStream baos = new MemoryStream();
                    NetworkBinaryWriter daos = new NetworkBinaryWriter(baos);
                    daos.Write(isDailyOrLarger || reqFld.StaticField ? (byte)10 : (byte)12);
                    // A fresh number is taken on every send and returned at the end. A resend
                    // after a timeout therefore carries a new number, and replies to the old one
                    // no longer match.
                    int clientData = McSession.GetAndIncrementClientData();
                    daos.Write(clientData);
                    daos.writeByteEncodedPascalString(symbol);

                    if (isDailyOrLarger || reqFld.StaticField)
                    {
                        // The start is written as a date for daily or static requests. Otherwise
                        // it is written as epoch seconds when the session reports protocol 285,
                        // and in the older time form when it does not.
                        daos.Write(IOHelpers.ConvertDate(min));
                    }
                    else if (McSession.SupportsProtocol(285))
                    {
                        daos.Write(IOHelpers.GetEpochSeconds(min));
                    }
                    else
                    {
                        daos.Write(IOHelpers.ConvertTime(min));
                    }

                    //INTRADAY & FLEX ignores field names and returns normal programmatic data
                    if (myAggregation == Aggregation.INTRADAY && !reqFld.StaticField)
                    {
                        // Written only for non-static intraday requests, so the extra byte sits
                        // between the two timestamps only in that case.
                        daos.Write((byte)1);
                    }

                    // The end is encoded by the same three-way choice as the start, so both bounds
                    // always use the same form.
                    if (isDailyOrLarger || reqFld.StaticField)
                    {
                        daos.Write(IOHelpers.ConvertDate(max));
                    }
                    else if (McSession.SupportsProtocol(285))
                    {
                        daos.Write(IOHelpers.GetEpochSeconds(max));
                    }
                    else
                    {
                        daos.Write(IOHelpers.ConvertTime(max));
                    }

                    Dictionary<string, string> requestParamMap = new Dictionary<string, string>();

                    // Default bar cap, sent with every request.
                    requestParamMap["MAXBARS"] = "2000";

                    int nBars = 0;
                    // Applies to every aggregation except TICK and INTRADAY. The day span becomes
                    // an approximate bar count: 90 days gives 90 daily bars, ceil(90/7)=13 weekly,
                    // ceil(90/30.5)=3 monthly, ceil(90/91.5)=1 quarterly and ceil(90/365.5)=1
                    // yearly.
                    if (myAggregation != Aggregation.TICK && myAggregation != Aggregation.INTRADAY)
                    {
                        // setting the max bars for Daily and larger since implicitely it came out to be just 200 instad of
                        //(2K) earlier (which is still used in lower Agg request)

                        max = max.Date;
                        // Both bounds are truncated to midnight, so the span counts whole days and
                        // a time of day cannot add a bar. Tick and intraday bounds keep their
                        // times.
                        min = min.Date;
                        TimeSpan dateDifference = max - min;
                        nBars = (int)Math.Ceiling(dateDifference.TotalDays);

                        if (myAggregation == Aggregation.WEEKLY)
                        {
                            nBars = (int)Math.Ceiling(nBars / 7.0);
                        }
                        else if (myAggregation == Aggregation.MONTHLY)
                        {
                            // average month length in days is 30.5
                            nBars = (int)Math.Ceiling(nBars / 30.5);
                        }
                        else if (myAggregation == Aggregation.QUARTERLY)
                        {
                            // average quartermonth length in days is 91.5
                            nBars = (int)Math.Ceiling(nBars / 91.5);
                        }
                        else if (myAggregation == Aggregation.YEARLY)
                        {
                            // average year length in days is 365.5
                            nBars = (int)Math.Ceiling(nBars / 365.5);
                        }
                    }

                    // NBARS is one more than the count, e.g. 14 for 13 weeks. It is also sent as
                    // "1" when the bounds are equal. For tick and intraday, nBars stays 0, so
                    // NBARS goes out only when min and max are exactly equal.
                    if ((max.Equals(min)) || (nBars > 0))
                    {
                        requestParamMap["NBARS"] = Convert.ToString(1 + nBars);
                    }

                    // Applies to symbols that start with '%' and contain '!' anywhere after that
                    // first character.
                    if (symbol.StartsWith("%") && symbol.IndexOf('!') > 0)
                    {
                        requestParamMap["CONTCHART"] = "T";
                        requestParamMap["FULLSEGMENT"] = "T";
                    }

                    if (aggregation != Aggregation.INTRADAY)
                    {
                        string barIntv = "Daily";
                        // Maps the aggregation ordinal to an interval name. Any ordinal not listed
                        // here keeps "Daily".
                        switch (aggregation.Ordinal)
                        {
                            case 0:
                                barIntv = "Daily";
                                break;
                            case 4:
                                barIntv = "Weekly";
                                break;
                            case 5:
                                barIntv = "Monthly";
                                break;
                            case 10:
                                barIntv = "Quarterly";
                                break;
                            case 11:
                                barIntv = "Yearly";
                                break;
                        }

                        // UseVolumeShiftLogic is tested first, so the record's EXCHANGE field is
                        // read only when volume shifting is requested.
                        if (addSet.UseVolumeShiftLogic() && !String.IsNullOrWhiteSpace((string)addSet.ActiveRecord.ReadField(StandardActiveFields.EXCHANGE)) && addSet.InVOIExchanges)
                        {
                            requestParamMap["SHIFTVOL"] = "T";
                        }

                        // Sent with every non-intraday request, whatever the volume-shift result.
                        requestParamMap["SHIFTOI"] = "T";
                        requestParamMap["BARINTV"] = barIntv;
                    }
                    else
                    {
                        // Non-static intraday requests send the intraday value as the bar length.
                        // Static fields instead ask for daily bars, which OnStaticBarSet later
                        // moves onto session start times.
                        if (!reqFld.StaticField)
                        {
                            requestParamMap["BAR_LENGTH"] = Convert.ToString(intraday);
                            requestParamMap["NOCLOSETIME"] = "T";
                        }
                        else
                        {
                            requestParamMap["BARINTV"] = "Daily";
                        }
                    }

                    // These four entries, plus MAXBARS, are present in every request, so the
                    // written count is always at least 5.
                    requestParamMap["COLUMNS"] = reqFld.InternalName;
                    requestParamMap["FLEX"] = "T";
                    requestParamMap["TIMESERIESREF"] = timeSeriesRefFld.InternalName;
                    requestParamMap["BYTEORDER"] = "big";
                    daos.Write((short)requestParamMap.Count);

                    foreach (KeyValuePair<string, string> param in requestParamMap)
                    {
                        daos.writeByteEncodedPascalString(param.Key);

                        // Keys always use a byte length prefix. Values use an int length prefix
                        // when the session reports protocol 280, and a byte prefix otherwise.
                        if (McSession.SupportsProtocol(280))
                        {
                            daos.writeIntEncodedPascalString(param.Value);
                        }
                        else
                        {
                            daos.writeByteEncodedPascalString(param.Value);
                        }
                    }

                    baos.Flush();
                    // The bytes are sent as one packet, and the client data is returned so the
                    // base class can keep it as the request's id.
                    byte[] request = baos.ToArray();
                    outerInstance.mySession.SendPacketToServer(request);
                    return clientData;
                } // end try
                catch (IOException)
                {
                    // should never happen
                }

                // Reached only when writing the packet throws an IOException; nothing is sent in
                // that case.
                return -1;
            }


            internal virtual void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, FlexData data)
            {
                // Both the symbol and the client data must match, because this listener also sees
                // replies meant for other requests.
                if ((Symbol.Equals(symbol)) && (clientData == ClientData))
                {
                    GenericBarData[] bars = data.Bars;
                    // A batch in descending order is reversed to ascending. Only the first and
                    // last dates are compared to decide this.
                    if ((bars.Length > 1) && (bars[0].DateTime > bars[bars.Length - 1].DateTime))
                    {
                        Array.Reverse(bars);
                    }

                    if (m_logger.DebugEnabled)
                    {
                        m_logger.debug("FlexAggregatedBarsRequest.onBarsSet() -> symbol: " + Symbol + ", numOfBars: " + bars.Length + ", isComplete: " + isComplete + ", adjustment: " + adjustment + ", aggregation: " + (myAggregation == null ? null : myAggregation.ToString()) + myIntraday + ", forField: " + myContext.myAdditionalSettings.RequestField.InternalName + ", isFuture: " + data.IsFuture + ", clientData: " + clientData + ", timeSeriesRef: " + myContext.myAdditionalSettings.TimeSeriesReferenceField.InternalName);
                    }

                    // Static fields need their daily or intraday dates regrouped before the common
                    // stamping and accumulation.
                    if (!myContext.myAdditionalSettings.RequestField.StaticField)
                    {
                        //name may be different than daily, weekly, monthly, quarterly, yearly or min, hourly, 2hour
                        OnStandardBarSet(bars);
                    }
                    else
                    {
                        OnStaticBarSet(bars);
                    }

                    // Partial replies only accumulate. The full list reaches OnDataDownloaded only
                    // with the reply that marks the data complete.
                    if (isComplete)
                    {
                        OnDataDownloaded(myBars);
                    }
                }
            }

            internal virtual void OnStandardBarSet(GenericBarData[] bars)
            {
                // Restamps each bar to its period. Weekly bars go to DateUtils.GetNextFriday,
                // monthly bars to day 1 of their month, quarterly bars to day 1 of the month from
                // GetQuarterlyMonth, and yearly bars to January 1. A monthly bar on day 17 becomes
                // day 1 of that month; one already on day 1 keeps its time of day.
                if ((myAggregation == Aggregation.WEEKLY) || (myAggregation == Aggregation.MONTHLY) || (myAggregation == Aggregation.QUARTERLY) || (myAggregation == Aggregation.YEARLY))
                {
                    DateTime date = new DateTime();
                    foreach (GenericBarData bar in bars)
                    {
                        date = bar.DateTime;
                        if (myAggregation == Aggregation.WEEKLY)
                        {
                            date = DateUtils.GetNextFriday(date);
                        }
                        else if (myAggregation == Aggregation.MONTHLY)
                        {
                            if (date.Day > 1)
                            {
                                date = new DateTime(date.Year, date.Month, 1);
                            }
                        }
                        else if (myAggregation == Aggregation.YEARLY)
                        {
                            if ((date.Day > 1) || (date.Month > 1))
                            {
                                date = new DateTime(date.Year, 1, 1);
                            }
                        }
                        else if (myAggregation == Aggregation.QUARTERLY)
                        {
                            date = new DateTime(date.Year, DateUtils.GetQuarterlyMonth(date.Month), 1);
                        }

                        bar.DateTime = date;
                    }
                }

                // A new list is built with the incoming batch first and the earlier bars after it,
                // and it replaces myBars.
                List<GenericBarData> tmp = new List<GenericBarData>(bars.Length + myBars.Count);
                tmp.AddRange(bars);
                tmp.AddRange(myBars);
                myBars = tmp;
            }

            internal virtual void OnStaticBarSet(GenericBarData[] bars)
            {
                // An empty batch returns without touching myBars.
                if (bars.Length == 0)
                {
                    return;
                }

                // Each static intraday bar is moved onto the session start time for its day. If
                // GetMinMaxTradingSessionTimeFor returns a minimum of day 10 at 18:00, a bar at
                // day 10 20:00 is later than that, so it goes back one day and becomes day 9 at
                // 18:00. A bar at day 10 15:00 is not later, so it becomes day 10 at 18:00.
                if (myAggregation == Aggregation.INTRADAY)
                {
                    DateTime date = new DateTime();
                    foreach (GenericBarData bar in bars)
                    {
                        date = bar.DateTime;
                        Tuple<DateTime, DateTime> minMaxRange = myContext.myAdditionalSettings.mySessionData.GetMinMaxTradingSessionTimeFor(date, false);
                        DateTime minRange = minMaxRange.Item1;
                        if (date > minRange)
                        {
                            //move the date to previous date
                            date -= TimeSpan.FromDays(1);
                        }

                        date = date.Date + minMaxRange.Item1.TimeOfDay;
                        bar.DateTime = date;
                    }
                }
                else if ((myAggregation == Aggregation.WEEKLY) || (myAggregation == Aggregation.MONTHLY) || (myAggregation == Aggregation.QUARTERLY) || (myAggregation == Aggregation.YEARLY))
                {
                    // Collapses static bars to one per period by keeping the last bar before each
                    // period change and restamping it with MoveDateToAppropriatePeriod. For
                    // weekly, a Friday bar is kept with its own date. isFriday then stops the next
                    // bar from adding that Friday a second time; for a week with no Friday, its
                    // last bar is kept and moved to the next Friday.
                    List<GenericBarData> tmp = new List<GenericBarData>(bars.Length);

                    GenericBarData prevBar = null;
                    DateTime cur = new DateTime();
                    DateTime prev = new DateTime();
                    bool isFriday = false;

                    foreach (GenericBarData bar in bars)
                    {
                        cur = bar.DateTime;
                        if (prevBar != null)
                        {
                            prev = prevBar.DateTime;
                        }

                        if ((myAggregation == Aggregation.WEEKLY) && (cur.DayOfWeek == DayOfWeek.Friday))
                        {
                            tmp.Add(bar);
                            isFriday = true;
                        }
                        else if (!isFriday && (prevBar != null) && !IsInTheSamePeriod(prev, cur))
                        {
                            prevBar.DateTime = MoveDateToAppropriatePeriod(prev);
                            tmp.Add(prevBar);
                        }
                        else
                        {
                            isFriday = false;
                        }

                        prevBar = bar;
                    }

                    // The last period has no following bar to trigger the add, so its final bar is
                    // added here unless it was a weekly Friday bar already added in the loop.
                    if (!isFriday && (prevBar != null))
                    {
                        prevBar.DateTime = MoveDateToAppropriatePeriod(prevBar.DateTime);
                        tmp.Add(prevBar);
                    }

                    bars = tmp.ToArray();
                }

                // Both static paths end here, where the period stamping runs once more and the
                // result is prepended to myBars.
                OnStandardBarSet(bars);
            }

            /// <summary>
            /// Weekly uses DateUtils.AreInSameWeek, monthly compares month numbers, quarterly
            /// compares GetQuarterlyMonth results, and yearly compares years. Any other aggregation
            /// returns false.
            /// </summary>
            internal virtual bool IsInTheSamePeriod(DateTime pd, DateTime cd)
            {
                return ((myAggregation == Aggregation.WEEKLY) && DateUtils.AreInSameWeek(pd, cd)) || ((myAggregation == Aggregation.MONTHLY) && (pd.Month == cd.Month)) || ((myAggregation == Aggregation.QUARTERLY) && (DateUtils.GetQuarterlyMonth(pd.Month) == DateUtils.GetQuarterlyMonth(cd.Month))) || ((myAggregation == Aggregation.YEARLY) && (pd.Year == cd.Year));
            }

            /// <summary>
            /// Returns the period's stamp date, or the next Friday for weekly. Any other
            /// aggregation returns the date unchanged.
            /// </summary>
            internal virtual DateTime MoveDateToAppropriatePeriod(DateTime date)
            {
                if (myAggregation == Aggregation.WEEKLY)
                {
                    return DateUtils.GetNextFriday(date);
                }

                if (myAggregation == Aggregation.MONTHLY)
                {
                    return new DateTime(date.Year, date.Month, 1);
                }

                if (myAggregation == Aggregation.QUARTERLY)
                {
                    return new DateTime(date.Year, DateUtils.GetQuarterlyMonth(date.Month), 1);
                }

                if (myAggregation == Aggregation.YEARLY)
                {
                    return new DateTime(date.Year, 1, 1);
                }

                return date;
            }


            /// <summary>
            /// Filters by client data only, because this listener also receives errors for other
            /// requests. A server timeout schedules a resend; any other error code goes to
            /// OnDataError.
            /// </summary>
            internal virtual void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
            {
                if (clientData == ClientData)
                {
                    if (m_logger.DebugEnabled)
                    {
                        m_logger.debug("onBarsWithClientDataError() -> symbol: " + Symbol + ", errorCode: " + errorCode + ", msg: " + errorMessage + ", aggregation: " + (myAggregation == null ? null : myAggregation.ToString()) + myIntraday + ", field: " + myContext.myAdditionalSettings.RequestField.InternalName + ", timeSeriesRef: " + myContext.myAdditionalSettings.TimeSeriesReferenceField.InternalName);
                    }

                    if (errorCode == McSession.BarsError_ServerTimeout)
                    {
                        // request the flex historic bar again after a random no.
                        // of second
                        SynchronizedTimer.DefaultTimer.AddListener(new ReRequestDataHelper(this, clientData), (long)((RandomNumber) * 1000));
                    }
                    else
                    {
                        OnDataError();
                    }
                }
            }

            private double RandomNumber
            {
                get
                {
                    // NextDouble lies in [0, 1), so the result falls in [myBeginNumber,
                    // myEndNumber) when begin is below end.
                    return myBeginNumber + outerInstance.myRndNumGen.NextDouble() * (myEndNumber - myBeginNumber);
                }
            }

            /// <summary>
            /// One-shot timer listener for a single resend. The old clientData it holds is used
            /// only in the log line.
            /// </summary>
            private class ReRequestDataHelper : SynchronizedTimerListener
            {
                private readonly McFlexHistoricBarsAggregator.FlexAggregatedBarsRequest outerInstance;

                private int clientData;

                public ReRequestDataHelper(McFlexHistoricBarsAggregator.FlexAggregatedBarsRequest outerInstance, int clientData)
                {
                    this.outerInstance = outerInstance;
                    this.clientData = clientData;
                }

                public virtual void OnTimerTick()
                {
                    if (m_logger.DebugEnabled)
                    {
                        m_logger.info("McFlexHistoricBarsAggregator.onBarsWithClientDataError() -> symbol: " + outerInstance.Symbol + ", field: " + (outerInstance.myContext.myAdditionalSettings.RequestField == null ? null : outerInstance.myContext.myAdditionalSettings.RequestField.ToString()) + ", agg: " + (outerInstance.myAggregation == null ? null : outerInstance.myAggregation.ToString()) + outerInstance.myIntraday + ", oldClientData: " + clientData + ", timereffld: " + (outerInstance.myContext.myAdditionalSettings.TimeSeriesReferenceField == null ? null : outerInstance.myContext.myAdditionalSettings.TimeSeriesReferenceField.ToString()));
                    }

                    // The resend reuses the stored context, aggregation and intraday value, and
                    // keeps the new id it returns in myRequestID.
                    outerInstance.myRequestID = outerInstance.SendRealRequest(outerInstance.myContext, outerInstance.myAggregation, outerInstance.myIntraday);

                    // Removing itself after the first tick keeps one timeout to exactly one
                    // resend.
                    SynchronizedTimer.DefaultTimer.RemoveListenerIfExists(this);
                }
            }

            /// <summary>
            /// Per-request listener that forwards bar replies and errors to the owning request,
            /// which does its own filtering.
            /// </summary>
            private class CommunicationEventsAdapterAnonymousInnerClassHelper2 : CommunicationEventsAdapter
            {
                private McFlexHistoricBarsAggregator.FlexAggregatedBarsRequest outerInstance;

                public CommunicationEventsAdapterAnonymousInnerClassHelper2(McFlexHistoricBarsAggregator.FlexAggregatedBarsRequest outer)
                {
                    outerInstance = outer;
                }

                public override void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, FlexData data)
                {
                    outerInstance.OnBarsSet(clientData, symbol, isComplete, adjustment, data);
                }

                public override void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
                {
                    outerInstance.OnBarsWithClientDataError(clientData, errorCode, errorMessage);
                }
            }
        }
    }
}
