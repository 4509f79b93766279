/*
 * Adapts a single connection object into a record-based market data source. Records are created
 * and cached by integer market key, or by trimmed WebIce symbol through proxy records that later
 * resolve to a market key. Subscription, release, symbol-mapping and reference-data requests are
 * collected in pending sets. A pending set is flushed at once when it reaches 1000 entries, or
 * otherwise by a 100 ms timer once its oldest entry is older than 300 ms (500 ms for releases).
 * Connection callbacks turn market data into per-market field maps, add derived values and push
 * them to the records. Reference data fills lookup tables and marks blocked products. A status
 * change away from connected tells every record and clears subscription and reference state.
 * Record accesses for usage tracking are collected and flushed once a second.
 */
using DalleZo.Avalanche;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using CommonUtility;
using DalleZo.Utility;
using DORLABEX.WELSALIO.Interfaces;
using Ice.Common;
using EvdaTia;
using RenviRio;
using DradaVo.UsageTracking.Data;
using DradaVo.UsageTracking;

namespace DORLABEX.WELSALIO.Data
{
    /// <summary>
    /// Wherever both record dictionaries are locked together, myRecordsByMarketKey is taken first
    /// and myRecordsByWebIceName second. Keep that order in any new code that needs both, or two
    /// threads can deadlock.
    /// </summary>
    public class WELSALIODataSource : IITDSDataSource, IConnectionStatus, IDisposable
    {
        internal static Logger logger;

        /// <summary>
        /// Runs once per type before first use: creates the shared logger and writes the login
        /// handler's AppPropsVersion to the trace output.
        /// </summary>
        static WELSALIODataSource()
        {
            logger = LoggerFactory.GetLogger(typeof(WELSALIODataSource));
            Trace.WriteLine(ZephyrLoginHandler.AppPropsVersion);
        }

        /// <summary>
        /// Every connection event is hooked up before Connect is called. A callback raised during
        /// or right after connecting therefore already reaches a handler and is not lost. Unlike
        /// the public Connect method, this call does not check for an SSO token first.
        /// </summary>
        public WELSALIODataSource( string address, string ssoToken, bool includeSystemPrices, bool includeBlockSystemPrices )
        {
            myConnection = new WELSALIOConnection( address, ssoToken, includeSystemPrices, includeBlockSystemPrices );
            myConnection.ProcessMarketSymbols += new Action<long, EvdaTia.MarketSymbolsResponse>( connection_ProcessMarketSymbols );
            myConnection.ProcessMarketDataEvent += new Action<EvdaTia.MarketDataEvent>( connection_ProcessMarketDataEvent );
            myConnection.ProcessReferenceDataEvent += new Action<EvdaTia.ReferenceDataEvent>( connection_ProcessReferenceDataEvent );
            myConnection.ProcessOffExchangeTypeDefinitions += new Action<EvdaTia.OffExchangeTypeDefinitionsResponse>( connection_ProcessOffExchangeTypeDefinitions );
            myConnection.ProcessMarketTypeAccessResponse += new Action<MarketTypeAccessResponse>( connection_ProcessMarketTypeAccessResponse );
            myConnection.ConnectionStatusChanged += new ConnectionStatusChangedEvent( onConnection_ConnectionStatusChanged );
            myConnection.ProcessUnknownMarketIDs += new Action<List<int>>( onConnection_ProcessUnknownMarketIds );
            myConnection.ProcessEmptyRequestInterestID += new Action<long>( onConnection_ProcessEmptyRequestInterestID );
            myConnection.MarkMarketDataEventsAsProcessed += new Action<HashSet<long>>( onConnection_MarkMarketDataEventsAsProcessed );
            myConnection.ProcessCompleteMarketDataInterestID += new Action<long>( onConnection_ProcessCompleteMarketDataInterestID );
            myConnection.ProcessCompleteReferenceDataInterestID += new Action<long>( onConnection_ProcessCompleteReferenceDataInterestID );
            myConnection.Connect();
        }

        /// <summary>
        /// Runs when the server reports that a reference data request is complete. Interest ids of
        /// zero or below, or ids not in myRefDataRequests, are ignored. The requested product ids
        /// are added to the received set. Every cached record whose ProductId is one of them is
        /// then given ReferenceDataReceived through MessageQueuePoster, together with whether that
        /// product is blocked.
        /// </summary>
        private void onConnection_ProcessCompleteReferenceDataInterestID( long interestId )
        {
            if( ( interestId > 0 ) && myRefDataRequests.ContainsKey( interestId ) )
            {
                // A set copy of the requested ids gives quick Contains checks in the loop below
                // and is independent of the stored list.
                HashSet<int> productIds = myRefDataRequests[ interestId ].ToHashSet();
                myReceivedReferenceDataProductIds.UnionWith( productIds );
                List<WELSALIORecord> records;
                // The records are copied while both locks are held, so the per-record work below
                // runs without holding either lock.
                lock( myRecordsByMarketKey )
                {
                    lock( myRecordsByWebIceName )
                    {
                        // Union drops duplicates. A proxy stored in both dictionaries (see
                        // processMappingResponse) is visited only once.
                        records = new List<WELSALIORecord>( myRecordsByMarketKey.Values.Union( myRecordsByWebIceName.Values ) );
                    }
                }
                foreach( WELSALIORecord record in records )
                {
                    // int.MinValue is treated as "no product id", so records whose definition has
                    // not arrived yet are skipped.
                    int productId = record.ReadIntField( WELSALIOFields.ProductId );
                    if( ( productId != int.MinValue ) && productIds.Contains( productId ) )
                    {
                        // The first argument is always false; the second carries the blocked flag
                        // for that product.
                        MessageQueuePoster.Post( new Action<bool, bool>( record.ReferenceDataReceived ), false, myBlockedProductIds.Contains( productId ) );
                    }
                }
                // The request entry is removed only after notifying. A repeated completion for the
                // same interest id then finds nothing and does nothing.
                myRefDataRequests.Remove( interestId );
            }
        }

        /// <summary>
        /// Runs when a market-data interest completes: each market in that interest that still has
        /// a record gets OnMarketDataProcessed. Unlike reference-data completion, the subscription
        /// entry is kept because later releases and events still use it.
        /// </summary>
        private void onConnection_ProcessCompleteMarketDataInterestID( long interestId )
        {
            if( interestId > 0 && myMarketDataSubscriptions.ContainsKey( interestId ) )
            {
                // The market list is copied before iterating, so later changes to the stored list
                // (for example by processPendingReleases) do not affect this loop.
                List<int> marketIds = new List<int>( myMarketDataSubscriptions[ interestId ] );
                lock( myRecordsByMarketKey )
                {
                    foreach( int marketId in marketIds )
                    {
                        if( myRecordsByMarketKey.ContainsKey( marketId ) )
                        {
                            myRecordsByMarketKey[ marketId ].OnMarketDataProcessed();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores strategy type definitions by id, skipping those flagged Options. The first
        /// definition for an id wins; a later one with the same id is only logged. These names feed
        /// the Strategy field in market data events, and the table is cleared when the connection
        /// drops.
        /// </summary>
        private void connection_ProcessOffExchangeTypeDefinitions( EvdaTia.OffExchangeTypeDefinitionsResponse oetdRsp )
        {
            foreach( StrategyTypeDefinition std in oetdRsp.StrategyType )
            {
                if( !std.Options )
                {
                    if( !myStrategyById.ContainsKey( std.Id ) )
                    {
                        myStrategyById[ std.Id ] = std;
                    }
                    else
                    {
                        logger.error( String.Format( "Already have strategy for id {0}: {1}", std.Id, myStrategyById[std.Id].Name ) );
                    }
                }
            }
        }

        /// <summary>
        /// Builds the set of market type ids the user can view, from elements whose CanView flag is
        /// set. A null or empty response adds nothing. The set is not cleared on disconnect, and
        /// product definitions are checked against it when they arrive. So this response must come
        /// before the reference data, or products are blocked that would otherwise be viewable.
        /// </summary>
        private void connection_ProcessMarketTypeAccessResponse( MarketTypeAccessResponse mtRsp )
        {
            if( ( mtRsp != null ) && ( mtRsp.Elements.Count > 0 ) )
            {
                foreach( MarketTypeAccessElement element in mtRsp.Elements )
                {
                    if( element.Flags.CanView )
                    {
                        myViewableMarketTypes.Add( element.MarketTypeId );
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as the market-data completion handler, but for a whole set of client
        /// request ids. Each known interest's markets get OnMarketDataProcessed; unknown ids are
        /// skipped silently.
        /// </summary>
        private void onConnection_MarkMarketDataEventsAsProcessed( HashSet<long> clientRequestIds )
        {
            foreach( long interestId in clientRequestIds )
            {
                if( myMarketDataSubscriptions.ContainsKey( interestId ) )
                {
                    List<int> marketIds = new List<int>( myMarketDataSubscriptions[ interestId ] );
                    lock( myRecordsByMarketKey )
                    {
                        foreach( int marketId in marketIds )
                        {
                            if( myRecordsByMarketKey.ContainsKey( marketId ) )
                            {
                                myRecordsByMarketKey[ marketId ].OnMarketDataProcessed();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks each listed market that has a cached record as having an invalid market id. Keys
        /// without a record are ignored.
        /// </summary>
        private void onConnection_ProcessUnknownMarketIds( List<int> marketKeys )
        {
            lock( myRecordsByMarketKey )
            {
                foreach( int marketKey in marketKeys )
                {
                    if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                    {
                        myRecordsByMarketKey[ marketKey ].SetErrorInvalidMarketId();
                    }
                }
            }
        }

        /// <summary>
        /// An empty response for an interest means none of its markets were valid, so every market
        /// in that interest that still has a record is given the invalid-market-id error.
        /// </summary>
        private void onConnection_ProcessEmptyRequestInterestID( long interestId )
        {
            if( interestId > 0 && myMarketDataSubscriptions.ContainsKey( interestId ) )
            {
                List<int> marketIds = new List<int>( myMarketDataSubscriptions[ interestId ] );
                lock( myRecordsByMarketKey )
                {
                    foreach( int marketId in marketIds )
                    {
                        if( myRecordsByMarketKey.ContainsKey( marketId ) )
                        {
                            myRecordsByMarketKey[ marketId ].SetErrorInvalidMarketId();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the record for a numeric market key taken from the decoded symbol. int.Parse
        /// throws FormatException for text that is not an integer. A plain existing record has its
        /// ref count raised and is returned. A proxy stored under the key is replaced by a new real
        /// record that wraps it. A missing key gets a new record. The isSnapshot argument is not
        /// read here.
        /// </summary>
        public IITDSRecord GetRecordFor( SymbolName s, bool isSnapshot, string eSignalSymbol )
        {
            // strip out the encoding
            // this will let us do the right thing for records with encoded and 
            // non-encoded names
            int marketKey = int.Parse( s.Decoded );
            WELSALIORecord result;
            lock( myRecordsByMarketKey )
            {
                if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                {
                    result = myRecordsByMarketKey[ marketKey ];
                    // There's one special case... if the record came from an unmapped WebICE record,
                    // we want to swap out the underlying WELSALIORecord
                    WELSALIORecordMidResolverProxy sp = result as WELSALIORecordMidResolverProxy;
                    // Example: symbol "ABC" resolves to market 123 while no record exists, so
                    // processMappingResponse stores the proxy under 123. A later call with Decoded
                    // "123" lands here. It builds a real record around the proxy, points the proxy
                    // at it, and stores the real record under 123.
                    if( sp != null )
                    {
                        WELSALIORecord underlyingRecord = new WELSALIORecord( this, marketKey, eSignalSymbol, sp );
                        sp.SetUnderlyingRecord( underlyingRecord );
                        myRecordsByMarketKey[ marketKey ] = underlyingRecord;
                        // The new record is returned without IncrementRefCount, unlike the
                        // existing-record branch below.
                        return underlyingRecord;
                    }
                    else
                    {
                        result.IncrementRefCount();
                        return result;
                    }
                }
                else
                {
                    result = new WELSALIORecord( this, marketKey, null, eSignalSymbol );
                    myRecordsByMarketKey[ marketKey ] = result;
                    return result;
                }
            }
        }

        #region IITDSDataSource implementation
        /// <summary>
        /// Dispose of the underlying connection to WELSALIO
        /// </summary>
        public void Dispose()
        {
            // Dispose UT timer & aggregation
            stopUTAggregationTimer();

            // After this the connection field is null. ConnectionStatus and the description
            // properties then report not connected or unknown, while Connect and Disconnect must
            // no longer be called because they use the field without a null check.
            if (myConnection != null)
            {
                myConnection.Disconnect();
                myConnection = null;
            }
        }

        /// <summary>
        /// Any status other than Connected or Connecting counts as a loss. Proxies registered under
        /// a market key are unlinked from it, every remaining record gets DataSourceDisconnected,
        /// and all subscription and reference tables are cleared. On Connected the timer starts and
        /// every record gets DataSourceConnected. The pending request sets are not cleared, so with
        /// the timer stopped they wait until a later Connected restarts it.
        /// </summary>
        private void onConnection_ConnectionStatusChanged( IConnectionStatus source, EConnectionStatus status )
        {

            if( ( status != EConnectionStatus.Connected ) && ( status != EConnectionStatus.Connecting ) )
            {
                // first disconnect all the past records
                List<WELSALIORecord> pastRecords;
                lock( myRecordsByMarketKey )
                {
                    lock( myRecordsByWebIceName )
                    {
                        foreach( WELSALIORecordMidResolverProxy record in new List<WELSALIORecordMidResolverProxy>( myRecordsByWebIceName.Values ) )
                        {
                            // Only proxies with a positive MarketKey were stored under a market
                            // key by processMappingResponse.
                            if( record.MarketKey > 0 )
                            {
                                // The identity check matters: if GetRecordFor already replaced the
                                // proxy with a real record under that key, the real record must
                                // stay.
                                if( myRecordsByMarketKey.ContainsKey( record.MarketKey ) && myRecordsByMarketKey[ record.MarketKey ] == record )
                                {
                                    myRecordsByMarketKey.Remove( record.MarketKey );
                                }
                            }
                        }
                        // The snapshot is taken after the proxies are unlinked, so they are
                        // reached through the WebIce dictionary only.
                        pastRecords = new List<WELSALIORecord>( myRecordsByMarketKey.Values.Union( myRecordsByWebIceName.Values ) );
                    }
                }
                foreach( WELSALIORecord record in pastRecords )
                {
                    record.DataSourceDisconnected();
                }
                // Interest ids, subscriptions and reference definitions all belong to the old
                // session and would be wrong after a reconnect. Viewable market types, blocked
                // products, errored interests and private deals are not cleared here.
                myInterestIdByMarketId.Clear();
                myMarketDataSubscriptions.Clear();
                myProductById.Clear();
                myHubById.Clear();
                myStripById.Clear();
                myStrategyById.Clear();
                myStripByMarketId.Clear();
                myReceivedReferenceDataProductIds.Clear();
                myRefDataRequests.Clear();
            }
            // The timer starts before the records are notified, so any requests they queue while
            // reconnecting are flushed by it.
            if( status == EConnectionStatus.Connected )
            {
                startTimedActionsTimer();
                // then load the current records
                List<WELSALIORecord> nowRecords;
                lock( myRecordsByMarketKey )
                {
                    lock( myRecordsByWebIceName )
                    {
                        nowRecords = new List<WELSALIORecord>( myRecordsByMarketKey.Values.Union( myRecordsByWebIceName.Values ) );
                    }
                }
                foreach( WELSALIORecord record in nowRecords )
                {
                    record.DataSourceConnected();
                }
            }
            else
            {
                // Connecting also lands here, so the flush timer is stopped while a connection is
                // being set up, even though no state is cleared.
                stopTimedActionsTimer();
            }
            // The event carries this object and the ConnectionStatus property read now, not the
            // status argument, so handlers see whatever the connection reports at that moment.
            if( ConnectionStatusChanged != null )
            {
                ConnectionStatusChanged( this, ConnectionStatus );
            }
        }

        /// <summary>
        /// Calling this again while the timer exists does nothing. System.Timers.Timer raises
        /// Elapsed on thread-pool threads, so ticks can overlap; each pending set is guarded by its
        /// own lock in the handler.
        /// </summary>
        private void startTimedActionsTimer()
        {
            if( myTimedActionsTimer == null )
            {
                myTimedActionsTimer = new System.Timers.Timer();
                myTimedActionsTimer.Interval = 100;
                myTimedActionsTimer.Elapsed += new ElapsedEventHandler( onTimedActionsTimer_Elapsed );
                myTimedActionsTimer.Start();
            }
        }

        /// <summary>
        /// Calling this when no timer exists does nothing.
        /// </summary>
        private void stopTimedActionsTimer()
        {
            if( myTimedActionsTimer != null )
            {
                myTimedActionsTimer.Stop();
                myTimedActionsTimer.Dispose();
                myTimedActionsTimer = null;
            }
        }

        /// <summary>
        /// Each pending set is flushed once its first entry is older than its threshold. Example:
        /// the first data request is queued at 0 ms and ticks fall at 50, 150, 250 and 350 ms. The
        /// check needs more than 300 ms, so the batch goes out at the 350 ms tick. The sets are
        /// checked one after another, each under its own lock.
        /// </summary>
        private void onTimedActionsTimer_Elapsed( object sender, ElapsedEventArgs e )
        {
            lock( myPendingMappingRequests )
            {
                if( myPendingMappingRequests.Count > 0 )
                {
                    // myFirst...Time is set only when a set goes from empty to one entry, so the
                    // age is that of the oldest entry in the batch.
                    TimeSpan howLong = DateTime.Now - myFirstMappingRequestTime;
                    if( howLong.TotalMilliseconds > 300 )
                    {
                        // The time is reset before sending; the next request that finds the set
                        // empty stamps a new start time.
                        myFirstMappingRequestTime = DateTime.MinValue;
                        sendSymbolMappingRequest( myPendingMappingRequests );
                        myPendingMappingRequests.Clear();
                    }
                }
            }
            lock( myPendingDataRequests )
            {
                if( myPendingDataRequests.Count > 0 )
                {
                    TimeSpan howLong = DateTime.Now - myFirstDataRequestTime;
                    if( howLong.TotalMilliseconds > 300 )
                    {
                        myFirstDataRequestTime = DateTime.MinValue;
                        sendDataRequest( myPendingDataRequests );
                        myPendingDataRequests.Clear();
                    }
                }
            }
            lock( myPendingDataReleases )
            {
                if( myPendingDataReleases.Count > 0 )
                {
                    TimeSpan howLong = DateTime.Now - myFirstDataReleaseTime;
                    if( howLong.TotalMilliseconds > 500 )
                    {
                        // processPendingReleases resets the release time and clears the set
                        // itself, and it re-enters this lock, which Monitor allows on the same
                        // thread.
                        processPendingReleases();
                    }
                }
            }
            lock( myPendingRefDataRequests )
            {
                if( myPendingRefDataRequests.Count > 0 )
                {
                    TimeSpan howLong = DateTime.Now - myFirstRefDataRequestTime;
                    if( howLong.TotalMilliseconds > 300 )
                    {
                        myFirstRefDataRequestTime = DateTime.MinValue;
                        // sendReferenceDataRequest locks this same set again and tries to re-add
                        // the missing ids. They are already present, so nothing changes before
                        // Clear empties the set.
                        sendReferenceDataRequest( myPendingRefDataRequests );
                        myPendingRefDataRequests.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Connect to data source here
        /// </summary>
        public void Connect()
        {
            // We can never connect without an sso token, so it'll bounce right back
            if (!String.IsNullOrEmpty(myConnection.SSOToken))
            {
                myConnection.Connect();
            }
        }

        /// <summary>
        /// Disconnect from the data source here
        /// </summary>
        public void Disconnect()
        {
            // Uses the connection without a null check, so this must not run after Dispose.
            myConnection.Disconnect();
        }

        /// <summary>
        /// report possible changes in the connection status
        /// </summary>
        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        /// <summary>
        /// information about the connection status
        /// </summary>
        public EConnectionStatus ConnectionStatus
        {
            get
            {
                // After Dispose the connection is null and NotConnected is reported.
                if (myConnection != null)
                {
                    return myConnection.ConnectionStatus;
                }
                else
                {
                    return EConnectionStatus.NotConnected;
                }
            }
        }
        /// <summary>
        /// information about the connection status [for debugging]
        /// </summary>
        public string ConnectionStatusString
        {
            get
            {
                if (myConnection != null)
                {
                    return myConnection.ConnectionStatusString ?? "<unknown>";
                }
                else
                {
                    return "<unknown>";
                }
            }
        }
        /// <summary>
        /// information about the connection status [for the UI]
        /// </summary>
        public string ConnectionStatusDescription
        {
            get
            {
                // The text is always prefixed: a description "X" gives "IT: X", and a missing
                // connection or null description gives "IT: <unknown>".
                string conn = "IT: ";
                if (myConnection != null)
                {
                    conn += myConnection.ConnectionStatusDescription ?? "<unknown>";
                }
                else
                {
                    conn += "<unknown>";
                }
                return conn;
            }
        }

        /// <summary>
        /// this is used for internal lookups, without IDManager overhead
        /// </summary>
        /// <param name="marketKey"></param>
        /// <returns></returns>
        public WELSALIORecord GetRecordFor(int marketKey)
        {
            // Unlike the SymbolName overload, a proxy found under the key is returned as is and is
            // not replaced by a real record. Its ref count is raised like any existing record's.
            WELSALIORecord result;
            lock( myRecordsByMarketKey )
            {
                if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                {
                    result = myRecordsByMarketKey[ marketKey ];
                    result.IncrementRefCount();
                }
                else
                {
                    result = new WELSALIORecord( this, marketKey );
                    myRecordsByMarketKey[ marketKey ] = result;
                }
            }
            return result;
        }

        // we need a client id, so we can look up the response to what we requested
        private long getNextMarketDataInterestId()
        {
            // Post-increment on a counter that starts at 1, so 0 is never issued; the handlers' ">
            // 0" checks rely on this. The counters are never reset on disconnect, so ids stay
            // unique for the life of this object.
            return myNextMarketDataInterestId++;
        }

        // we need a client id, so we can look up the response to what we requested
        private long getNextMappingId()
        {
            return myNextMappingId++;
        }

        // we need a client id, so we can look up the response to what we requested
        private long getNextReferenceDataInterestId()
        {
            return myNextReferenceDataId++;
        }

        /// <summary>
        /// Queues a market for subscription unless it already has an interest id. Markets queued
        /// but not yet sent are kept from doubling by the Contains check. When the 1000th market is
        /// added, the batch is sent now under a new interest id, with both maps filled first. A
        /// smaller batch waits for the timer, which sends it through sendDataRequest.
        /// </summary>
        internal void SubscribeToData( int marketKey )
        {
            if( myInterestIdByMarketId.ContainsKey( marketKey ) )
            {
                logger.warn( String.Format( "SubscribeToData for already subscribed marketKey {0}", marketKey ) );
                return;
            }

            logger.trace( "Subscribing to " + marketKey );
            lock( myPendingDataRequests )
            {
                if( !myPendingDataRequests.Contains( marketKey ) )
                {
                    if( myPendingDataRequests.Count == 0 )
                    {
                        myFirstDataRequestTime = DateTime.Now;
                    }
                    myPendingDataRequests.Add( marketKey );
                    if( myPendingDataRequests.Count >= 1000 )
                    {
                        // For example, with 999 markets queued the 1000th call lands here and
                        // sends all 1000 under one interest id.
                        myFirstDataRequestTime = DateTime.MinValue;
                        long clientId = getNextMarketDataInterestId();
                        // Both maps are filled before the subscribe message is sent, so an event
                        // that arrives for the new interest can already be matched to its markets.
                        lock( myMarketDataSubscriptions )
                        {
                            myMarketDataSubscriptions.Add( clientId, new List<int>( myPendingDataRequests ) );
                            foreach( int m in myPendingDataRequests )
                            {
                                myInterestIdByMarketId[ m ] = clientId;
                            }
                        }
                        sendSubscribeData( myPendingDataRequests, clientId );
                        myPendingDataRequests.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Releases one market. The keys -1 and int.MinValue are ignored. Any not-yet-sent request
        /// for it is dropped. A subscribed market is queued for release; the release is flushed at
        /// 1000 entries or by the timer after 500 ms. The market and WebIce symbol entries are then
        /// removed from both record dictionaries, whether or not the market was subscribed.
        /// </summary>
        internal void UnsubscribeFromData( int marketKey, string webIceSymbol, bool isError = false )
        {
            if( marketKey == -1 || marketKey == int.MinValue ) { return; }

            logger.trace( "UnsubscribeFromData for " + marketKey );
            bool isSubscribed = myInterestIdByMarketId.ContainsKey( marketKey );
            if( !isSubscribed )
            {
                logger.warn( String.Format( "UnsubscribeFromData for not subscribed marketKey {0}", marketKey ) );
            }

            // Flags the market's interest so that, when its remaining markets are re-sent in
            // processPendingReleases, the after-error modify message is used instead of the normal
            // one.
            if( isError && isSubscribed )
            {
                myErroredInterestIds.Add( myInterestIdByMarketId[ marketKey ] );
            }
            lock( myPendingDataRequests )
            {
                // A market still waiting in the request batch is removed here, so a
                // subscribe-then-unsubscribe within one batch window sends nothing for it.
                if( myPendingDataRequests.Contains( marketKey ) )
                {
                    myPendingDataRequests.Remove( marketKey );
                }
            }
            lock( myPendingDataReleases )
            {
                // Markets that never got an interest id are not queued, since there is no
                // subscription to change.
                if( isSubscribed && !myPendingDataReleases.Contains( marketKey ) )
                {
                    if( myPendingDataReleases.Count == 0 )
                    {
                        myFirstDataReleaseTime = DateTime.Now;
                    }
                    myPendingDataReleases.Add( marketKey );
                    if( myPendingDataReleases.Count >= 1000 )
                    {
                        // An error while flushing is only logged, so the record entries below are
                        // still removed.
                        try
                        {
                            processPendingReleases();
                        }
                        catch( Exception e )
                        {
                            logger.warn( "Error processing pending releases: " + e );
                        }
                    }
                }
            }
            lock( myRecordsByMarketKey )
            {
                lock( myRecordsByWebIceName )
                {
                    if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                    {
                        myRecordsByMarketKey.Remove( marketKey );
                    }
                    if( ( !string.IsNullOrEmpty( webIceSymbol ) ) &&
                        ( myRecordsByWebIceName.ContainsKey( webIceSymbol ) ) )
                    {
                        myRecordsByWebIceName.Remove( webIceSymbol );
                    }
                }
            }
        }

        /// <summary>
        /// Flushes the queued releases. For each released market it removes the market from its
        /// interest's list and drops the market-to-interest mapping. Then each affected interest is
        /// either modified with its remaining markets or unsubscribed when none remain. Example:
        /// interest 7 holds [10,11,12] and markets 10 and 11 are released, so the modify message is
        /// sent with [12]. Releasing 12 later sends unsubscribe for 7.
        /// </summary>
        private void processPendingReleases()
        {
            // Callers may already hold this lock (the timer handler and UnsubscribeFromData), and
            // Monitor allows the same thread to take it again.
            lock( myPendingDataReleases )
            {
                myFirstDataReleaseTime = DateTime.MinValue;
                HashSet<long> interestIds = new HashSet<long>();
                lock( myMarketDataSubscriptions )
                {
                    foreach( int marketKey in myPendingDataReleases )
                    {
                        // A market whose interest was cleared, for example by a disconnect after
                        // it was queued, is only logged and skipped.
                        if( !myInterestIdByMarketId.ContainsKey( marketKey ) )
                        {
                            logger.warn( String.Format( "Interest not found for MarketID {0}", marketKey ) );
                            continue;
                        }
                        long interestId = myInterestIdByMarketId[ marketKey ];
                        interestIds.Add( myInterestIdByMarketId[ marketKey ] );
                        if( myMarketDataSubscriptions.ContainsKey( interestId ) &&
                            ( myMarketDataSubscriptions[ interestId ] != null ) &&
                            ( myMarketDataSubscriptions[ interestId ].Contains( marketKey ) ) )
                        {
                            myMarketDataSubscriptions[ interestId ].Remove( marketKey );
                        }
                        myInterestIdByMarketId.Remove( marketKey );
                    }
                }
                // This runs after the subscription lock is released. An interest left with an
                // empty list stays in myMarketDataSubscriptions after its unsubscribe message.
                foreach( long interestId in interestIds )
                {
                    if( myMarketDataSubscriptions.ContainsKey( interestId ) )
                    {
                        if( ( myMarketDataSubscriptions[ interestId ] != null ) &&
                            ( myMarketDataSubscriptions[ interestId ].Count > 0 ) )
                        {
                            // The errored mark is removed once the after-error modify has been
                            // sent, so later modifies of the same interest use the normal message.
                            if( myErroredInterestIds.Contains( interestId ) )
                            {
                                logger.trace( "Sending repeated request for " + String.Join( ",", myMarketDataSubscriptions[ interestId ].Select( x => x.ToString() ) ) );
                                sendModifySubscriptionDataAfterError( myMarketDataSubscriptions[ interestId ], interestId );
                                myErroredInterestIds.Remove( interestId );
                            }
                            else
                            {
                                sendModifySubscriptionData( myMarketDataSubscriptions[ interestId ], interestId );
                            }
                        }
                        else
                        {
                            sendUnsubscribe( interestId );
                        }
                    }
                }
                myPendingDataReleases.Clear();
            }
        }

        /// <summary>
        /// This and the three send methods below pass straight to the connection. Recording
        /// interest ids in myMarketDataSubscriptions and myInterestIdByMarketId is left to their
        /// callers.
        /// </summary>
        internal void sendSubscribeData( IEnumerable<int> marketKeys, long interestId )
        {
            myConnection.SendSubscribeMessage( marketKeys, interestId );
        }

        internal void sendModifySubscriptionData( IEnumerable<int> marketKeys, long interestId )
        {
            myConnection.SendModifySubscriptionMessage( marketKeys, interestId );
        }

        internal void sendModifySubscriptionDataAfterError( IEnumerable<int> marketKeys, long interestId )
        {
            myConnection.SendModifyAfterErrorSubscriptionMessage( marketKeys, interestId );
        }

        internal void sendUnsubscribe( long interestId )
        {
            myConnection.SendUnsubscribeMessage( interestId );
        }

        internal void sendMappingRequest( IEnumerable<string> webIceSymbols )
        {
            // The symbols are stored under the new mapping id before sending, so
            // connection_ProcessMarketSymbols can match response elements to symbols by position.
            long clientId = getNextMappingId();
            myMappingRequests.Add( clientId, webIceSymbols.ToList() );
            myConnection.SendMappingRequestMessage( webIceSymbols, clientId );
        }

        /// <summary>
        /// Queues a WebIce symbol for mapping to a market key, using the same batching as data
        /// requests. This set compares strings case-sensitively and the symbol is not trimmed,
        /// unlike the record dictionary, which ignores case. So "abc" and "ABC" can both be queued
        /// although they share one proxy.
        /// </summary>
        internal void RequestSymbolMapping( String webIceSymbol )
        {
            lock( myPendingMappingRequests )
            {
                if( !myPendingMappingRequests.Contains( webIceSymbol ) )
                {
                    if( myPendingMappingRequests.Count == 0 )
                    {
                        myFirstMappingRequestTime = DateTime.Now;
                    }
                    myPendingMappingRequests.Add( webIceSymbol );
                    if( myPendingMappingRequests.Count >= 1000 )
                    {
                        myFirstMappingRequestTime = DateTime.MinValue;
                        sendSymbolMappingRequest( myPendingMappingRequests );
                        myPendingMappingRequests.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// The copy matters: callers clear myPendingMappingRequests as soon as this returns, and
        /// the same list is both stored and passed to the connection.
        /// </summary>
        internal void sendSymbolMappingRequest( IEnumerable<string> webIceSymbols )
        {
            sendMappingRequest( new List<string>( webIceSymbols ) );
        }

        /// <summary>
        /// Queues a market for data with the same 1000-entry and timer batching as SubscribeToData,
        /// but without first checking for an existing interest. This path and SubscribeToData share
        /// one pending set.
        /// </summary>
        internal void RequestData( int marketKey )
        {
            lock( myPendingDataRequests )
            {
                if( !myPendingDataRequests.Contains( marketKey ) )
                {
                    if( myPendingDataRequests.Count == 0 )
                    {
                        myFirstDataRequestTime = DateTime.Now;
                    }
                    myPendingDataRequests.Add( marketKey );
                    if( myPendingDataRequests.Count >= 1000 )
                    {
                        myFirstDataRequestTime = DateTime.MinValue;
                        sendDataRequest( myPendingDataRequests );
                        myPendingDataRequests.Clear();
                    }
                }
            }
        }


        /// <summary>
        /// Creates one interest for all the given markets and records both directions before
        /// sending. A market that already belonged to an older interest is pointed at the new one,
        /// while the old interest's list still contains it. The list stored is a copy, so clearing
        /// the caller's pending set afterwards does not affect it.
        /// </summary>
        internal void sendDataRequest( IEnumerable<int> marketKeys )
        {
            long clientId = getNextMarketDataInterestId();
            lock( myMarketDataSubscriptions )
            {
                myMarketDataSubscriptions.Add( clientId, marketKeys.ToList() );
                foreach( int m in marketKeys )
                {
                    myInterestIdByMarketId[ m ] = clientId;
                }
            }
            myConnection.SendSubscribeMessage( marketKeys, clientId );
        }

        /// <summary>
        /// Internal way to tell if we know reference data about a product
        /// </summary>
        /// <param name="productId"></param>
        /// <returns>true if we already have reference data for ths product id</returns>
        public bool HasReferenceDataFor( int productId )
        {
            // Only completed reference requests count here. A product whose definition is in
            // myProductById but whose request has not completed reports false.
            return myReceivedReferenceDataProductIds.Contains( productId );
        }

        /// <summary>
        /// Queues a product for reference data unless its definition is already stored or its data
        /// already received. Batching works like the other pending sets: 1000 entries sends at
        /// once, otherwise the timer sends after 300 ms.
        /// </summary>
        internal void RequestReferenceData( int productId )
        {
            if( myProductById.ContainsKey( productId ) ||
                myReceivedReferenceDataProductIds.Contains( productId ) )
            { return; }
            lock( myPendingRefDataRequests )
            {
                if( !myPendingRefDataRequests.Contains( productId ) )
                {
                    if( myPendingRefDataRequests.Count == 0 )
                    {
                        myFirstRefDataRequestTime = DateTime.Now;
                    }
                    myPendingRefDataRequests.Add( productId );
                    if( myPendingRefDataRequests.Count >= 1000 )
                    {
                        myFirstRefDataRequestTime = DateTime.MinValue;
                        sendReferenceDataRequest( myPendingRefDataRequests );
                        myPendingRefDataRequests.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Splits the ids into products with no data yet, which are requested under a new reference
        /// interest id recorded in myRefDataRequests, and products already known, which are
        /// reported through notifyReferenceDataReceived via MessageQueuePoster. Example: for {5, 6}
        /// with 5 already defined, 6 is requested and 5 is posted as received.
        /// </summary>
        internal void sendReferenceDataRequest( IEnumerable<int> productIds )
        {
            List<int> missingReferenceData = new List<int>();
            HashSet<int> haveReferenceData = new HashSet<int>();
            foreach( int productId in productIds )
            {
                if( !myProductById.ContainsKey( productId ) && !myReceivedReferenceDataProductIds.Contains( productId ) )
                {
                    missingReferenceData.Add( productId );
                }
                else
                {
                    haveReferenceData.Add( productId );
                }
            }
            if( missingReferenceData.Count > 0 )
            {
                lock( myPendingRefDataRequests )
                {
                    foreach( int productId in missingReferenceData )
                    {
                        if( !myPendingRefDataRequests.Contains( productId ) )
                        {
                            myPendingRefDataRequests.Add( productId );
                        }
                    }

                    // The id-to-products entry is what
                    // onConnection_ProcessCompleteReferenceDataInterestID later uses to find which
                    // records to notify.
                    long interestId = getNextReferenceDataInterestId();
                    myRefDataRequests[ interestId ] = missingReferenceData;
                    myConnection.SendReferenceDataMessage( missingReferenceData, interestId );
                }
            }
            if( haveReferenceData.Count > 0 )
            {
                MessageQueuePoster.Post( new Action<HashSet<int>>( notifyReferenceDataReceived ), haveReferenceData );
            }
        }

        /// <summary>
        /// This lookup and the hub, strip and strategy lookups below return null for unknown ids.
        /// All their tables are emptied on disconnect, so they return null until definitions arrive
        /// again.
        /// </summary>
        public ProductDefinition GetProductById( int productId )
        {
            if( !myProductById.ContainsKey( productId ) )
            {
                return null;
            }
            return myProductById[ productId ];
        }

        public HubDefinition GetHubById( int HubId )
        {
            if( !myHubById.ContainsKey( HubId ) )
            {
                return null;
            }
            return myHubById[ HubId ];
        }

        public StripDefinition GetStripById( int StripId )
        {
            if( !myStripById.ContainsKey( StripId ) )
            {
                return null;
            }
            return myStripById[ StripId ];
        }

        /// <summary>
        /// This table is filled from strip overrides in market data events, not from reference
        /// data.
        /// </summary>
        public StripDefinition GetStripByMarketId( int marketId )
        {
            if( !myStripByMarketId.ContainsKey( marketId ) )
            {
                return null;
            }
            return myStripByMarketId[ marketId ];
        }

        /// <summary>
        /// Only strategy types not flagged Options are stored, by
        /// connection_ProcessOffExchangeTypeDefinitions.
        /// </summary>
        public StrategyTypeDefinition GetStrategyById( int strategyId )
        {
            if( !myStrategyById.ContainsKey( strategyId ) )
            {
                return null;
            }
            return myStrategyById[ strategyId ];
        }

        public bool IsProductBlocked( int productId )
        {
            // A product is blocked when its definition arrived while its market type was not
            // viewable. The set is never cleared, so the answer stays true for the life of this
            // object.
            return myBlockedProductIds.Contains( productId );
        }

        // records looked up by their WebICE symbol
        public IITDSRecord GetRecordFor( string webIceSymbol )
        {
            string webIceSymbol1 = webIceSymbol.Trim();
            WELSALIORecordMidResolverProxy result;
            // The market-key lock is taken first even though only the WebIce dictionary is used,
            // keeping the lock order used everywhere else.
            lock( myRecordsByMarketKey )
            {
                lock( myRecordsByWebIceName )
                {
                    if( myRecordsByWebIceName.ContainsKey( webIceSymbol1 ) )
                    {
                        result = myRecordsByWebIceName[ webIceSymbol1 ];
                        result.IncrementRefCount();
                        return result;
                    }
                    else
                    {
                        result = new WELSALIORecordMidResolverProxy( this, webIceSymbol1 );
                        myRecordsByWebIceName[ webIceSymbol1 ] = result;
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the proxy from the WebIce dictionary only; any entry under a market key that
        /// points at the same proxy is left alone. The name is not trimmed here, although the
        /// dictionary does ignore case.
        /// </summary>
        internal void RemoveWebIceSymbolMapping( string webIceSymbol )
        {
            lock( myRecordsByWebIceName )
            {
                if( myRecordsByWebIceName.ContainsKey( webIceSymbol ) )
                {
                    logger.trace( "Removing WebIceSymbol mapping for " + webIceSymbol );
                    myRecordsByWebIceName.Remove( webIceSymbol );
                }
                else
                {
                    logger.warn( "Removing WebIceSymbol mapping for unmapped symbol " + webIceSymbol );
                }
            }
        }

        /// <summary>
        /// Handles a mapping response. The response must name a known mapping id and have exactly
        /// one element per symbol sent. Otherwise it is logged and the request stays stored.
        /// Element i answers symbol i. Example: ["A","B","C"] is sent and the second element is not
        /// FromSymbol, so A and C are mapped and B is logged as failed.
        /// </summary>
        private void connection_ProcessMarketSymbols( long clientId, EvdaTia.MarketSymbolsResponse msResponse )
        {
            if( !myMappingRequests.ContainsKey( clientId ) )
            {
                logger.warn( string.Format( "Got ProcessMarketSymbols for invalid clientId {0}", clientId ) );
                return;
            }

            List<string> symbols1 = myMappingRequests[ clientId ];
            if( msResponse.Elements.Count != symbols1.Count )
            {
                logger.warn( string.Format( "Got ProcessMarketSymbols for invalid clientId {0}", clientId ) );
                return;
            }

            // The request is removed only once the response has passed both checks.
            myMappingRequests.Remove( clientId );
            for( int index = 0; index < symbols1.Count; index++ )
            {
                if( msResponse.Elements[ index ].ContentCase != EvdaTia.MarketSymbolsResponseElement.ContentOneofCase.FromSymbol )
                {
                    logger.info( "Symbol " + symbols1[ index ] + " mapping has failed" );
                    continue;
                }
                // An ambiguous mapping is logged but still applied with the market key the server
                // returned.
                if( msResponse.Elements[ index ].FromSymbol.Ambiguous )
                {
                    logger.info( "Symbol " + symbols1[ index ] + " has ambiguous marketId" );
                }
                processMappingResponse( symbols1[ index ], msResponse.Elements[ index ].FromSymbol.MarketKey.Id );
            }
        }

        /// <summary>
        /// Links a proxy to its resolved market key. If a record already exists for that key, the
        /// proxy delegates to it. Otherwise the proxy takes the key and is stored under it, so
        /// GetRecordFor(SymbolName) can later swap in a real record. A proxy removed before the
        /// response arrives is only logged.
        /// </summary>
        private void processMappingResponse( string symbol, int marketKey )
        {
            lock( myRecordsByMarketKey )
            {
                lock( myRecordsByWebIceName )
                {
                    if( !myRecordsByWebIceName.ContainsKey( symbol ) )
                    {
                        logger.warn( "ProcessMappingResponse without a corresponding Record" );
                        return;
                    }
                    WELSALIORecordMidResolverProxy record = myRecordsByWebIceName[ symbol ];
                    logger.debug( String.Format( "Symbol {0} resolved to {1}", symbol, marketKey ) );
                    if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                    {
                        WELSALIORecord realRecord = myRecordsByMarketKey[ marketKey ];
                        record.SetUnderlyingRecord( realRecord );
                    }
                    else
                    {
                        record.SetMarketKey( marketKey );
                        myRecordsByMarketKey[ marketKey ] = record;
                    }
                }
            }
        }

        /// <summary>
        /// Turns one market-data event into a field map per market id. The maps are filled in order
        /// from subscriptions, definitions, order books, statistics, deals, private deals and
        /// metadata. Change, average, midpoint and volume figures are then derived from them, and
        /// SetValues is called only on markets that have a record. Events with no client request
        /// ids are ignored.
        /// </summary>
        private void connection_ProcessMarketDataEvent( EvdaTia.MarketDataEvent mdEvent )
        {
            if( mdEvent.ClientRequestIds.Count > 0 )
            {
                // Markets that appear in MarketStats; SetValues receives true for these.
                HashSet<int> fromSnapshot = new HashSet<int>();
                Dictionary<int, Dictionary<WELSALIOField, object>> valueMaps = new Dictionary<int, Dictionary<WELSALIOField, object>>();
                lock( myMarketDataSubscriptions )
                {
                    // Every market of each interest named by the event gets a map holding at least
                    // MarketID. SetValues is therefore called for all of them, even those the
                    // event carries no data for.
                    foreach( long clientRequestId in mdEvent.ClientRequestIds )
                    {
                        if( myMarketDataSubscriptions.ContainsKey( clientRequestId ) )
                        {
                            foreach( int marketId in myMarketDataSubscriptions[ clientRequestId ] )
                            {
                                valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                                valueMaps[ marketId ][ WELSALIOFields.MarketID ] = marketId;
                            }
                        }
                    }
                }
                if( ( mdEvent.MarketDefs != null ) && ( mdEvent.MarketDefs.Count > 0 ) )
                {
                    foreach( MarketDefinition md in mdEvent.MarketDefs )
                    {
                        if( md.MarketKey != null )
                        {
                            int marketId = md.MarketKey.Id;
                            if( !valueMaps.ContainsKey( marketId ) )
                            {
                                valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                            }
                            // The contract type is stored as the enum name for every definition;
                            // the fields that follow depend on the type.
                            valueMaps[ marketId ][ WELSALIOFields.ContractType ] = md.ContractType.ToString();
                            switch( md.ContractType )
                            {
                                case ContractType.Block:
                                case ContractType.Efs:
                                    // ignore
                                    break;
                                case ContractType.Future:
                                    // Future definitions supply product, hub and strip ids.
                                    // ProductId is what the reference-data handlers later match
                                    // records against.
                                    valueMaps[ marketId ][ WELSALIOFields.ProductId ] = md.Future.ProductId;
                                    valueMaps[ marketId ][ WELSALIOFields.HubId ] = md.Future.HubId;
                                    valueMaps[ marketId ][ WELSALIOFields.StripId ] = md.Future.StripId;
                                    if( ( md.MaybeStripOverrideCase == MarketDefinition.MaybeStripOverrideOneofCase.StripOverride )
                                        && ( md.StripOverride != null ) )
                                        {
                                        myStripByMarketId[ marketId ] = md.StripOverride;
                                        //strip id -1 is not sent by WELSALIO so do not retrieve from reference data 
                                        valueMaps[ marketId ][ WELSALIOFields.StripId ] = -1;
                                    }
                                    valueMaps[ marketId ][ WELSALIOFields.ProductHubGroupId ] = md.Future.ProductHubGroupId;
                                    // Strategy names come from
                                    // connection_ProcessOffExchangeTypeDefinitions, which keeps
                                    // only types not flagged Options.
                                    if( md.Structure != null )
                                    {
                                        // the strategy may not be known yet, so fall back to its id
                                        valueMaps[ marketId ][ WELSALIOFields.Strategy ] = GetStrategyById( md.Structure.StrategyTypeId )?.Name ?? md.Structure.StrategyTypeId.ToString();
                                    }
                                    break;
                                case ContractType.Option:
                                    // The IsCallOption value set here is used later in this same
                                    // event to route settlement and volume figures to call or put
                                    // fields.
                                    valueMaps[ marketId ][ WELSALIOFields.Strike ] = DecimalToDouble( md.Option.Strike );
                                    valueMaps[ marketId ][ WELSALIOFields.IsCallOption ] = md.Option.Call;
                                    valueMaps[ marketId ][ WELSALIOFields.UnderlyingId ] = md.MarketKey.UnderlyingId;
                                    valueMaps[ marketId ][ WELSALIOFields.Strategy ] = md.Option.Call ? "Call" : "Put";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                if( mdEvent.Orders != null )
                {
                    if( ( mdEvent.Orders.PublicBooks != null ) && ( mdEvent.Orders.PublicBooks.Count > 0 ) )
                    {
                        foreach( PublicBook pb in mdEvent.Orders.PublicBooks )
                        {
                            if( pb.MarketKey != null )
                            {
                                int marketId = pb.MarketKey.Id;
                                if( !valueMaps.ContainsKey( marketId ) )
                                {
                                    valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                                }
                                // Only the first bid and first offer are used as best hit and best
                                // lift. An empty side is set to NaN so a stale price is cleared
                                // and the average derived below becomes NaN.
                                if( pb.Bids.Count > 0 )
                                {
                                    PublicBookSide pbs = pb.Bids[ 0 ];
                                    valueMaps[ marketId ][ WELSALIOFields.BstHitQty ] = DecimalToDouble( pbs.Quantity );
                                    valueMaps[ marketId ][ WELSALIOFields.BstHitPrc ] = DecimalToDouble( pbs.Price );
                                }
                                else
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.BstHitQty ] = double.NaN;
                                    valueMaps[ marketId ][ WELSALIOFields.BstHitPrc ] = double.NaN;
                                }
                                if( pb.Offers.Count > 0 )
                                {
                                    PublicBookSide pbs = pb.Offers[ 0 ];
                                    valueMaps[ marketId ][ WELSALIOFields.BstLiftQty ] = DecimalToDouble( pbs.Quantity );
                                    valueMaps[ marketId ][ WELSALIOFields.BstLiftPrc ] = DecimalToDouble( pbs.Price );
                                }
                                else
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.BstLiftQty ] = double.NaN;
                                    valueMaps[ marketId ][ WELSALIOFields.BstLiftPrc ] = double.NaN;
                                }
                            }
                        }
                    }

                    // Private orders skip the field maps and go straight to the record, under the
                    // record lock, as soon as they are read.
                    if( ( mdEvent.Orders.PrivateOrderSummaries != null ) && ( mdEvent.Orders.PrivateOrderSummaries.Count > 0 ) )
                    {
                        foreach( PrivateOrderSummary pos in mdEvent.Orders.PrivateOrderSummaries )
                        {
                            int marketId = pos.PrivateOrderKey.MarketKey.Id;
                            lock( myRecordsByMarketKey )
                            {
                                if( myRecordsByMarketKey.ContainsKey( marketId ) )
                                {
                                    myRecordsByMarketKey[ marketId ].ProcessPrivateOrderAdded( pos );
                                }
                            }
                        }
                    }
                    if( ( mdEvent.Orders.PrivateOrderDeletes != null ) && ( mdEvent.Orders.PrivateOrderDeletes.Count > 0 ) )
                    {
                        foreach( PrivateOrderKey pok in mdEvent.Orders.PrivateOrderDeletes )
                        {
                            int marketId = pok.MarketKey.Id;
                            lock( myRecordsByMarketKey )
                            {
                                if( myRecordsByMarketKey.ContainsKey( marketId ) )
                                {
                                    myRecordsByMarketKey[ marketId ].ProcessPrivateOrderRemoved( pok.ClientOrderId );
                                }
                            }
                        }
                    }
                }

                if( ( mdEvent.Deals != null ) &&
                    ( mdEvent.Deals.MarketStats != null ) &&
                    ( mdEvent.Deals.MarketStats.Count > 0 ) )
                {
                    foreach( MarketStatistics ms in mdEvent.Deals.MarketStats )
                    {
                        if( ms.MarketKey != null )
                        {
                            int marketId = ms.MarketKey.Id;
                            // Works out whether the market is an option and which kind: first from
                            // a definition in this event, otherwise from the IsCallOption field
                            // already on the record. The option-only fields below depend on this.
                            bool haveOptionPriceDeffinition = false;
                            bool isCallOption = false;
                            if( !valueMaps.ContainsKey( marketId ) )
                            {
                                valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                            }
                            if (valueMaps[marketId].ContainsKey(WELSALIOFields.IsCallOption))
                            {
                                haveOptionPriceDeffinition = true;
                                isCallOption = (bool)valueMaps[marketId][WELSALIOFields.IsCallOption];
                            }
                            else
                            {
                                lock (myRecordsByMarketKey)
                                {
                                    WELSALIORecord record = (myRecordsByMarketKey.ContainsKey(marketId)) ? myRecordsByMarketKey[marketId] : null;
                                    if (record != null)
                                    {
                                        object field = record.ReadField(WELSALIOFields.IsCallOption);
                                        if (field != null)
                                        {
                                            haveOptionPriceDeffinition = true;
                                            if (record.ReadField(WELSALIOFields.IsCallOption) != null)
                                            {
                                                isCallOption = (bool)record.ReadField(WELSALIOFields.IsCallOption);
                                            }
                                        }
                                    }
                                }
                            }
                            // Any statistics entry, even one with no values set, marks the market
                            // as coming from a snapshot.
                            fromSnapshot.Add(marketId);
                            if (ms.OpenInterest != null)
                            {
                                valueMaps[marketId][WELSALIOFields.OpenInt] = ms.OpenInterest.Value;
                            }
                            if (ms.Settlement != null)
                            {
                                // RecSettle is always written when a settlement exists and becomes
                                // NaN if its value is missing. That NaN later clears the
                                // received-settlement change fields.
                                if (ms.Settlement.PreviousValue != null)
                                {
                                    valueMaps[marketId][WELSALIOFields.PrevSettle] = DecimalToDouble(ms.Settlement.PreviousValue);
                                }
                                valueMaps[marketId][WELSALIOFields.RecSettle] = DecimalToDouble(ms.Settlement.Value);
                                if (haveOptionPriceDeffinition)
                                {
                                    if (isCallOption)
                                    {
                                        valueMaps[marketId][WELSALIOFields.CallSettle] = DecimalToDouble(ms.Settlement.Value);
                                    }
                                    else
                                    {
                                        valueMaps[marketId][WELSALIOFields.PutSettle] = DecimalToDouble(ms.Settlement.Value);
                                    }
                                }
                            }
                            if (ms.Price?.High != null)
                            {
                                valueMaps[marketId][WELSALIOFields.High] = DecimalToDouble(ms.Price.High);
                            }
                            if (ms.Price?.Low != null)
                            {
                                valueMaps[marketId][WELSALIOFields.Low] = DecimalToDouble(ms.Price.Low);
                            }
                            if (ms.Price?.Wap != null)
                            {
                                valueMaps[marketId][WELSALIOFields.WAP] = DecimalToDouble(ms.Price.Wap);
                            }
                            if (ms.Volume?.BlockVolume != null)
                            {
                                // The cast to int truncates toward zero, so a block volume of 12.7
                                // is stored as 12. The call and put copies keep the double value.
                                valueMaps[marketId][WELSALIOFields.BlkVol] = (int)DecimalToDouble(ms.Volume.BlockVolume);
                                if (haveOptionPriceDeffinition)
                                {
                                    if (isCallOption)
                                    {
                                        valueMaps[marketId][WELSALIOFields.CallOptBlk] = DecimalToDouble(ms.Volume.BlockVolume);
                                    }
                                    else
                                    {
                                        valueMaps[marketId][WELSALIOFields.PutOptBlk] = DecimalToDouble(ms.Volume.BlockVolume);
                                    }
                                }
                            }
                            if ((ms.Volume)?.EfsVolume != null)
                            {
                                valueMaps[marketId][WELSALIOFields.EfsVol] = (int)DecimalToDouble(ms.Volume.EfsVolume);
                            }
                            if (ms.Volume?.EfpVolume != null)
                            {
                                valueMaps[marketId][WELSALIOFields.EfpVol] = (int)DecimalToDouble(ms.Volume.EfpVolume);
                            }
                            if (ms.Volume?.ScreenVolume != null)
                            {
                                valueMaps[marketId][WELSALIOFields.Vol] = (int)DecimalToDouble(ms.Volume.ScreenVolume);
                                if (haveOptionPriceDeffinition)
                                {
                                    if (isCallOption)
                                    {
                                        valueMaps[marketId][WELSALIOFields.CallVol] = DecimalToDouble(ms.Volume.ScreenVolume);
                                    }
                                    else
                                    {
                                        valueMaps[marketId][WELSALIOFields.PutVol] = DecimalToDouble(ms.Volume.ScreenVolume);
                                    }
                                }
                            }
                            // OptVol is set only when both the put and the call screen volumes are
                            // present. It is their sum, for example 40 + 60 = 100; the block
                            // volume total below follows the same rule.
                            if (ms.Options?.PutVolume?.ScreenVolume != null)
                            {
                                if (ms.Options?.CallVolume?.ScreenVolume != null)
                                {
                                    valueMaps[marketId][WELSALIOFields.OptVol] = DecimalToDouble(ms.Options.PutVolume.ScreenVolume) +
                                        DecimalToDouble(ms.Options.CallVolume.ScreenVolume);
                                }
                            }
                            if (ms.Options?.PutVolume?.BlockVolume != null)
                            {
                                if (ms.Options?.CallVolume?.BlockVolume != null)
                                {
                                    valueMaps[marketId][WELSALIOFields.OpBlkVol] = DecimalToDouble(ms.Options.PutVolume.BlockVolume) +
                                        DecimalToDouble(ms.Options.CallVolume.BlockVolume);
                                }
                            }
                            // These come after the BlockVolume branch, so when both are present
                            // the off-exchange figure wins for PutOptBlk and CallOptBlk.
                            if (ms.Options?.PutVolume?.OffExchangeVolume != null)
                            {
                                valueMaps[marketId][WELSALIOFields.PutOptBlk] = DecimalToDouble(ms.Options.PutVolume.OffExchangeVolume);
                            }
                            if (ms.Options?.CallVolume?.OffExchangeVolume != null)
                            {
                                valueMaps[marketId][WELSALIOFields.CallOptBlk] = DecimalToDouble(ms.Options.CallVolume.OffExchangeVolume);
                            }
                        }
                    }
                }
                if( ( mdEvent.Deals != null ) && ( mdEvent.Deals.PublicDeals != null ) && ( mdEvent.Deals.PublicDeals.Count > 0 ) )
                {
                    foreach( PublicDeal pDeal in mdEvent.Deals.PublicDeals )
                    {
                        if( pDeal.MarketKey != null )
                        {
                            int marketId = pDeal.MarketKey.Id;
                            if( !valueMaps.ContainsKey( marketId ) )
                            {
                                valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                            }
                            // Deals with an off-exchange trade type update the last-block fields;
                            // all others update the last-trade fields. With several deals for one
                            // market in an event, the later one in the list overwrites the
                            // earlier.
                            if( pDeal.DealInfo?.OffExchangeInfo?.TradeType != null )
                            {
                                if( pDeal.DealInfo.Price != null )
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.LstBlkPrc ] = DecimalToDouble( pDeal.DealInfo.Price );
                                }
                                if( pDeal.DealInfo?.Quantity != null )
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.LstBlkVol ] = DecimalToDouble( pDeal.DealInfo.Quantity );
                                }
                                if( pDeal.DealInfo?.ExecutionTimestampMillis is not null )
                                {
                                    // A cast to DateTime yields a time with unspecified kind,
                                    // measured from the Unix epoch.
                                    valueMaps[ marketId ][ WELSALIOFields.LstBlkTime ] = EpochMillisToDateTime( pDeal.DealInfo.ExecutionTimestampMillis );
                                }
                            }
                            else
                            {
                                if( pDeal.DealInfo.Price != null )
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.LastPrc ] = DecimalToDouble( pDeal.DealInfo.Price );
                                }
                                if( pDeal.DealInfo?.Quantity != null )
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.LastQty ] = DecimalToDouble( pDeal.DealInfo.Quantity );
                                }
                                if( pDeal.DealInfo?.ExecutionTimestampMillis is not null )
                                {
                                    valueMaps[ marketId ][ WELSALIOFields.LastDate ] = EpochMillisToDateTime( pDeal.DealInfo.ExecutionTimestampMillis );
                                }
                            }
                            // LastType is written only for off-exchange deals, so a later
                            // on-exchange deal leaves the earlier type in place.
                            if( pDeal.DealInfo?.OffExchangeInfo?.TradeType != null )
                            {
                                valueMaps[marketId][WELSALIOFields.LastType] = pDeal.DealInfo.OffExchangeInfo.TradeType;
                            }
                        }
                    }
                }
                if( ( mdEvent.Deals != null ) && ( mdEvent.Deals.PrivateDealSummaries != null ) && ( mdEvent.Deals.PrivateDealSummaries.Count > 0 ) )
                {
                    HashSet<int> changedPrivateDealMarketIDs = new HashSet<int>();

                    // HandleDeal keeps the private deals per market in the buy and sell
                    // dictionaries across events. Only markets whose stored deals changed are
                    // recomputed once the loop ends.
                    foreach( PrivateDealSummary pDS in mdEvent.Deals.PrivateDealSummaries )
                    {
                        if( pDS != null )
                        {
                            if( ( pDS.PrivateDealKey?.MarketKey != null ) && ( pDS.PublicDealInfo != null ) )
                            {
                                int marketId = pDS.PrivateDealKey.MarketKey.Id;
                                long sysId = pDS.PublicDealInfo.SystemId;
                                double price = DecimalToDouble( pDS.PublicDealInfo.Price );
                                double size = DecimalToDouble( pDS.PublicDealInfo.Quantity );
                                EvdaTia.DealStatus status = pDS.PublicDealInfo.Status;
                                // Only the buy side is checked when both sides are present, so a
                                // deal is counted at most once. It is counted only when the side
                                // is flagged Yes.
                                if (pDS.BuyPrivateDealSideSummary != null)
                                {
                                    if (pDS.BuyPrivateDealSideSummary.IsMyDeal == PrivateDealSideSummary.Types.MyDealType.Yes)
                                    {
                                        if (HandleDeal(marketId, sysId, price, size, status, false))
                                        {
                                            changedPrivateDealMarketIDs.Add(marketId);
                                        }
                                    }
                                }
                                else if (pDS.SellPrivateDealSideSummary != null)
                                {
                                    if (pDS.SellPrivateDealSideSummary.IsMyDeal == PrivateDealSideSummary.Types.MyDealType.Yes)
                                    {
                                        if (HandleDeal(marketId, sysId, price, size, status, true))
                                        {
                                            changedPrivateDealMarketIDs.Add(marketId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (changedPrivateDealMarketIDs.Count > 0)
                    {
                        foreach (int marketId in changedPrivateDealMarketIDs)
                        {
                            // The totals and averages are rebuilt from all stored deals for the
                            // market, not only those in this event.
                            CalculateAndStorePrivateDealFields(marketId, valueMaps);
                        }
                    }
                }
                if( ( mdEvent.MarketMetas != null ) && ( mdEvent.MarketMetas.Count > 0 ) )
                {
                    foreach( MarketMetadata mm in mdEvent.MarketMetas )
                    {
                        if( mm.MarketKey != null )
                        {
                            int marketId = mm.MarketKey.Id;
                            if( !valueMaps.ContainsKey( marketId ) )
                            {
                                valueMaps[ marketId ] = new Dictionary<WELSALIOField, object>();
                            }
                            if( mm.Dates != null && mm.Dates.ExpirationDate != null )
                            {
                                //take local DateTime and put it into Local Time value, if are expecting local conversion in future change this only
                                var dateTime  = EpochMillisToDateTime( mm.Dates.ExpirationDate.EpochTimeMillis );
                                // Building a new DateTime from the same ticks only changes the
                                // kind to Local; the clock time is not shifted. An expiry at 00:00
                                // from epoch millis stays 00:00, now labelled local.
                                valueMaps[ marketId ][ WELSALIOFields.MktExpDate ] = new DateTime(dateTime.Ticks, DateTimeKind.Local);
                            }
                        }
                    }
                }
                // Derivation pass. Each price is taken from the event map if present, otherwise
                // from the record's stored value, with NaN when neither is set. A market with no
                // record simply uses the event values.
                foreach( int marketKey in valueMaps.Keys )
                {
                    Dictionary<WELSALIOField, object> valueMap = valueMaps[ marketKey ];
                    WELSALIORecord record;
                    lock( myRecordsByMarketKey )
                    {
                        record = ( myRecordsByMarketKey.ContainsKey( marketKey ) ) ? myRecordsByMarketKey[ marketKey ] : null;
                    }
                    // A known underlying id marks an option; it decides below whether a missing
                    // previous settlement falls back to the received one.
                    int newUnderlyingId = valueMaps[ marketKey ].ContainsKey( WELSALIOFields.UnderlyingId ) ? (int)valueMaps[ marketKey ][ WELSALIOFields.UnderlyingId ]
                        : ( ( record != null )
                        ? record.ReadIntField( WELSALIOFields.UnderlyingId ) : int.MinValue );

                    double prevSettle = getDoubleValue( WELSALIOFields.PrevSettle, valueMap, record );
                    double recSettle = getDoubleValue( WELSALIOFields.RecSettle, valueMap, record );
                    double bstHitPrc = getDoubleValue( WELSALIOFields.BstHitPrc, valueMap, record );
                    double bstLiftPrc = getDoubleValue( WELSALIOFields.BstLiftPrc, valueMap, record );
                    double high = getDoubleValue( WELSALIOFields.High, valueMap, record );
                    double low = getDoubleValue( WELSALIOFields.Low, valueMap, record );
                    double lastPrc = getDoubleValue( WELSALIOFields.LastPrc, valueMap, record );
                    // Example: an option with no previous settlement and a received settlement of
                    // 4.2 uses 4.2 as prevSettle for the change figures below.
                    if( ( newUnderlyingId != int.MinValue ) && double.IsNaN( prevSettle ) )
                    {
                        prevSettle = recSettle;
                    }
                    // The average is recomputed only when a best price differs from the record's.
                    // With no record the comparison with null is true, and NaN never equals
                    // itself, so both cases recompute. Example: hit 99.5 and lift 100.5 give Avg
                    // 100. If either price is NaN, Avg is set to NaN.
                    if( ( bstHitPrc != record?.ReadDoubleField( WELSALIOFields.BstHitPrc ) ) ||
                        ( bstLiftPrc != record?.ReadDoubleField( WELSALIOFields.BstLiftPrc ) ) )
                    {
                        if( !double.IsNaN( bstHitPrc ) && !double.IsNaN( bstLiftPrc ) )
                        {
                            valueMap[ WELSALIOFields.Avg ] = ( bstHitPrc + bstLiftPrc ) / 2;
                        }
                        else
                        {
                            valueMap[ WELSALIOFields.Avg ] = double.NaN;
                        }
                    }
                    // The same rule applies to the midpoint of the session high and low: high 105
                    // and low 95 give 100.
                    if( ( high != record?.ReadDoubleField( WELSALIOFields.High ) ) ||
                        ( low != record?.ReadDoubleField( WELSALIOFields.Low ) ) )
                    {
                        if( !double.IsNaN( high ) && !double.IsNaN( low ) )
                        {
                            valueMap[ WELSALIOFields.Midpoint ] = ( high + low ) / 2;
                        }
                        else
                        {
                            valueMap[ WELSALIOFields.Midpoint ] = double.NaN;
                        }
                    }
                    // Example: last 102 and prevSettle 100 give Change 2 and ChangePerc 2 / 102 *
                    // 100 ≈ 1.96. The percentage is taken against the last price, and a last price
                    // of 0 gives NaN.
                    if( valueMap.ContainsKey( WELSALIOFields.LastPrc ) || valueMap.ContainsKey( WELSALIOFields.PrevSettle ) ||
                    ( newUnderlyingId != int.MinValue && valueMap.ContainsKey( WELSALIOFields.PrevSettle ) ) )
                    {
                        if( !double.IsNaN( prevSettle ) && !double.IsNaN( lastPrc ) )
                        {
                            valueMap[ WELSALIOFields.Change ] = lastPrc - prevSettle;
                            valueMap[ WELSALIOFields.ChangePerc ] = ( lastPrc == 0 ) ? double.NaN : (double)valueMap[ WELSALIOFields.Change ] / lastPrc * 100;
                        }
                    }
                    // The same calculation against the received settlement feeds ChangeRecSet and
                    // ChangePercRecSet.
                    if( valueMap.ContainsKey( WELSALIOFields.LastPrc ) || valueMap.ContainsKey( WELSALIOFields.RecSettle ) )
                    {
                        if( !double.IsNaN( recSettle ) && !double.IsNaN( lastPrc ) )
                        {
                            valueMap[ WELSALIOFields.ChangeRecSet ] = lastPrc - recSettle;
                            valueMap[ WELSALIOFields.ChangePercRecSet ] = ( lastPrc == 0 ) ? double.NaN : (double)valueMap[ WELSALIOFields.ChangeRecSet ] / lastPrc * 100;
                        }
                    }
                    // An explicit NaN in this event overrides anything computed above and clears
                    // the matching change fields.
                    if( valueMap.ContainsKey( WELSALIOFields.LastPrc ) && double.IsNaN( (double)valueMap[ WELSALIOFields.LastPrc ] ) )
                    {
                        valueMap[ WELSALIOFields.Change ] = double.NaN;
                        valueMap[ WELSALIOFields.ChangePerc ] = double.NaN;
                        valueMap[ WELSALIOFields.ChangeRecSet ] = double.NaN;
                        valueMap[ WELSALIOFields.ChangePercRecSet ] = double.NaN;
                    }
                    if( valueMap.ContainsKey( WELSALIOFields.PrevSettle ) && double.IsNaN( (double)valueMap[ WELSALIOFields.PrevSettle ] ) )
                    {
                        valueMap[ WELSALIOFields.Change ] = double.NaN;
                        valueMap[ WELSALIOFields.ChangePerc ] = double.NaN;
                    }
                    if( valueMap.ContainsKey( WELSALIOFields.RecSettle ) && double.IsNaN( (double)valueMap[ WELSALIOFields.RecSettle ] ) )
                    {
                        valueMap[ WELSALIOFields.ChangeRecSet ] = double.NaN;
                        valueMap[ WELSALIOFields.ChangePercRecSet ] = double.NaN;
                    }
                    // Missing or unset volumes count as 0 here, so Vol 300 with no block volume
                    // gives Volume 300, and Vol 300 with BlkVol 50 gives 350. The total is written
                    // only when either part differs from the record.
                    int Vol = getIntValue( WELSALIOFields.Vol, valueMap, record );
                    int BlkVol = getIntValue( WELSALIOFields.BlkVol, valueMap, record );
                    if( ( Vol != record?.ReadIntField( WELSALIOFields.Vol ) ) ||
                        ( BlkVol != record?.ReadIntField( WELSALIOFields.BlkVol ) ) )
                    {
                        valueMap[ WELSALIOFields.Volume ] = Vol + BlkVol;
                    }
                }
                // Maps for markets with no record are dropped here. SetValues runs for all markets
                // while the record lock is held.
                if( valueMaps.Keys.Count > 0 )
                {
                    lock( myRecordsByMarketKey )
                    {
                        foreach( int marketKey in valueMaps.Keys )
                        {
                            if( myRecordsByMarketKey.ContainsKey( marketKey ) )
                            {
                                myRecordsByMarketKey[ marketKey ].SetValues( valueMaps[ marketKey ], fromSnapshot.Contains( marketKey ) );
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// One private deal as stored per market and system id; only Price and Size are used in the
        /// totals.
        /// </summary>
        private class DealData
        {
            public int MKey;
            public long SysID;
            public double Price;
            public double Size;

            public DealData( int mKey, long sysId, double price, double size )
            {
                MKey = mKey;
                SysID = sysId;
                Price = price;
                Size = size;
            }
        }
        /// <summary>
        /// Per market key, the private buy (and, below, sell) deals by system id. These persist
        /// across events and are not cleared on disconnect.
        /// </summary>
        Dictionary<int, Dictionary<long, DealData>> myPrivateBuyDealsByMKey = new Dictionary<int, Dictionary<long, DealData>>();
        Dictionary<int, Dictionary<long, DealData>> myPrivateSellDealsByMKey = new Dictionary<int, Dictionary<long, DealData>>();
        /// <summary>
        /// Handle storing a deal
        /// </summary>
        /// <param name="mKey"></param>
        /// <param name="sysID"></param>
        /// <param name="price"></param>
        /// <param name="size"></param>
        /// <param name="status"></param>
        /// <param name="isSell"></param>
        /// <returns></returns>
        private bool HandleDeal( int mKey, long sysID, double price, double size, EvdaTia.DealStatus status, bool isSell )
        {
            // A cancelled deal is removed and returns true only if it was stored. Any other status
            // adds the deal or replaces the one with the same system id and always returns true,
            // even if nothing changed. Example: deal 77 for market 5 arrives as 10 @ 100, then
            // again as 12 @ 101; the stored entry becomes 12 @ 101.
            Dictionary<int, Dictionary<long, DealData>> map = isSell ? myPrivateSellDealsByMKey : myPrivateBuyDealsByMKey;
            if( status == DealStatus.Cancelled )
            {
                if( map.ContainsKey( mKey ) )
                {
                    DealData oldData = ( map[ mKey ].ContainsKey( sysID ) ) ? map[ mKey ][ sysID ] : null;
                    if( oldData != null )
                    {
                        map[ mKey ].Remove( sysID );
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if( !map.ContainsKey( mKey ) )
                {
                    map[ mKey ] = new Dictionary<long, DealData>();
                }
                DealData data = new DealData( mKey, sysID, price, size );
                map[ mKey ][ sysID ] = data;
                return true;
            }
        }
        /// <summary>
        /// Calculate MyBWAP and MySWAP from the deals received
        /// </summary>
        /// <param name="mKey"></param>
        /// <param name="valueMaps"></param>
        private void CalculateAndStorePrivateDealFields( int mKey, Dictionary<int, Dictionary<WELSALIOField, object>> valueMaps )
        {
            // Adds a map when the market had no other data in this event, so the private deal
            // fields still reach the record.
            if( !valueMaps.ContainsKey( mKey ) )
            {
                valueMaps[ mKey ] = new Dictionary<WELSALIOField, object>();
            }
            Dictionary<WELSALIOField, object> valueMap = valueMaps[ mKey ];

            double myBoughtTotalVol = 0;
            double buyPriceTotal = 0;
            if( myPrivateBuyDealsByMKey.ContainsKey( mKey ) && myPrivateBuyDealsByMKey[ mKey ].Count > 0 )
            {
                foreach( DealData data in myPrivateBuyDealsByMKey[ mKey ].Values )
                {
                    myBoughtTotalVol += data.Size;
                    buyPriceTotal += ( data.Price * data.Size );

                }
            }
            double mySoldTotalVol = 0;
            double sellPriceTotal = 0;
            if( myPrivateSellDealsByMKey.ContainsKey( mKey ) && myPrivateSellDealsByMKey[ mKey ].Count > 0 )
            {
                foreach( DealData data in myPrivateSellDealsByMKey[ mKey ].Values )
                {
                    mySoldTotalVol += data.Size;
                    sellPriceTotal += ( data.Price * data.Size );

                }
            }
            // Example: buys of 10 @ 100 and 30 @ 104 give TotBought 40 and MyBWAP (1000 + 3120) /
            // 40 = 103. With no sells, TotSold and MySWAP are 0 and NetPos is 40. A side with no
            // volume reports 0, not NaN.
            valueMap[ WELSALIOFields.TotBought ] = myBoughtTotalVol;
            valueMap[ WELSALIOFields.TotSold ] = mySoldTotalVol;
            valueMap[ WELSALIOFields.NetPos ] = myBoughtTotalVol - mySoldTotalVol;
            valueMap[ WELSALIOFields.MyBWAP ] = ( myBoughtTotalVol > 0 ) ? buyPriceTotal / myBoughtTotalVol : 0;
            valueMap[ WELSALIOFields.MySWAP ] = ( mySoldTotalVol > 0 ) ? sellPriceTotal / mySoldTotalVol : 0;

        }

        private double getDoubleValue( WELSALIOField fld, Dictionary<WELSALIOField, object> map, WELSALIORecord rec )
        {
            // The event map is checked first, then the record. Null, a non-double value or NaN all
            // come back as NaN, so callers test one sentinel only.
            object result = ( !map.ContainsKey( fld ) ) ? rec?.ReadDoubleField( fld ) : map[ fld ];
            if( ( result == null ) || ( result is not double ) || ( double.IsNaN( (double)result ) ) )
            {
                return double.NaN;
            }
            else
            {
                return (double)result;
            }
        }

        private int getIntValue( WELSALIOField fld, Dictionary<WELSALIOField, object> map, WELSALIORecord rec )
        {
            // Null, a non-int value or the int.MinValue "unset" marker all read as 0, which lets
            // volumes be added without further checks.
            object result = ( !map.ContainsKey( fld ) ) ? rec?.ReadIntField( fld ) : map[ fld ];
            if( ( result == null ) || ( result is not int ) || ( ( (int)result ) == int.MinValue ) )
            {
                return 0;
            }
            else return (int)result;
        }

        internal static DateTime EpochMillisToDateTime( long epochMillis )
        {
            // Whole milliseconds since the Unix epoch; 1,500 gives the epoch plus 1.5 seconds. The
            // kind is unspecified.
            return new DateTime( 1970, 1, 1 ) + TimeSpan.FromMilliseconds( epochMillis );
        }

        internal static double DecimalToDouble( DecimalValue d )
        {
            if( d == null ) { return double.NaN; }
            else
            {
                // The value is Base divided by ten to the power of Exponent, so Base 12345 with
                // Exponent 2 gives 123.45. A null value gives NaN, which the field rules above
                // treat as missing.
                return d.Base / Math.Pow( 10, d.Exponent );
            }
        }

        private void connection_ProcessReferenceDataEvent( ReferenceDataEvent rdEvent )
        {
            // Definitions are stored whatever request id carried them, and myRefDataRequests is
            // not consulted. An event with no client request ids is ignored entirely.
            if( rdEvent.ClientRequestIds.Count > 0 )
            {
                foreach( long interestId in rdEvent.ClientRequestIds )
                {
                    if( rdEvent.Defs != null )
                    {
                        if( ( rdEvent.Defs.ProductDefs != null ) &&
                            ( rdEvent.Defs.ProductDefs.Count > 0 ) )
                        {
                            foreach( ProductDefinition pd in rdEvent.Defs.ProductDefs )
                            {
                                myProductById[ pd.Id ] = pd;
                                // A product is blocked if its market type is not in the viewable
                                // set at the moment its definition arrives. A later market type
                                // access response does not unblock it.
                                if( !myViewableMarketTypes.Contains( pd.MarketTypeId ) && ( !myBlockedProductIds.Contains( pd.Id ) ) )
                                {
                                    myBlockedProductIds.Add( pd.Id );
                                }
                            }
                        }
                        if( ( rdEvent.Defs.HubDefs != null ) &&
                            ( rdEvent.Defs.HubDefs.Count > 0 ) )
                        {
                            foreach( HubDefinition hd in rdEvent.Defs.HubDefs )
                            {
                                myHubById[ hd.Id ] = hd;
                            }
                        }
                        if( ( rdEvent.Defs.StripDefs != null ) &&
                            ( rdEvent.Defs.StripDefs.Count > 0 ) )
                        {
                            foreach( StripDefinition sd in rdEvent.Defs.StripDefs )
                            {
                                myStripById[ sd.Id ] = sd;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs through MessageQueuePoster for products whose data was already known when
        /// requested. Each record whose ProductId is in the set gets ReferenceDataReceived, called
        /// directly here, with its blocked flag.
        /// </summary>
        private void notifyReferenceDataReceived( HashSet<int> productIds )
        {
            List<WELSALIORecord> records;
            lock( myRecordsByMarketKey )
            {
                lock( myRecordsByWebIceName )
                {
                    records = new List<WELSALIORecord>( myRecordsByMarketKey.Values.Union( myRecordsByWebIceName.Values ) );
                }
            }
            foreach( WELSALIORecord record in records )
            {
                int productId = record.ReadIntField( WELSALIOFields.ProductId );
                if( ( productId != int.MinValue ) && productIds.Contains( productId ) )
                {
                    record.ReferenceDataReceived( false, myBlockedProductIds.Contains( productId ) );
                }
            }
        }
        #endregion

        // records indexed by their market key
        private Dictionary<int, WELSALIORecord> myRecordsByMarketKey = new Dictionary<int, WELSALIORecord>();

        // we also support records/delegates which use the webice symbology
        private Dictionary<string, WELSALIORecordMidResolverProxy> myRecordsByWebIceName =
            new Dictionary<string, WELSALIORecordMidResolverProxy>( StringComparer.OrdinalIgnoreCase );

        // This is a counter that is incremented for each market data subscription
        // we make, to get a unique identifier.
        private long myNextMarketDataInterestId = 1;
        // This is a counter that is incremented for each symbol mapping subscription
        // that we make; the event we get back from WELSALIO does include this number.
        private long myNextMappingId = 1;
        // This is a counter that is incremented for each reference data subscription.
        private long myNextReferenceDataId = 1;
        // If we have a list of WebIceSymbols we want to MarketKeys for
        // once things get going, we want to collect the symbols that are
        // pending; store them here

        // We also keep a list of mapping requests which we've sent out, but haven't
        // got a response back for; indexed by their clientId which we send in the request,
        // which comes back with the mapping response.

        Dictionary<long, List<string>> myMappingRequests = new Dictionary<long, List<string>>();
        /// <summary>
        /// WebIce symbols waiting for the next mapping batch. The time below is the moment the set
        /// last went from empty to one entry, and DateTime.MinValue after a flush.
        /// </summary>
        HashSet<string> myPendingMappingRequests = new HashSet<string>();
        DateTime myFirstMappingRequestTime = DateTime.MinValue;

        // Once things start up, we need to maintain a mapping between the marketKeys
        // for which we want data and the subscription num per ClientId
        // like with the mapping, we track this in case we get an event back for
        // which we don't have the corresponding marketKey.
        Dictionary<long, List<int>> myMarketDataSubscriptions = new Dictionary<long, List<int>>();
        // We need the opposite mapping, so we can respond to a marketKey data release
        Dictionary<int, long> myInterestIdByMarketId = new Dictionary<int, long>();

        /// <summary>
        /// Market keys waiting to be subscribed in the next batch; the time below marks when the
        /// oldest was queued.
        /// </summary>
        HashSet<int> myPendingDataRequests = new HashSet<int>();
        DateTime myFirstDataRequestTime = DateTime.MinValue;

        /// <summary>
        /// Reference interest id to the products it asked for. An entry is removed when its
        /// completion arrives, and all entries are cleared on disconnect.
        /// </summary>
        Dictionary<long, List<int>> myRefDataRequests = new Dictionary<long, List<int>>();
        HashSet<int> myPendingRefDataRequests = new HashSet<int>();
        DateTime myFirstRefDataRequestTime = DateTime.MinValue;

        /// <summary>
        /// Subscribed market keys waiting to be released; these are flushed after 500 ms rather
        /// than 300 ms.
        /// </summary>
        HashSet<int> myPendingDataReleases = new HashSet<int>();
        DateTime myFirstDataReleaseTime = DateTime.MinValue;

        // Map productIDs to product objects
        Dictionary<int, ProductDefinition> myProductById = new Dictionary<int, ProductDefinition>();
        // Map hubIDs to hub objects
        Dictionary<int, HubDefinition> myHubById = new Dictionary<int, HubDefinition>();
        // Map stripIDs to strip objects
        Dictionary<int, StripDefinition> myStripById = new Dictionary<int, StripDefinition>();
        // Map strategyIDs to strategy objects
        Dictionary<int, StrategyTypeDefinition> myStrategyById = new Dictionary<int, StrategyTypeDefinition>();
        // Map marketIDs to strip objects
        Dictionary<int, StripDefinition> myStripByMarketId = new Dictionary<int, StripDefinition>();

        // Market types the user may view; products of other market types are blocked
        HashSet<int> myViewableMarketTypes = new HashSet<int>();
        // accumulate the list of products that are blocked
        HashSet<int> myBlockedProductIds = new HashSet<int>();

        // Keep track of any interests (subscriptions) which were require to 'reset' after an error
        HashSet<long> myErroredInterestIds = new HashSet<long>();

        // product ids for which reference data has been received
        HashSet<int> myReceivedReferenceDataProductIds = new HashSet<int>();
        /// <summary>
        /// The single connection owned by this object; it is null after Dispose.
        /// </summary>
        WELSALIOConnection myConnection;

        // Usage tracking
        System.Timers.Timer myUTAggregationTimer;
        /// <summary>
        /// Guards both usage-tracking sets and the lazy start of the aggregation timer.
        /// </summary>
        private object myUTLock = new object();
        /// <summary>
        /// Ids are "webIce:eSignal:marketKey" strings compared ignoring case, so repeated accesses
        /// within one second count once.
        /// </summary>
        HashSet<string> myUTLiveRecords = new HashSet<string>( StringComparer.OrdinalIgnoreCase );
        HashSet<string> myUTSnapshotRecords = new HashSet<string>( StringComparer.OrdinalIgnoreCase );

        /// <summary>
        /// There are a number of time our we perform time
        /// based actions.  These don't need to be extremely accurate,
        /// so we can query on the 0.1 sec level
        /// </summary>
        private System.Timers.Timer myTimedActionsTimer;

        /// <summary>
        /// Property: AllFields
        /// </summary>
        public IITDSField[] AllFields
        {
            get
            {
                // Built once by reflection from every public static WELSALIOField field on
                // WELSALIOFields and cached in a static, so all instances share it.
                if( ourAllFields == null )
                {
                    ourAllFields = typeof(WELSALIOFields).GetFields( BindingFlags.Public | BindingFlags.Static )
                    .Where( x => x.FieldType == typeof( WELSALIOField ) )
                    .Select( x => ( x.GetValue( null ) as IITDSField ) ).ToArray();
                }
                return ourAllFields;
            }
        }
        /// <summary>
        /// the monstrous static list of everything we know about
        /// </summary>
        private static IITDSField[] ourAllFields;

        private static Dictionary<string, WELSALIOField> ourFieldsByWebICEName;

        /// <summary>
        /// Finds a field by WebICE name, ignoring case, because both the stored keys and the lookup
        /// key are upper-cased invariantly. An unknown name returns null. If two fields share a
        /// name, the later one read wins.
        /// </summary>
        public WELSALIOField GetFieldByWebICEName( string name )
        {
            // we're going to cache this list to save some time
            if( ourFieldsByWebICEName == null )
            {
                ourFieldsByWebICEName = new Dictionary<string, WELSALIOField>();
                foreach( IITDSField fld in AllFields )
                {
                    ourFieldsByWebICEName[ fld.WebICEName.ToUpperInvariant() ] = fld as WELSALIOField;
                }
            }
            string wiKey = name.ToUpperInvariant();
            if( ourFieldsByWebICEName.ContainsKey( wiKey ) )
            {
                return ourFieldsByWebICEName[ wiKey ];
            }
            else
            {
                return null;
            }
        }

        public IITDSField[] AllRecordMappableFields
        {
            get
            {
                if( ourMappableFields == null )
                {
                    // The same field list without those marked OnlyWebICE; it is cached statically
                    // like AllFields.
                    ourMappableFields = AllFields.Where( x => !x.OnlyWebICE ).ToArray();
                }
                return ourMappableFields;
            }
        }
        private static IITDSField[] ourMappableFields;

        /// <summary>
        /// accumulate a record access for later UT
        /// </summary>
        /// <param name="webIcesymbol"></param>
        /// <param name="eSignalSymbol"></param>
        /// <param name="marketKey"></param>
        /// <param name="isSnapshot"></param>
        public void DoRecordUsageTracking( string webIcesymbol, string eSignalSymbol, int marketKey, bool isSnapshot )
        {
            // The aggregation timer is started lazily on the first access. Example: ("ABC", "XYZ",
            // 42) is stored as "ABC:XYZ:42" in the snapshot or live set.
            lock( myUTLock )
            {
                startUTAggregationTimer();
                string id = webIcesymbol + ':' + eSignalSymbol + ':' + marketKey;
                if( isSnapshot )
                {
                    myUTSnapshotRecords.Add( id );
                }
                else
                {
                    myUTLiveRecords.Add( id );
                }
            }
        }

        /// <summary>
        /// A one-second timer that runs until Dispose stops it; a second start while it exists does
        /// nothing.
        /// </summary>
        private void startUTAggregationTimer()
        {
            if( myUTAggregationTimer != null ) { return; }
            myUTAggregationTimer = new System.Timers.Timer( 1000 );
            myUTAggregationTimer.Elapsed += new System.Timers.ElapsedEventHandler( onUTAggregationTimer_Tick );
            myUTAggregationTimer.Start();
        }

        private void stopUTAggregationTimer()
        {
            if( myUTAggregationTimer == null ) { return; }
            myUTAggregationTimer.Stop();
            myUTAggregationTimer.Dispose();
            myUTAggregationTimer = null;
        }

        private void onUTAggregationTimer_Tick( object sender, ElapsedEventArgs e )
        {
            List<string> liveRecords = null;
            List<string> snapshotRecords = null;
            // The sets are swapped out under the lock and reported after it is released, so slow
            // logging does not hold up callers of DoRecordUsageTracking.
            lock( myUTLock )
            {
                // Collate the live records
                if( myUTLiveRecords.Count > 0 )
                {
                    liveRecords = myUTLiveRecords.ToList();
                    myUTLiveRecords.Clear();
                }
                // Collate the snapshot records
                if( myUTSnapshotRecords.Count > 0 )
                {
                    snapshotRecords = myUTSnapshotRecords.ToList();
                    myUTSnapshotRecords.Clear();
                }
            }

            // Collate usage for the live records
            if( ( liveRecords != null ) && ( liveRecords.Count > 0 ) )
            {
                DoRecordAggregatedUsageTracking( liveRecords, "GetWELSALIOData", false );
            }
            // Collate usage for the snapshot records
            if( ( snapshotRecords != null ) && ( snapshotRecords.Count > 0 ) )
            {
                DoRecordAggregatedUsageTracking( snapshotRecords, "GetWELSALIOData", true );
            }
        }

        /// <summary>
        /// Any exception from the collector is swallowed, so a failure in usage tracking never
        /// reaches the timer thread or the caller.
        /// </summary>
        public void DoRecordAggregatedUsageTracking( List<string> symbols, string method, bool isSnapshot )
        {
            try
            {
                DataCollector.Instance.AddLogEntry( new WELSALIOUsageTrackingEntry( symbols, method, isSnapshot ) );
            }
            catch( Exception )
            {
                // usage tracking failures are ignored
            }
        }
    }

}
