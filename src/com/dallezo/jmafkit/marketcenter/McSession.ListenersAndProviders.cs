/*
 * Part of the session class that fans server events out to registered listeners, keeps the
 * listener and provider registries, builds binary request packets and moves the session between
 * connection states. Each Notify method walks myCommunicationEventsListeners in order and logs,
 * rather than rethrows, any listener exception. Request methods write a tag byte followed by
 * Pascal-style strings and numbers into a memory stream, then hand the bytes to
 * SendPacketToServer, which sends only while the session is in CommunicationState. Connection
 * routing, forced reconnects and connection-type cycling all replace mySessionState. Mapping,
 * futures chain and fundamentals providers are created on first request and cached for reuse, and
 * every time series request ends in one TimeSeriesParameters object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanriLia.NetworkDataHandlers;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using RenviRio;
using com.dallezo.jmaf;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.charts.timetemplate;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.util;
using com.dallezo.marketcenter.factset;
using com.dallezo.util;
using SynchronizedTimerListener = com.dallezo.util.SynchronizedTimerListener;
namespace com.dallezo.jmafkit.marketcenter
{
    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession, SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession, ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener, FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession
    {
        private void NotifyListenersOptionInfo(string symbol, OptionInfo[] optionInfo)
        {
            // Count is read again on each pass, so a listener added during the loop is also called
            // in this round. Listeners run in the order they were added.
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    // An exception thrown by one listener is caught and logged below, so the
                    // remaining listeners still get the event. The same pattern is used by every
                    // Notify method in this class.
                    listener.OnOptionInfo(symbol, optionInfo);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Sends the option list for a root symbol to each listener in order, logging any listener
        /// exception so the rest are still called.
        /// </summary>
        private void NotifyListenersOptionList(string rootSymbol, OptionData[] optionList)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnOptionList(rootSymbol, optionList);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// The type and hasMoreData values are passed through untouched, so a listener can tell
        /// when the last part of a chain has arrived.
        /// </summary>
        private void NotifyListenersOptionChain(string symbol, int type, OptionData[] optionList, bool hasMoreData)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnOptionChain(symbol, type, optionList, hasMoreData);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Same fan-out as the option chain. hasMoreData lets a listener keep collecting futures
        /// until the final part is delivered.
        /// </summary>
        private void NotifyListenersFuturesChain(string symbol, FuturesChainItem[] futures, bool hasMoreData)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnFuturesChain(symbol, futures, hasMoreData);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Delivers one part of a symbol list response, with the request type and continuation flag
        /// passed through unchanged.
        /// </summary>
        private void NotifyListenersSymbolList(string symbol, string[] symbols, int type, bool hasMoreData)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnSymbolList(symbol, symbols, type, hasMoreData);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Unlike the other Notify methods this one is public and virtual, so subclasses or other
        /// classes can push depth updates through it.
        /// </summary>
        public virtual void NotifyListenersMarketDepth(string symbol, MarketDepthData mdData, byte action, byte mdID)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    // The listener signature takes mdID before mdData, which is a different order
                    // from this method's own parameters.
                    listener.OnMarketDepth(symbol, mdID, mdData, action);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Reports a depth error for one symbol and depth id to every listener, logging any
        /// listener exception.
        /// </summary>
        private void NotifyListenersMarketDepthError(string symbol, byte mdID, string errorMessage)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnMarketDepthError(symbol, mdID, errorMessage);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Tells every listener that the depth for this symbol and id is reset, logging any
        /// listener exception.
        /// </summary>
        private void NotifyListenersMarketDepthReset(string symbol, byte mdID)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnMarketDepthReset(symbol, mdID);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Forwards the server time beacon value unchanged to every listener.
        /// </summary>
        private void NotifyListenersOnTimeBeacon(System.DateTime dateTime)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnTimeBeacon(dateTime);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// The alias, its timestamp and the root and mandatory flags are passed to each listener
        /// exactly as received.
        /// </summary>
        private void NotifyAliasInfoListeners(string requestedSymbol, string aliasSymbol, System.DateTime timeStamp, bool isRoot, bool isMandatory)
        {
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnAliasInfoReceived(requestedSymbol, aliasSymbol, timeStamp, isRoot, isMandatory);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        private void NotifyListenersFileDataReceived(int clientData, byte[] data)
        {
            // data.Length is read for the log line before any listener runs, so a null data array
            // throws here and no listener is called.
            logger.info("File received, id=" + clientData.ToString() + ", length=" + data.Length.ToString());
            for (int i = 0; i < myCommunicationEventsListeners.Count; i++)
            {
                CommunicationEventsListener listener = myCommunicationEventsListeners[i];
                try
                {
                    listener.OnFileDataReceived(clientData, data);
                }
                catch (System.Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        private void NotifyListenersOnFlexDataDictionaries(int clientData, string jsonResponse)
        {
        }

        /// <summary>
        /// A listener added twice is stored twice and gets each event twice, because nothing checks
        /// the list first.
        /// </summary>
        internal virtual void AddCommunicationEventsListener(CommunicationEventsListener listener)
        {
            CommonUtility.Param.Check(listener != null);
            myCommunicationEventsListeners.Add(listener);
            // Record adapters are also indexed by SymbolName, so record events for one symbol can
            // reach only its adapters without scanning every listener.
            RecordEventsAdapter adapter = listener as RecordEventsAdapter;
            if (adapter != null)
            {
                List<RecordEventsAdapter> adapters = null;
                // The first adapter for a symbol creates that symbol's list. Later adapters for
                // the same symbol are appended to it.
                if (myRecordListeners.ContainsKey(adapter.SymbolName))
                {
                    adapters = myRecordListeners[adapter.SymbolName];
                }
                else
                {
                    adapters = new List<RecordEventsAdapter>();
                    myRecordListeners[adapter.SymbolName] = adapters;
                }
                adapters.Add(adapter);
            }
        }

        internal virtual void RemoveCommunicationEventsListener(CommunicationEventsListener listener)
        {
            // Null or unknown listeners are ignored quietly, so the parameter checks that follow
            // can never fail.
            if (listener == null || !myCommunicationEventsListeners.Contains(listener))
            {
                return;
            }
            CommonUtility.Param.Check(listener != null);
            CommonUtility.Param.Check(myCommunicationEventsListeners.Contains(listener));
            // List.Remove takes out only the first occurrence, so a listener added twice needs two
            // calls to be fully removed.
            myCommunicationEventsListeners.Remove(listener);
            RecordEventsAdapter adapter = listener as RecordEventsAdapter;
            if (adapter != null && myRecordListeners.ContainsKey(adapter.SymbolName))
            {
                List<RecordEventsAdapter> adapters = myRecordListeners[adapter.SymbolName];
                CommonUtility.Param.Check(adapters.Contains(adapter));
                adapters.Remove(adapter);
                // An empty per-symbol list is dropped, so myRecordListeners only ever holds
                // symbols that still have at least one adapter.
                if (adapters.Count == 0)
                {
                    myRecordListeners.Remove(adapter.SymbolName);
                }
            }
        }

        /// <summary>
        /// Called with the routing answer. It fixes the port at 443 and sets connection type 5
        /// before switching to a new CommunicationState.
        /// </summary>
        internal void OnCMRoutingReceived(string address, string protocols)
        {
            myAddress = address;
            myPort = 443;
            // A comma separated protocol string becomes an array of entries. A null string leaves
            // the field null.
            myConnDfltProtocols = protocols?.Split(',');
            myCurrentConnectionType = 5;
            SetSessionState(new CommunicationState(this));
        }

        internal void OnCMRoutingFailed(string errorMessage)
        {
            // The routing error is recorded as a connection problem, then the session waits in
            // WaitBetweenConnectionsState with the value 15 before its next attempt.
            connectionWatcher.RegisterConnectionProblem(new System.Exception(errorMessage), false);
            SetSessionState(new WaitBetweenConnectionsState(this, 15));
        }

        internal virtual void SendPacketToServer(byte[] packet)
        {
            // Packets are dropped without any error when the session is in any other state, for
            // example while waiting between connections.
            CommunicationState communicationState = mySessionState as CommunicationState;
            if (communicationState != null)
            {
                communicationState.SendPacket(packet);
            }
        }

        internal virtual void OnQuoteUnsubscribe(string symbol, bool delayed)
        {
        }

        internal virtual void SendFileRequest(int clientData, string fileName)
        {
            logger.info("Requesting file " + fileName + ", cid=" + clientData.ToString());
            // clientData is the key for a pending request. A second request with the same id is
            // logged and skipped, even when the file name differs.
            if (myPendingFileRequests.ContainsKey(clientData))
            {
                logger.info("Ignoring duplicate file request for file " + fileName + ", cid = " + clientData.ToString());
                return;
            }
            // The SegmentedFile is registered before the request goes out, so it already exists
            // whenever the response for this id arrives.
            myPendingFileRequests[clientData] = new SegmentedFile(this);
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            ((System.IO.BinaryWriter)@out).Write((byte)58); //Tag
            @out.Write(clientData);
            IOHelpers.writeByteEncodedPascalString(@out, fileName);
            SendPacketToServer(baos.ToArray());
            baos.Close();
            baos.Dispose();
        }

        public virtual int NextTimeSalesSequenceNumber
        {
            get
            {
                // The lock makes concurrent reads get different numbers. Each read moves the
                // counter down by one and returns the new value, so a counter at 0 yields -1, then
                // -2.
                lock (this)
                {
                    return --myInternalTimeSalesSequenceNumber;
                }
            }
        }

        public virtual void RegisterProvider(AdditionalRecordFieldValuesProvider provider)
        {
            // Removing and adding again moves a provider that is already registered to the end of
            // the list instead of storing it twice.
            if (myAdditionalRecordFieldValuesProviders.Contains(provider))
            {
                myAdditionalRecordFieldValuesProviders.Remove(provider);
            }
            myAdditionalRecordFieldValuesProviders.Add(provider);
            foreach (ActiveField field in provider.AllProvidedFields)
            {
                // A field offered by several providers maps to whichever of them registered last.
                myFieldToProviderMap[field] = provider;
            }
        }

        public virtual void UnregisterProvider(AdditionalRecordFieldValuesProvider provider)
        {
            myAdditionalRecordFieldValuesProviders.Remove(provider);
            // The map entry for each of this provider's fields is removed even if another provider
            // registered the same field afterwards.
            foreach (ActiveField field in provider.AllProvidedFields)
            {
                myFieldToProviderMap.Remove(field);
            }
        }

        public virtual void DisposeProviders()
        {
            // Loops over a copy, because UnregisterProvider changes
            // myAdditionalRecordFieldValuesProviders during the loop. Each provider is
            // unregistered before it is disposed.
            foreach (AdditionalRecordFieldValuesProvider provider in new List<AdditionalRecordFieldValuesProvider>(myAdditionalRecordFieldValuesProviders))
            {
                UnregisterProvider(provider);
                provider.Dispose();
            }
        }

        public virtual AdditionalRecordFieldValuesProvider FindProviderFor(System.Type providerClass)
        {
            foreach (AdditionalRecordFieldValuesProvider provider in myAdditionalRecordFieldValuesProviders)
            {
                // Matches the exact runtime type only, so a subclass of providerClass does not
                // match. The first match in registration order is returned.
                if (provider.GetType() == providerClass)
                {
                    return provider;
                }
            }
            return null;
        }

        public virtual AdditionalRecordFieldValuesProvider FindProviderFor(ActiveField @field)
        {
            // FactSet fields always go to myFactSetProvider without using myFieldToProviderMap.
            // All other fields are looked up by the field map indexer.
            if (@field is FactSetField)
            {
                return myFactSetProvider;
            }
            return myFieldToProviderMap[@field];
        }

        public virtual bool IsProvided(ActiveField @field)
        {
            // Only the field map is checked here, so a FactSetField counts as provided only if a
            // registered provider also claims it.
            return myFieldToProviderMap.ContainsKey(@field);
        }

        public virtual void AnnounceDispose(string symbol, ActiveRecordListener listener, bool isSnapshot)
        {
            // Every registered provider hears about the disposal, whichever fields it supplies.
            foreach (AdditionalRecordFieldValuesProvider provider in myAdditionalRecordFieldValuesProviders)
            {
                provider.AnnounceDispose(symbol, listener, isSnapshot);
            }
        }

        public virtual void ForceReconnect()
        {
            // The lock keeps the state check and the state replacement atomic with respect to
            // other code that locks this session.
            lock (this)
            {
                logger.info("FORCE RECONNECT! (SessionState: " + mySessionState?.ToString() + ")");
                WaitBetweenConnectionsState waitState = mySessionState as WaitBetweenConnectionsState;
                if (waitState != null)
                {
                    // While the session is waiting between connections, the wait timer's tick is
                    // run at once, so the next connection attempt starts without waiting out the
                    // delay.
                    waitState.OnTimerTick();
                    return;
                }
                if (!(mySessionState is CommunicationState))
                {
                    // Assigned straight to the field rather than through SetSessionState, so this
                    // change does not produce the "New session state" log line.
                    mySessionState = new CommunicationState(this);
                }
            }
        }

        private void IncCurrentConnectionType()
        {
            // 5 is the fallback when the current type is missing from CONNECTION_TYPE_ORDER or is
            // its last entry.
            int next = 5;
            for (int i = 0; i < CONNECTION_TYPE_ORDER.Length; i++)
            {
                // A match is used only when another entry follows it. Otherwise the loop ends and
                // next stays 5.
                if (CONNECTION_TYPE_ORDER[i] == myCurrentConnectionType && i < CONNECTION_TYPE_ORDER.Length - 1)
                {
                    next = CONNECTION_TYPE_ORDER[i + 1];
                    break;
                }
            }
            myCurrentConnectionType = next;
        }
        
        /// <summary>This method change the active connection.</summary>
        /// <returns>true if the method was able to change the connection type, false it there is no other valid connection</returns>
        public virtual bool ChangeConnectionType()
        {
            // Cycling happens only when myConnectionType is -1. For any other value the method
            // returns false and leaves the current type alone.
            if (myConnectionType == -1)
            {
                IncCurrentConnectionType();
                // Any value above 4, including the fallback 5, wraps to the first entry of
                // CONNECTION_TYPE_ORDER. The last type in the order therefore leads back to the
                // first.
                if (myCurrentConnectionType > 4)
                {
                    myCurrentConnectionType = CONNECTION_TYPE_ORDER[0];
                }
                // A type whose address is an empty string is skipped by trying the next type. A
                // null address does not match "".Equals, so that type is kept.
                if ((myCurrentConnectionType == 0 && "".Equals(myAddress)) || (myCurrentConnectionType == 1 && "".Equals(myAltAddress)) || (myCurrentConnectionType == 3 && "".Equals(mySSLAddress)) || (myCurrentConnectionType == 4 && "".Equals(myBCastAddress)) || (myCurrentConnectionType == 2 && "".Equals(myHTTPAddress)))
                {
                    return ChangeConnectionType();
                }
                // Returns false once the cycle is back at myInitialConnectionType, meaning every
                // other usable type has already been tried.
                return !(myCurrentConnectionType == myInitialConnectionType);
            }
            return false;
        }

        private SessionState SetSessionState(SessionState val)
        {
            // Every state change made through this helper is logged, and the new state is returned
            // so callers can use it in the same expression.
            mySessionState = val;
            logger.info("New session state: " + val.ToString());
            return val;
        }

        public virtual TimeBeaconProvider TimeBeacon
        {
            get
            {
                return myTimeBeaconProvider;
            }
        }
        
        public virtual MappingProvider GetMappingProviderFor(int mappingType)
        {
            // Providers are cached per mapping type, so repeated calls with the same type return
            // the same instance.
            MappingProvider result = (myMappings.ContainsKey(mappingType)) ? myMappings[mappingType] : null;
            if (result == null)
            {
                // Mapping type 1 gets an McCIDMapping. Every other type gets a plain McMapping.
                if (mappingType == 1)
                {
                    result = new McCIDMapping(this, mappingType);
                }
                else
                {
                    result = new McMapping(this, mappingType);
                }
                myMappings[mappingType] = result;
            }
            return result;
        }
        
        public virtual SymbolFundamentalsProvider SymbolFundamentalsProvider
        {
            get
            {
                // Created on first access and reused afterwards. Later reads return the same
                // instance.
                if (mySymbolFundamentalsProvider == null)
                {
                    mySymbolFundamentalsProvider = new McSymbolFundamentalsProvider(this);
                }
                return mySymbolFundamentalsProvider;
            }
        }
        
        /// <summary>Returns current symbol category.</summary>
        public virtual int GetSymbolCategory(string symbol)
        {
            // Uses int.MinValue as the not-found value, so callers must treat int.MinValue as an
            // unknown category.
            return CheckSymbolCategory(symbol, true, int.MinValue);
        }

        /// <summary>
        /// This method returns the category of the symbol represented by {@code symbol} parameter.
        /// If {@code checkActiveRecords} equals true and there is an active record associated with the symbol the method will try read the category from
        /// the record.
        /// Otherwise (if the method has not found the category so far) it will try to read the category from symbol dictionary/symbol info records.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="checkActiveRecords"></param>
        /// <param name="defaultValue"></param>
        /// <returns>the category of the symbol. If the symbol can't be found defaultValue will be returned </returns>
        public int CheckSymbolCategory(string symbol, bool checkActiveRecords, int defaultValue)
        {
            // When active records are checked, a live or snapshot record gives the category only
            // if its Status is 0. A record with any other status is ignored, and the symbol status
            // records are used instead, as they are when active records are not checked.
            ActiveRecord ar = null;
            if (checkActiveRecords)
            {
                // Live records are checked first. When the symbol has a live record, its snapshot
                // record is not looked at, even if the live record's status is not 0.
                if (myActiveRecords.ContainsKey(symbol))
                {
                    ar = myActiveRecords[symbol];
                }
                else if (mySnapshotRecords.ContainsKey(symbol))
                {
                    ar = mySnapshotRecords[symbol];
                }
                if (ar != null && ar.Status == 0)
                {
                    return ar.ReadIntField(StandardActiveFields.CATEGORY);
                }
                // Clearing ar stops a rejected record from being read below when the symbol has no
                // status record.
                ar = null;
            }
            if (mySymbolStatusRecords.ContainsKey(symbol))
            {
                ar = mySymbolStatusRecords[symbol];
            }
            if (ar != null)
            {
                return ar.ReadIntField(StandardActiveFields.CATEGORY);
            }
            return defaultValue;
        }
        
        public virtual void OnTimerTick()
        {
            // Do nothing.
        }
        
        public virtual FuturesChain GetFuturesChainFor(string root)
        {
            // The cast on the indexer result yields null when there is no provider for this root,
            // and that null is what triggers creation below.
            var chainProvider = (FuturesChainProvider)myFuturesChains[root];
            if (chainProvider == null)
            {
                // A new provider takes the session's chain settings at creation time. Changing
                // those fields later does not affect providers already in the cache.
                chainProvider = new FuturesChainProvider(this, root, myPreferingSymbolListProviderForLiveContracts, myUseTcWebChains, myLtdExchanges);
                myFuturesChains[root] = chainProvider;
            }
            else
            {
                // An existing provider is returned itself after Clone() is called on it. The
                // result of Clone() is not used.
                chainProvider.Clone();
            }
            return chainProvider;
        }
        
        public bool SupportsQY()
        {
            // Reports the same flag that is passed to each new FuturesChainProvider.
            return myUseTcWebChains;
        }
        
        internal virtual void RemoveFuturesChainFromRegistry(string root)
        {
            // After removal, the next GetFuturesChainFor call for this root creates a fresh
            // provider.
            myFuturesChains.Remove(root);
        }
        
        /// <summary>
        /// Formats the dateTime component accordingly (if contains only one char add '0')
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private static string FormatTimeComponent(int val)
        {
            // Pads only one-character results, so 7 becomes "07", while 12 stays "12" and -5 stays
            // "-5".
            String s = val.ToString();
            if (s.Length == 1)
            {
                return "0" + s;
            }
            return s;
        }
        
        /// <summary>Sends a symbol options chain request to the server.</summary>
        public virtual void SendRequestSymbolList(string symbol, byte type)
        {
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            try
            {
                ((System.IO.BinaryWriter)@out).Write((byte)20); //Tag
                IOHelpers.writeByteEncodedPascalString(@out, symbol); //Symbol
                ((System.IO.BinaryWriter)@out).Write(type); //Type
                if (SupportsProtocol(266))
                {
                    IOHelpers.writeByteEncodedPascalString(@out, "");
                    @out.Write(GetAndIncrementClientData());
                }
                @out.Flush();
                @out.Close();
                SendPacketToServer(baos.ToArray());
            }
            catch (System.Exception e)
            {
                // Any write or send failure is rethrown wrapped with a message, and the finally
                // block still closes the stream.
                throw new System.Exception("Error sending Options Chain Request", e);
            }
            finally
            {
                baos.Close();
                baos.Dispose();
            }
        }
        
        /// <summary>
        /// Sends a request to translate symbols to aliases and converts the aliases to a root/non-root symbols.
        /// </summary>
        /// <param name="symbols"> List of symbols for which to send request</param>
        /// <param name="isRoot">Whether aliases being requested for root of non-root symbols</param>
        public void SendAliasRequests(List<string> symbols, bool isRoot)
        {
            // Copies the list, so the caller's list is left unchanged while batches are cut from
            // the front.
            List<string> symbolToSend = new List<string>(symbols);
            // Sends batches of 50. For example 120 symbols go as 50, 50 and 20, and exactly 100 go
            // as two batches of 50. An empty list sends nothing.
            while (symbolToSend.Count > 50)
            {
                SendRequestAlias(symbolToSend.Take(50).ToList(), isRoot);
                symbolToSend.RemoveRange(0, 50);
            }
            if (symbolToSend.Count > 0)
            {
                SendRequestAlias(symbolToSend, isRoot);
            }
        }

        /// <summary>
        /// Creates an aliases request for the symbols and sends it to the server.
        /// </summary>
        /// <param name="symbols">list of symbols to include in the request</param>
        /// <param name="isRoot">set to true to send 'To Root' token, otherwise send 'To NonRoot' token</param>
        private void SendRequestAlias(List<string> symbols, bool isRoot)
        {
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            try
            {
                ((System.IO.BinaryWriter)@out).Write((byte)22); //Tag id 
                ((System.IO.BinaryWriter)@out).Write(isRoot ? (byte)3 : (byte)2); // Direction  2: Non root,  3: Root
                ((System.IO.BinaryWriter)@out).Write((byte)symbols.Count); //Number of symbols 
                foreach (var symbol in symbols)
                {
                    IOHelpers.writeByteEncodedPascalString(@out, symbol);
                    // Symbol 
                }
                @out.Flush();
                @out.Close();
                SendPacketToServer(baos.ToArray());
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Error sending AliasRequest", e);
            }
            finally
            {
                baos.Close();
                baos.Dispose();
            }
        }
        
        /// <summary>Sends an option info request to the server.</summary>
        public virtual void SendRequestOptionInfo(string symbol)
        {
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            try
            {
                ((System.IO.BinaryWriter)@out).Write((byte)37); //Tag
                IOHelpers.writeByteEncodedPascalString(@out, symbol); //Symbol
                @out.Flush();
                @out.Close();
                SendPacketToServer(baos.ToArray());
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Error sending Option Info Request", e);
            }
            finally
            {
                baos.Close();
                baos.Dispose();
            }
        }
        
        public virtual void SendRequestOptionList(String symbol)
        {
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            try
            {
                ((System.IO.BinaryWriter)@out).Write((byte)39);
                IOHelpers.writeByteEncodedPascalString(@out, symbol);
                @out.Flush();
                @out.Close();
                SendPacketToServer(baos.ToArray());
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Error sending Options List Request", e);
            }
            finally
            {
                baos.Close();
                baos.Dispose();
            }
        }
        
        /// <summary>Forms a login packet to login to MC.</summary>
        private static byte[] FormLoginPacket(string localIP, string username, string password, long cbid, bool keyIsPassword, bool isIMAF, string directMappingFile, string reverseMappingFile, string appName, string appVer, string aliasNamespace)
        {
            logger.info("Logging in to ELJ with username " + (username == null ? "<null>" : username));
            // 11 is the number of name/value pairs that are always written. Each optional pair
            // adds one, so a packet with a local IP and no mapping files or CBID declares 12.
            int options = 11;
            System.IO.MemoryStream baos = new System.IO.MemoryStream();
            NetworkBinaryWriter @out = new NetworkBinaryWriter(baos);
            try
            {
                ((System.IO.BinaryWriter)@out).Write((byte)7); // login tag.
                // After the tag come the username and password, then a short field count, then
                // that many name/value string pairs.
                IOHelpers.writeByteEncodedPascalString(@out, username);
                IOHelpers.writeByteEncodedPascalString(@out, password);
                if (localIP != null)
                {
                    options++;
                }
                if (directMappingFile != null && !"".Equals(directMappingFile))
                {
                    options++;
                }
                if (reverseMappingFile != null && !"".Equals(reverseMappingFile))
                {
                    options++;
                }
                // This condition must match the one that writes the CBID pair below, or the
                // declared count will not match the pairs actually sent.
                if (!CommonUtils.IsValidLong(password) && cbid > 0)
                {
                    options++;
                }
                @out.Write((short)options);
                IOHelpers.writeByteEncodedPascalString(@out, "KEYISPWD");
                IOHelpers.writeByteEncodedPascalString(@out, (keyIsPassword) ? "1" : "0");
                IOHelpers.writeByteEncodedPascalString(@out, "REALM");
                IOHelpers.writeByteEncodedPascalString(@out, "3");
                IOHelpers.writeByteEncodedPascalString(@out, "PROTOCOL");
                IOHelpers.writeByteEncodedPascalString(@out, ProtocolNum.ToString());
                logger.info("Client Protocol # = " + protocolNum);

                logger.info("IMAF is disabled.");

                if (!CommonUtils.IsValidLong(password) && cbid > 0)
                {
                    IOHelpers.writeByteEncodedPascalString(@out, "CBID");
                    IOHelpers.writeByteEncodedPascalString(@out, cbid.ToString());
                }

                IOHelpers.writeByteEncodedPascalString(@out, "AUTOALIGN");
                IOHelpers.writeByteEncodedPascalString(@out, "1");
                IOHelpers.writeByteEncodedPascalString(@out, "COMPRESS");
                IOHelpers.writeByteEncodedPascalString(@out, "1");
                IOHelpers.writeByteEncodedPascalString(@out, "CID");
                IOHelpers.writeByteEncodedPascalString(@out, "1");
                if (!string.IsNullOrEmpty(directMappingFile))
                {
                    logger.info("SYMBOLMAP=" + directMappingFile);
                    IOHelpers.writeByteEncodedPascalString(@out, "SYMBOLMAP");
                    IOHelpers.writeByteEncodedPascalString(@out, directMappingFile);
                }
                if (!string.IsNullOrEmpty(reverseMappingFile))
                {
                    logger.info("REVERSESYMBOLMAP=" + reverseMappingFile);
                    IOHelpers.writeByteEncodedPascalString(@out, "REVERSESYMBOLMAP");
                    IOHelpers.writeByteEncodedPascalString(@out, reverseMappingFile);
                }
                IOHelpers.writeByteEncodedPascalString(@out, "NEWSDEL");
                IOHelpers.writeByteEncodedPascalString(@out, ", ");
                if (localIP != null)
                {
                    IOHelpers.writeByteEncodedPascalString(@out, "CLIENTIP");
                    IOHelpers.writeByteEncodedPascalString(@out, localIP);
                }
                IOHelpers.writeByteEncodedPascalString(@out, "APPNAME");
                IOHelpers.writeByteEncodedPascalString(@out, appName);
                IOHelpers.writeByteEncodedPascalString(@out, "APPVERSION");
                IOHelpers.writeByteEncodedPascalString(@out, appVer);
                IOHelpers.writeByteEncodedPascalString(@out, "ALIAS");
                IOHelpers.writeByteEncodedPascalString(@out, aliasNamespace);
                IOHelpers.writeByteEncodedPascalString(@out, "NOAUTOALIAS");
                IOHelpers.writeByteEncodedPascalString(@out, "1");
                @out.Flush();
                @out.Close();
			    // The stream is turned into bytes before the finally block closes it.
			    return baos.ToArray();
            }
            catch (System.Exception)
            {
                // Any failure while building the packet returns an empty array instead of
                // throwing, so callers receive zero bytes.
                return new byte[0];
            }
            finally
            {
                baos.Close();
                baos.Dispose();
            }
        }
        
        protected internal virtual bool GetProperty(string name)
        {
            byte[] value_ = (byte[])myProperties[name];
            // A property that is missing or has no bytes reads as false. Otherwise only a first
            // byte equal to 1 reads as true.
            if (value_ == null || value_.Length == 0)
            {
                return false;
            }
            else
            {
                return (value_[0] == 1);
            }
        }
        
        protected internal virtual string GetStringProperty(string name)
        {
            // Returns null when there is no property table or no entry for the name. Otherwise the
            // stored value is cast to string.
            if (myProperties == null)
            {
                return null;
            }
            var property = myProperties[name];
            if (property == null)
            {
                return null;
            }
            return (string)property;
        }
        
        protected internal override HistoryTimeSeries GetHistoryTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, System.DateTime startTime, System.DateTime endTime, int nBars, bool searchForward, string timeRefFieldInternalName)
        {
            // Forwards to the full overload with no flex request field.
            return GetHistoryTimeSeriesFor(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, searchForward, timeRefFieldInternalName, null);
        }

        protected internal HistoryTimeSeries GetHistoryTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, System.DateTime startTime, System.DateTime endTime, int nBars, bool searchForward, string timeRefFieldInternalName, TimeSeriesField flexRequestField)
        {
            // The as cast gives null when the series built for these parameters is not a
            // HistoryTimeSeries.
            return GetTimeSeriesForInternal(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, searchForward, timeRefFieldInternalName, flexRequestField) as HistoryTimeSeries;
        }

        protected internal override TimeSeries GetTimeSeriesFor(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, string timeRefField)
        {
            // Live series pass DateTime.MinValue for both start and end, -1 bars and no forward
            // search, so no range is fixed.
            return GetTimeSeriesForInternal(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, System.DateTime.MinValue, System.DateTime.MinValue, -1, false, timeRefField, null);
        }

        protected internal TimeSeries GetTimeSeriesForInternal(RawSymbolName symbol, Aggregation aggregation, int intradayAggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, TemplateRangeAndSessions timeTemplate, System.DateTime startTime, System.DateTime endTime, int nBars, bool searchForward, string timeRefFieldInternalName, TimeSeriesField flexRequestField)
        {
            // Every overload ends here. The arguments are packed into one TimeSeriesParameters
            // object, and searchForward is not among them.
            var parameters = new TimeSeriesParameters(symbol, aggregation, intradayAggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, startTime, endTime, nBars, timeRefFieldInternalName, flexRequestField);
            return GetTimeSeriesFor(parameters);
        }
    }
}
