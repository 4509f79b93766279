/*
 * Builds and caches data providers for a session: time series, time sales, market depth and symbol
 * info. Each provider is keyed by a trimmed, upper-cased symbol, and an existing compatible
 * instance is reused by calling Clone() on it rather than building a new one. The nested
 * CommunicationState picks a server connection by the session's current connection type. It splits
 * each received block into length-prefixed packets and posts them to the message queue. On a
 * communication error it notifies listeners and moves the session into a wait state before
 * reconnecting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonUtility; 
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using RenviRio;
using DalleZo.Utility;
using LanriLia;
using LanriLia.NetworkDataHandlers;
using LanriLia.IOHelpers;
using com.dallezo.jmafkit.marketcenter.liberator;

using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.util;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmafkit.util;
using com.dallezo.util;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbolfundamentals;
using System.Net.Http;
using LanriLia.CommonUtils;


namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Factory for MC products (time sales, time series, time beacon)
    /// </summary>
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, 
		SessionFacet, ActiveRecordSession, SymbolPropertiesSession,
		TimeSalesSession, MarketDepthSession
		, SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession
		, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession
        , MappingSession 
        , SymbolListSession
        , SymbolFundamentalsSession
        , WithAdditionalRecordFieldValuesProviderSupport
        , SymbolStatusRecordSession
    {
        /// <summary>
        /// Holds a DateTime as its ToBinary() long so that reads and writes can go through
        /// Interlocked. A 64-bit value then can't be torn between threads, even where plain long
        /// access isn't atomic; a new instance starts at DateTime.MinValue.
        /// </summary>
        private class VolatileDateTime
        {
            /// <summary>
            /// Only ever accessed through Interlocked.Read and Interlocked.Exchange; touching it
            /// directly would bypass the atomic access.
            /// </summary>
            private long myLongValue;

            public VolatileDateTime()
            {
                this.writeValue(System.DateTime.MinValue);
            }

            public VolatileDateTime(System.DateTime value)
            {
                this.writeValue(value);
            }

            public System.DateTime Value
            {
                get
                {
                    return this.readValue();
                }
                set
                {
                    this.writeValue(value);
                }
            }

            private System.DateTime readValue()
            {
                // FromBinary reverses ToBinary, so the Kind (UTC, local or unspecified) written by
                // writeValue comes back along with the ticks.
                return System.DateTime.FromBinary(this.readLongValue());
            }

            private void writeValue(System.DateTime value)
            {
                long longValue = value.ToBinary();
                this.writeLongValue(longValue);
            }

            private long readLongValue()
            {
                return System.Threading.Interlocked.Read(ref this.myLongValue);
            }

            private void writeLongValue(long value)
            {
                System.Threading.Interlocked.Exchange(ref this.myLongValue, value);
            }
        }
        
        private partial class CommunicationState : ServerConnectionListener, SessionState
        {
            /// <summary>
            /// myIsSocketConnected is set once the transport is up; OnCommunicationError passes it
            /// to the connection watcher and then resets it to false.
            /// </summary>
            internal IServerConnection myServerConnection;
            internal bool myIsConnected;
            internal bool myIsSocketConnected;

            private readonly McSession outerInstance;

            /// <summary>
            /// Three-letter English month abbreviations, with index 0 for January and index 11 for
            /// December.
            /// </summary>
            internal readonly string[] ourAbbreviatedMonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

            /// <summary>
            /// Chooses the connection implementation from the session's current connection type,
            /// each with its own address set. HTTP uses the HTTP address and port and no CM or key
            /// flag; ALTERNATE and NORMAL build a ServerConnection from the alternate or main CM,
            /// address and port. WebSocketFromURI reuses the main settings plus the default
            /// protocols instead of the IMAF flag; SSLPROXY uses the SSL set. For any other type
            /// myServerConnection stays null.
            /// </summary>
            public CommunicationState(McSession outerInstance)
            {
                this.outerInstance = outerInstance;
                logger.info("Attempting to connect.");
                if (outerInstance.myCurrentConnectionType == SocketConnectionTypes.HTTP)
                {
					myServerConnection = new HTTPServerConnection(outerInstance, this, outerInstance.myHTTPAddress, outerInstance.myHTTPPort, outerInstance.myUsername, outerInstance.myPassword, outerInstance.myCbid, outerInstance.myIsIMAF);
				}
                else if (outerInstance.myCurrentConnectionType == SocketConnectionTypes.ALTERNATE)
                {
                    myServerConnection = new McSession.ServerConnection(outerInstance, this, outerInstance.myAltCM, outerInstance.myAltAddress, outerInstance.myAltPort, outerInstance.myUsername, outerInstance.myPassword, outerInstance.myCbid, outerInstance.myKeyIsPassword, outerInstance.myIsIMAF);
                }
                else if (outerInstance.myCurrentConnectionType == SocketConnectionTypes.NORMAL)
                {
                    myServerConnection = new McSession.ServerConnection(outerInstance, this, outerInstance.myCM, outerInstance.myAddress, outerInstance.myPort, outerInstance.myUsername, outerInstance.myPassword, outerInstance.myCbid, outerInstance.myKeyIsPassword, outerInstance.myIsIMAF);
                }
                else if (outerInstance.myCurrentConnectionType == SocketConnectionTypes.WebSocketFromURI)
                {
                    myServerConnection = new WebSocketServerConnection(outerInstance, this, outerInstance.myCM, outerInstance.myAddress, outerInstance.myPort, outerInstance.myUsername, outerInstance.myPassword, outerInstance.myCbid, outerInstance.myKeyIsPassword, outerInstance.myConnDfltProtocols);
                }
                else if (outerInstance.myCurrentConnectionType == SocketConnectionTypes.SSLPROXY)
                {
					myServerConnection = new SSLProxyServerConnection(outerInstance, this, outerInstance.mySSLCM, outerInstance.mySSLAddress, outerInstance.mySSLPort, outerInstance.myUsername, outerInstance.myPassword, outerInstance.myCbid, outerInstance.myKeyIsPassword, outerInstance.myIsIMAF);
                }
            }

			/// <summary>
			/// Returns whatever the constructor chose, which is null if the connection type matched
			/// no branch.
			/// </summary>
			public virtual IServerConnection ServerConnection
			{
				get
				{
					return myServerConnection;
				}
			}

            public override string ToString()
            {
                return "Communication, connected = " + myIsConnected;
            }

            /// <summary>
            /// Only the socket flag is set here; myIsConnected is left as it was.
            /// </summary>
            public virtual void OnSocketConnected()
            {
                logger.info("Socket connected");
                myIsSocketConnected = true;
                outerInstance.NotifyListenersConnectionEstablished();
            }

            /// <summary>
            /// Runs under a lock on this state so that concurrent error reports are handled one at
            /// a time. The order matters: the watcher receives myIsSocketConnected before it is
            /// cleared, so it can tell a failure after the socket opened from one before it. The
            /// session then moves to a WaitBetweenConnectionsState built with 5.
            /// </summary>
            public virtual void OnCommunicationError(System.Exception exc)
            {
                lock (this)
                {
                    myIsConnected = false;
                    outerInstance.NotifyListenersConnectionTerminated();
                    outerInstance.connectionWatcher.RegisterConnectionProblem(exc, myIsSocketConnected);
                    myIsSocketConnected = false;
                    outerInstance.SetSessionState(new WaitBetweenConnectionsState(outerInstance, 5));
                    logger.info("Communication error: " + exc.Message + " " + (exc.InnerException == null ? "" : exc.InnerException.Message));
                    logger.debug("", exc);
                }
            }

            /// <summary>
            /// Delegates directly to the connection chosen in the constructor, with no framing
            /// added here.
            /// </summary>
            public virtual void SendPacket(byte[] packet)
            {
                myServerConnection.SendPacket(packet);

            }

            /// <summary>
            /// A block is a run of packets, each preceded by a two-byte length read with
            /// ReadUInt16. Each payload is posted to the message queue for OnPacketReceived instead
            /// of being handled on the receiving thread. Any exception stops the split and is
            /// logged; packets already posted stay queued.
            /// </summary>
            public virtual void OnPacketBlockReceived(byte[] packets)
            {
                outerInstance.PacketReceived();
                DalleZo.Utility.MessageQueuePoster.Post(new Action(outerInstance.PacketReceived));
                try 
                { 
                    NetworkBinaryReader mReader = new NetworkBinaryReader(new MemoryStream(packets));
                    int bytesRead = 0;
                    // bytesRead counts the prefix and payload consumed so far. The loop ends once
                    // at most one byte remains, which is too short for a length prefix. Example: a
                    // 9-byte block holding a prefix of 3 followed by a prefix of 2 gives 5 bytes
                    // read after the first packet and 9 after the second, and the loop then ends.
                    while (bytesRead < packets.Length - 1)
                    {
                        bytesRead += 2;
                        int length = (int)mReader.ReadUInt16();
                        bytesRead += length;
                        byte[] packet = mReader.ReadBytes(length);
                        DalleZo.Utility.MessageQueuePoster.Post(new Action<byte[]>(OnPacketReceived), packet);
                    }
                    mReader.Close();
                    mReader.Dispose();
                }
                catch (System.Exception ex) { logger.error("Error chopping packets: " + ex, null); }
            }

            /// <summary>
            /// Looks the code up in ourErrorCodesForPermanentDisconnect; any code absent from that
            /// array means a normal retry.
            /// </summary>
            public static bool ShouldDisconnectPermanently(int errorCode)
            {
                return System.Array.IndexOf<int>(ourErrorCodesForPermanentDisconnect, errorCode) >= 0;
            }   
            /// <summary>
            /// ourErrorMessages is read at the same index as the matching code, so the two arrays
            /// must stay aligned. For codes not in the list this returns null.
            /// </summary>
            public static string GetErrorMessage(int errorCode)
            {
                int index = System.Array.IndexOf<int>(ourErrorCodesForPermanentDisconnect, errorCode);
                if (index == -1) 
                    return null;
                return ourErrorMessages[index];
            }
        }



        /// <summary>
        /// Returns a time series for the request. It either reuses a tracked one that passes
        /// CanBeClonedFor, or creates one and records it under the normalized symbol in
        /// myTrackedSeries. Creation follows one fixed order in every branch. Forced-standard or
        /// forced-flex prefixes come first, then interval aggregations, then flex symbols, then
        /// CloudQuant symbols, and finally a plain McTimeSeries.
        /// </summary>
        public override TimeSeries GetTimeSeriesFor(TimeSeriesParameters tsp)
        {
            RawSymbolName symbol = tsp.Symbol;
            Aggregation aggregation = tsp.Aggregation;
            int intradayAggregation = tsp.IntradayAggregation;
            bool cumulativeVOI = tsp.CumulativeVOI;
            bool showAllSessions = tsp.ShowAllSessions;
            bool gaplessIntraday = tsp.GaplessIntraday;
            bool settleAsClose = tsp.SettleAsClose;
            int tickFilterType = tsp.TickFilterType;
            bool showAllInfos = tsp.ShowAllInfos;
            TemplateRangeAndSessions timetemplate = tsp.TimeTemplate;
            DateTime startTime = tsp.StartTime;
            DateTime endTime = tsp.EndTime;
            int nBars = tsp.NBars;
            string timeRefFieldInternalName = tsp.TimeRefFieldInternalName;
            TimeSeriesField flexRequestField = tsp.FlexRequestField;
            TickConditionFilter tickConditionFilter = tsp.ConditionFilter;

            // The key is trimmed and upper-cased, so " es " and "ES" share one tracked list. The
            // series constructors still receive the original symbol.
            var symbolName = symbol.ToString();
            symbolName = symbolName.Trim().ToUpperInvariant();
            // Spreads the parser says are computed on the client, not by the server, return a new
            // McSpreadTimeSeries at once. These are not added to myTrackedSeries, so they are
            // never reused.
            var isValidExchangeSpreadWithClientSideCalculation = SpreadSymbolParser.Instance.IsSpreadSymbol(symbolName) && !SpreadSymbolParser.Instance.IsServerSpread(symbolName);
            TimeSeries retValue = null;
            if (isValidExchangeSpreadWithClientSideCalculation)
            {
                var chartProps = new SimpleChartProperties(aggregation, intradayAggregation, showAllSessions, gaplessIntraday, tickFilterType, timeRefFieldInternalName);
                return new McSpreadTimeSeries(this, symbol, chartProps, startTime, endTime, nBars);
            }

            // Bounds are truncated to the precision the aggregation uses, so equal requests
            // compare equal when looking for a reusable series. Tick-style aggregations keep
            // seconds, INTRADAY keeps minutes, and every other value keeps only the date; RANGEBAR
            // is not listed, so it takes the date branch. Example: 10:15:42.7 becomes 10:15:42,
            // 10:15:00 or midnight respectively. MinValue and MaxValue are open-ended markers and
            // are left untouched.
            if (aggregation == Aggregation.TICK || aggregation == Aggregation.SECONDSPERBAR || aggregation == Aggregation.TICKSPERBAR || aggregation == Aggregation.VOLUMESPERBAR || aggregation == Aggregation.PRICESPERBAR)
            {
                if (startTime != DateTime.MinValue)
                    startTime = startTime.TruncatedToSecondPrecision();
                if (endTime != DateTime.MinValue && endTime != DateTime.MaxValue) 
                    endTime = endTime.TruncatedToSecondPrecision();
            }
            else if (aggregation == Aggregation.INTRADAY)
            {
                if (startTime != DateTime.MinValue)
                    startTime = startTime.TruncatedToMinutePrecision();
                if (endTime != DateTime.MinValue && endTime != DateTime.MaxValue) 
                    endTime = endTime.TruncatedToMinutePrecision();
            }
            else
            {
                if (startTime != DateTime.MinValue) 
                    startTime = startTime.Date;
                if (endTime != DateTime.MinValue && endTime != DateTime.MaxValue) 
                    endTime = endTime.Date;
            }

            // Three cases follow. The key may be present with a null list, present with a list, or
            // absent; each builds a series the same way and differs only in how the list is
            // stored.
            if (myTrackedSeries.ContainsKey(symbolName))
            {
                FastVector symbolSeriesList = (FastVector)myTrackedSeries[symbolName];
                // A key mapped to null is treated like a new symbol: a fresh list holding only the
                // new series replaces the null entry.
                if (symbolSeriesList == null)
                {


                    // Forced prefixes skip the usual selection. The forced-flex path can return
                    // null, and then control falls through to the normal order below instead of
                    // returning.
                    if (symbolName.StartsWith(sForceStandardSeriesPrefix) || symbolName.StartsWith(sForceFlexSeriesPrefix))
                    {
                        if (symbolName.StartsWith(sForceStandardSeriesPrefix)) 
                        {
                            retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                            gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, flexRequestField, tickConditionFilter);
                        } 
                        else if (symbolName.StartsWith(sForceFlexSeriesPrefix)) 
                        {
                            retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                            gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, timeRefFieldInternalName);
                        }

                        // A series is recorded only when the forced path actually produced one.
                        if (retValue != null)
                        {
                            symbolSeriesList = new FastVector();
                            symbolSeriesList.AddElement(retValue);
                            myTrackedSeries[symbolName] = symbolSeriesList;
                            return retValue;
                        }
                    }  

                    // Bar types built from intervals, including RANGEBAR, always go to
                    // McIntervalTimeSeries, before any flex or CloudQuant check.
                    if (aggregation == Aggregation.TICKSPERBAR || aggregation == Aggregation.SECONDSPERBAR ||
                        aggregation == Aggregation.VOLUMESPERBAR || aggregation == Aggregation.PRICESPERBAR ||
                        aggregation == Aggregation.RANGEBAR)
                    {
                        retValue = new McIntervalTimeSeries(this, symbol, aggregation, intradayAggregation, showAllSessions,
                            showAllInfos, timetemplate, startTime, endTime, nBars);
                    }
                    else if (!"@@@NO_FLEX@@@".Equals(timeRefFieldInternalName, StringComparison.InvariantCultureIgnoreCase) &&
                        FlexDictionaryManager.Instance.IsValidFlexSymbol(symbolName)
                        && !symbol.ToString().StartsWith("UNADJUSTED@", StringComparison.InvariantCultureIgnoreCase)
                        && !symbol.ToString().StartsWith("EODBIDASK@", StringComparison.InvariantCultureIgnoreCase)
                        
                        )
                    {
                        // The flex dictionary is used for flex symbols unless the time-reference
                        // field is the "@@@NO_FLEX@@@" marker. Symbols starting with "UNADJUSTED@"
                        // or "EODBIDASK@" are also excluded and fall through to the later checks.
                        retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                            gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                            endTime, nBars, timeRefFieldInternalName);
                    }
                    else if (LiberatorService.IsCloudQuantSymbol(symbol.ToString()))
                    {
                        // The callback lets the Liberator service remove the series from this
                        // session's registry through RemoveTimeSeriesFromRegistry.
                        retValue = LiberatorService.Instance.GetCloudQuantTimeSeries(tsp, (string s, TimeSeries t) => RemoveTimeSeriesFromRegistry(s, t));
                    }
                    else
                    {
                        retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                            gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                            endTime, nBars, flexRequestField, tickConditionFilter);
                    }
                    
                    // The result is added without a null check, unlike the forced-prefix path
                    // above.
                    symbolSeriesList = new FastVector();
                    symbolSeriesList.AddElement(retValue);
                    myTrackedSeries[symbolName] = symbolSeriesList;

                    return retValue;
                }

                // The parameters used for reuse include the end time but not the start time or bar
                // count. A tracked series can therefore match requests that differ only in those
                // values, if CanBeClonedFor accepts them.
                var testParams = new CloneTestParameters(aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                    gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, endTime,
                    timeRefFieldInternalName, flexRequestField, tickConditionFilter);
                
                // The first match in list order wins. Only series that implement CloneTestable can
                // be reused.
                for (int i = 0; i < symbolSeriesList.Size; i++)
                {
                    retValue = (TimeSeries)symbolSeriesList.ElementAt(i);
                    if ((retValue is CloneTestable) && ((CloneTestable)retValue).CanBeClonedFor(testParams))
                    {
                        // Clone()'s return value is discarded, and the same tracked instance is
                        // handed back to the caller.
                        retValue.Clone();
                        return retValue;
                    }
                }

                // No reusable series exists for this key, so a new one is appended to the existing
                // list, starting with the same forced-prefix handling.
                if (symbolName.StartsWith(sForceStandardSeriesPrefix) || symbolName.StartsWith(sForceFlexSeriesPrefix))
                {
                    if (symbolName.StartsWith(sForceStandardSeriesPrefix)) 
                    {
                        retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                        gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, flexRequestField, tickConditionFilter);
                    } 
                    else if (symbolName.StartsWith(sForceFlexSeriesPrefix)) 
                    {
                        retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                        gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, timeRefFieldInternalName);
                    }
                    
                    if (retValue != null)
                    {
                        symbolSeriesList.AddElement(retValue);
                        return retValue;
                    }
                }

                // Same selection order as for a new key; the result is appended to the list
                // already stored for this symbol.
                if (aggregation == Aggregation.TICKSPERBAR || aggregation == Aggregation.SECONDSPERBAR ||
                    aggregation == Aggregation.VOLUMESPERBAR || aggregation == Aggregation.PRICESPERBAR ||
                    aggregation == Aggregation.RANGEBAR)
                {
                    retValue = new McIntervalTimeSeries(this, symbol, aggregation, intradayAggregation, showAllSessions,
                        showAllInfos, timetemplate, startTime, endTime, nBars);
                }
                else if (!"@@@NO_FLEX@@@".Equals(timeRefFieldInternalName, StringComparison.InvariantCultureIgnoreCase) &&
                    FlexDictionaryManager.Instance.IsValidFlexSymbol(symbolName)
                    && !symbol.ToString().StartsWith("UNADJUSTED@", StringComparison.InvariantCultureIgnoreCase)
                    && !symbol.ToString().StartsWith("EODBIDASK@", StringComparison.InvariantCultureIgnoreCase)
                   
                    )
                {
                    retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                        gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, timeRefFieldInternalName);
                }
                else if (LiberatorService.IsCloudQuantSymbol(symbol.ToString()))
                {
                    retValue = LiberatorService.Instance.GetCloudQuantTimeSeries(tsp, (string s, TimeSeries t) => RemoveTimeSeriesFromRegistry(s, t));
                }
                else
                {
                    // This path passes tickConditionFilter, as the earlier tracked-null path
                    // does.
                    retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                        gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                        endTime, nBars, flexRequestField, tickConditionFilter);
                }
                // The list now holds one more series, so later requests for this symbol also test
                // it for reuse.
                symbolSeriesList.AddElement(retValue);
                return retValue;
            }
            // The symbol isn't tracked yet. A new list is stored under the normalized key once a
            // series exists.
            var symbolSeriesList2 = new FastVector();

            // As above, a null from the forced-flex path falls through to the normal order; the
            // list is stored only when a series is added to it.
            if (symbolName.StartsWith(sForceStandardSeriesPrefix) || symbolName.StartsWith(sForceFlexSeriesPrefix))
            {
                if (symbolName.StartsWith(sForceStandardSeriesPrefix)) 
                {
                    retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                    gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                    endTime, nBars, flexRequestField, tickConditionFilter);
                } 
                else if (symbolName.StartsWith(sForceFlexSeriesPrefix)) 
                {
                    retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                    gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                    endTime, nBars, timeRefFieldInternalName);
                }
                
                if (retValue != null)
                {
                    symbolSeriesList2.AddElement(retValue);
                    myTrackedSeries[symbolName] = symbolSeriesList2;
                    return retValue;
                }
            }

            // Final selection for a new symbol, in the same order as the tracked branches.
            if (aggregation == Aggregation.TICKSPERBAR || aggregation == Aggregation.SECONDSPERBAR ||
                   aggregation == Aggregation.VOLUMESPERBAR || aggregation == Aggregation.PRICESPERBAR ||
                   aggregation == Aggregation.RANGEBAR)
            {
                retValue = new McIntervalTimeSeries(this, symbol, aggregation, intradayAggregation, showAllSessions,
                    showAllInfos, timetemplate, startTime, endTime, nBars);
            }
            else if (!"@@@NO_FLEX@@@".Equals(timeRefFieldInternalName, StringComparison.InvariantCultureIgnoreCase) &&
                FlexDictionaryManager.Instance.IsValidFlexSymbol(symbolName)
                && !symbol.ToString().StartsWith("UNADJUSTED@", StringComparison.InvariantCultureIgnoreCase)
                && !symbol.ToString().StartsWith("EODBIDASK@", StringComparison.InvariantCultureIgnoreCase)
               
                )
            {
                retValue = FlexDictionaryManager.Instance.GetTimeSeriesFor(symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                    gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                    endTime, nBars, timeRefFieldInternalName);
            }
            else if (LiberatorService.IsCloudQuantSymbol(symbol.ToString()))
            {
                // CloudQuant series come from the Liberator service with the full request object,
                // not the truncated times computed above.
                retValue = LiberatorService.Instance.GetCloudQuantTimeSeries(tsp, (string s, TimeSeries t) => RemoveTimeSeriesFromRegistry(s, t));
            }
            else
            {
                retValue = new McTimeSeries(this, symbol, aggregation, intradayAggregation, cumulativeVOI, showAllSessions,
                    gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timetemplate, startTime,
                    endTime, nBars, flexRequestField, tickConditionFilter);
            }
            // Storing the list here makes the next request for this symbol enter the reuse branch.
            symbolSeriesList2.AddElement(retValue);
            myTrackedSeries[symbolName] = symbolSeriesList2;
            
            return retValue;
        }


        /// <summary>
        /// Creates a new provider for every call; time sales providers are not cached.
        /// </summary>
        public virtual TimeSalesProvider GetTimeSalesFor(TimeSalesRequestData requestData)
        {
            return new McTimeSales(this, requestData);
        }

        /// <summary>
        /// One EljMarketDepthInfo per symbol string, created on first request. The symbol is used
        /// exactly as given, with no trimming or case change. The lock makes lookup and insertion
        /// one step, so concurrent callers for the same symbol share one instance.
        /// </summary>
        public virtual MarketDepthInfoProvider GetMarketDepthInfoFor(string symbol)
        {
            EljMarketDepthInfo mdinfo;
            lock (marketDepthInfoCache)
            {
                mdinfo = marketDepthInfoCache.ContainsKey(symbol) ? marketDepthInfoCache[symbol] : null;
                if (mdinfo == null)
                {
                    mdinfo = new EljMarketDepthInfo(this, symbol);
                    marketDepthInfoCache[symbol] = mdinfo;
                }
            }

            return mdinfo;
        }

        /// <summary>
        /// Static helper that passes through to MarketDepthCode, so callers can compute the same
        /// code this session uses to tell depth views apart.
        /// </summary>
        public static byte GetMarketDepthCode(int marketDepthType, int marketDepthView, int marketDepthGrouping)
        {
            return MarketDepthCode.GetMarketDepthCode(marketDepthType, marketDepthView, marketDepthGrouping);
        }

        /// <summary>
        /// Keeps a list of market depths per normalized symbol and reuses the one whose ID equals
        /// the code computed from type, view and grouping. New instances receive the original
        /// symbol string; only the key is normalized.
        /// </summary>
        public virtual MarketDepthProvider GetMarketDepthFor(string symbol, int marketDepthType, int marketDepthView, int marketDepthGrouping)
        {
            string normalizedSymbol = symbol.Trim().ToUpperInvariant();
            if (MarketDepthCode.IsCanadianMarketDepth(marketDepthType))
            {
                var mapping2 = GetMappingProviderFor(0);
                var mapping = mapping2.GetMappingFor(0);
			}
			// The combined code identifies a depth configuration; two requests with the same code
			// for one symbol share an instance.
			byte marketDepthCode = MarketDepthCode.GetMarketDepthCode(marketDepthType, marketDepthView, marketDepthGrouping);

            // As with time series, a key mapped to a null list gets a fresh list with the new
            // depth.
            if (myMarketDepths.ContainsKey(normalizedSymbol))
            {
                FastVector symbolMarketDepths = (FastVector)myMarketDepths[normalizedSymbol];
                if (symbolMarketDepths == null)
                {
                    McMarketDepth marketDepth = new McMarketDepth(this, symbol, marketDepthCode, marketDepthType, marketDepthView, marketDepthGrouping);
                    symbolMarketDepths = new FastVector();
                    symbolMarketDepths.AddElement(marketDepth);
                    myMarketDepths[normalizedSymbol] = symbolMarketDepths;
                    return marketDepth;
                }
                // Linear search by ID. On a match Clone() is called and the existing object itself
                // is returned.
                for (int i = 0; i < symbolMarketDepths.Size; i++)
                {
                    McMarketDepth marketDepth = (McMarketDepth)symbolMarketDepths.ElementAt(i);
                    if (marketDepth.ID == marketDepthCode)
                    {
                        marketDepth.Clone();
                        return marketDepth;
                    }
                }

                // No depth with this code exists yet, so a new one is appended to the symbol's
                // list.
                McMarketDepth newMarketDepth = new McMarketDepth(this, symbol, marketDepthCode, marketDepthType, marketDepthView, marketDepthGrouping);
                symbolMarketDepths.AddElement(newMarketDepth);
				return newMarketDepth;
            }

            // First request for this symbol: a new list with one depth is stored under the
            // normalized key.
            McMarketDepth marketDepth2 = new McMarketDepth(this, symbol, marketDepthCode, marketDepthType, marketDepthView, marketDepthGrouping);
            FastVector symbolMarketDepths2 = new FastVector();
            symbolMarketDepths2.AddElement(marketDepth2);
            myMarketDepths[normalizedSymbol] = symbolMarketDepths2;
            return marketDepth2;
        }

        /// <summary>
        /// Source-based variant. The symbol is upper-cased with ToUpper (current culture, not
        /// invariant), and this form is used both as the cache key and for the shared depth info.
        /// </summary>
        public virtual MarketDepthProvider GetMarketDepthFor(string symbol, int sourceId, int typeId, int filterId, int view, int grouping)
        {
            symbol = symbol.Trim().ToUpper();

            // A cached provider is replaced by the result of its Clone(), cast back to
            // EljMarketDepth, so the caller gets what Clone returns rather than the cached object.
            EljMarketDepth mdProvider = GetMarketDepthFromCache(symbol, sourceId, typeId, filterId);
            if (mdProvider != null)
                mdProvider = (EljMarketDepth)mdProvider.Clone();
            else
            {
                EljMarketDepthInfo mdinfo = GetMarketDepthInfoFor(symbol) as EljMarketDepthInfo;
                // New providers share the symbol's EljMarketDepthInfo; sourceId is narrowed to
                // short.
                mdProvider = new EljMarketDepth(this, mdinfo, symbol, (short)sourceId, typeId, filterId);

                // Providers for a symbol build up in one list in marketDepthCache, created on the
                // first miss.
                List<EljMarketDepth> symbolMarketDepths = marketDepthCache.ContainsKey(symbol) ? marketDepthCache[symbol] : null;
                if (symbolMarketDepths == null)
                {
                    symbolMarketDepths = new List<EljMarketDepth>();
                    marketDepthCache[symbol] = symbolMarketDepths;
                }
                symbolMarketDepths.Add(mdProvider);
            }
            return mdProvider;
        }

        /// <summary>
        /// Builds a one-packet request: command byte 83, then the symbol as a byte-length-prefixed
        /// string via writeByteEncodedPascalString.
        /// </summary>
        public virtual void SendNetOrderAdviseRequest(string symbol)
        {
            MemoryStream stream = new MemoryStream();
            NetworkBinaryWriter writer = new NetworkBinaryWriter(stream);
            try
            {
                writer.Write((byte)(83));
                IOHelpers.writeByteEncodedPascalString(writer, symbol);
                // The writer is closed before ToArray so every buffered byte is in the stream;
                // MemoryStream.ToArray still works after the stream is closed.
                writer.Close();
                byte[] message = stream.ToArray();
                stream.Dispose();
                SendPacketToServer(message);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Same layout as the advise request, with command byte 84 in place of 83.
        /// </summary>
        public virtual void SendNetOrderUnadviseRequest(string symbol)
        {
            MemoryStream stream = new MemoryStream();
            NetworkBinaryWriter writer = new NetworkBinaryWriter(stream);
            try
            {
                writer.Write((byte)(84));
                IOHelpers.writeByteEncodedPascalString(writer, symbol);
                writer.Close();
                byte[] message = stream.ToArray();
                stream.Dispose();
                SendPacketToServer(message);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// One McSymbolInfo per normalized symbol. A repeat request calls Clone() on the cached
        /// instance and returns that same instance; no lock guards the lookup.
        /// </summary>
        public virtual SymbolInfoProvider GetSymbolInfoFor(string symbol)
        {
            string normalizedSymbol = symbol.Trim().ToUpperInvariant();
            if (mySessionInfos.ContainsKey(normalizedSymbol))
            {
                McSymbolInfo symbolInfo = (McSymbolInfo)mySessionInfos[normalizedSymbol];
                symbolInfo.Clone();
                return symbolInfo;
            }

            McSymbolInfo mcRealtimeInfo = new McSymbolInfo(this, symbol);
            mySessionInfos[normalizedSymbol] = mcRealtimeInfo;
            return mcRealtimeInfo;
        }

        /// <summary>
        /// Only the backend code is checked: -17 or -28 give BarsError_ServerTimeout, and any other
        /// value gives BarsError_NoDataResponse.
        /// </summary>
        private static int GetBarsErrorCode(int eljErrorCode, int backendErrorCode)
        {
            return backendErrorCode == -17 || backendErrorCode == -28 ? BarsError_ServerTimeout : BarsError_NoDataResponse;
        }

        /// <summary>
        /// Text counterpart of GetBarsErrorCode; the same two codes must map to "TIMEOUT" in both
        /// methods so that code and message stay consistent.
        /// </summary>
        private static string GetBarsErrorMessage(int eljErrorCode, int backendErrorCode)
        {
            return backendErrorCode == -17 || backendErrorCode == -28 ? "TIMEOUT" : "NO DATA";
        }

        /// <summary>
        /// Initializes the Liberator service only when it is enabled and not yet initialized, so
        /// calls after the first successful one do nothing.
        /// </summary>
        public void StartLiberator(JavaProperties initProps, string url, string username, string token)
        {
            if (LiberatorService.Enabled && !LiberatorService.Instance.Initialized)
            {
                LiberatorService.Instance.Initialize(initProps, this, url, username, token);
            }
        }
        /// <summary>
        /// The token is passed on only to an initialized service; before StartLiberator succeeds,
        /// the call is ignored and the token is not stored.
        /// </summary>
        public void ChangeCQToken(string token)
        {
            if (LiberatorService.Enabled && LiberatorService.Instance.Initialized)
            {
                LiberatorService.Instance.SetToken(token);
            }
        }
    }
}
