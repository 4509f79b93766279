/*
 * Fetches, once per instance, the market depth sources offered for one symbol and exposes them
 * with a status. The constructor subscribes to session events and either sends a binary request
 * right away or sets status 3 and leaves the request to OnConnected. The JSON reply passed to
 * OnMarketDepthInfoData becomes a MarketDepthInfo holding only entitled types, renamed through
 * static overrides that Init reads from properties, so Init has to run before replies are parsed
 * for the overrides to apply. Status changes reach registered listeners, and GetDisplayTypes
 * flattens the types and adds configured client-side aggregation entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CommonUtility;
using LanriLia.CommonUtils;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using RenviRio;
using fastJSON;
using com.dallezo.jmaf;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter
{
    [Serializable]
    public class EljMarketDepthInfo : CommunicationEventsAdapter, MarketDepthInfoProvider
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(EljMarketDepthInfo));

        /// <summary>
        /// Static counter shared by all instances; the property pre-increments, so the first
        /// instance gets 1 and the next 2. The value is written into each depth request.
        /// </summary>
        private static int _clientId = 0;
        private static int NextClientId { get { return ++_clientId; } }
        private int clientId = NextClientId;

        /// <summary>
        /// Maps "sourceId:typeId" to a replacement type description; filled by Init and checked for
        /// each entitled type while a reply is parsed.
        /// </summary>
        private static Dictionary<String, String> ourNameOverrides = new Dictionary<string, string>();
        /// <summary>
        /// Maps a source id to its aggregation entry; a "*" entry is stored under ALL_SOURCES_ID
        /// and serves sources without an entry of their own. A later entry for the same key
        /// replaces an earlier one.
        /// </summary>
        private static Dictionary<int, ClientAggregationInfo> ourClientAggregationInfos = new Dictionary<int, ClientAggregationInfo>();

        /// <summary>
        /// When a source supports orderBookTypeId but not aggTypeId, GetDisplayTypes adds an extra
        /// display type with id orderBookTypeId and description name.
        /// </summary>
        internal class ClientAggregationInfo
        {
            internal const int ALL_SOURCES_ID = -100;

            internal int sourceId;
            internal int orderBookTypeId;
            internal int aggTypeId;
            internal String name;

            public ClientAggregationInfo(int sourceId, int orderBookTypeId, int aggTypeId, String name)
            {
                this.sourceId = sourceId;
                this.orderBookTypeId = orderBookTypeId;
                this.aggTypeId = aggTypeId;
                this.name = name;
            }

            private bool isAllSources()
            {
                return this.sourceId == ALL_SOURCES_ID;
            }
        }

        /// <summary>
        /// Entries with the wrong number of colon-separated parts are skipped silently; empty parts
        /// are dropped, so "5::Name" yields two parts and is skipped, as is any name containing a
        /// colon. Example: "5:2:Full Book" stores "5:2" -&gt; "Full Book".
        /// </summary>
        public static void Init(JavaProperties props)
        {
            if (props.ContainsKey("marketdepth.sourcetypenames"))
            {
                foreach (String depthNameOverride in props["marketdepth.sourcetypenames"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    String[] nameParts = depthNameOverride.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (nameParts.Length == 3)
                    {
                        ourNameOverrides[nameParts[0] + ":" + nameParts[1]] = nameParts[2];
                    }
                }
            }

            // Entries take the form source:orderBookType:aggType:name, e.g. "*:1:2:Aggregated",
            // where source is an integer or "*".
            if (props.ContainsKey("marketdepth.clientaggdesc"))
            {
                foreach (String depthOverrideAggrDescs in props["marketdepth.clientaggdesc"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    String[] clientAggDescParts = depthOverrideAggrDescs.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (clientAggDescParts.Length == 4)
                    {
                        if ((CommonUtils.IsValidInt(clientAggDescParts[0]) || "*".Equals(clientAggDescParts[0])) && CommonUtils.IsValidInt(clientAggDescParts[1]) && CommonUtils.IsValidInt(clientAggDescParts[2]) && !String.IsNullOrEmpty(clientAggDescParts[3]))
                        {
                            // The fallback -100 equals ALL_SOURCES_ID, the key GetDisplayTypes
                            // tries for sources without their own entry; "*" is the only
                            // non-integer first part the check above admits.
                            int sourceId = CommonUtils.ParseInt(clientAggDescParts[0], -100);
                            ourClientAggregationInfos[sourceId] = new ClientAggregationInfo(sourceId, CommonUtils.ParseInt(clientAggDescParts[1], 0), CommonUtils.ParseInt(clientAggDescParts[2], 0), clientAggDescParts[3].Trim());
                        }
                    }
                }
            }
        }

        private McSession session;
        private String symbol;

        /// <summary>
        /// Codes set here: 0 OK, 1 downloading, 2 error with its text as description, 3
        /// disconnected.
        /// </summary>
        private int status;
        private SimpleStatusDescription statusDescription = new SimpleStatusDescription("OK");
        private ICollection<StatusListener> statusListeners = new LinkedList<StatusListener>();

        /// <summary>
        /// Set once a reply has been handled, whether it listed sources or reported an error; that
        /// blocks later replies and re-sending on reconnect. A deserialized instance starts without
        /// it.
        /// </summary>
        [NonSerialized]
        private MarketDepthInfo myMarketDepthInfo;

        public EljMarketDepthInfo(McSession session, String symbol)
        {
            this.session = session;
            // Subscribing before the connection check lets OnConnected send the query later if the
            // session is not yet connected.
            this.session.AddCommunicationEventsListener(this);
            this.symbol = symbol;
            if (this.session.Connected)
            {
                SendDepthInfoQuery();
            }
            else
            {
                SetState(3, "Disconnected");
            }
        }

        /// <summary>
        /// Status 1 is set before sending, so listeners see "Downloading" even if the send throws.
        /// The packet is a leading byte 80, the client id, then the symbol as a length-prefixed
        /// string.
        /// </summary>
        private void SendDepthInfoQuery()
        {
            SetState(1, "Downloading");
            logger.info("Sending market depth info request for symbol " + symbol.ToUpper());

            byte[] requestData;

            // sendPacket
            MemoryStream memoryStream = new MemoryStream();
            NetworkBinaryWriter writer = new NetworkBinaryWriter(memoryStream);
            try
            {
                ((BinaryWriter)writer).Write((byte)80);
                writer.Write(clientId);
                IOHelpers.writeByteEncodedPascalString(writer, symbol);
                // Flush before ToArray so bytes still buffered in the writer reach the packet.
                writer.Flush();
                requestData = memoryStream.ToArray();
            }catch(Exception)
            {
                throw;
            }

            session.SendPacketToServer(requestData);
        }

        public virtual int ClientId
        {
            get
            {
                return this.clientId;
            }
        }

        /// <summary>
        /// Iterates over a copy, so a listener may add or remove listeners inside OnStatusChanged;
        /// an exception from one listener is logged and the rest are still told. Listeners are
        /// called even when the code stays the same, e.g. 2 to 2.
        /// </summary>
        private void SetState(int code, String description)
        {
            int prevStatus = this.status;
            this.status = code;
            this.statusDescription = new SimpleStatusDescription(description);
            foreach (StatusListener statusListener in new LinkedList<StatusListener>(this.statusListeners))
            {
                try
                {
                    statusListener.OnStatusChanged(this, prevStatus, this.status);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        public virtual int Status
        {
            get
            {
                return this.status;
            }
        }

        public virtual StatusDescription StatusDescription
        {
            get
            {
                return this.statusDescription;
            }
        }

        public virtual void AddStatusListener(StatusListener statusListener)
        {
            // The Contains check makes a second add a no-op, so each listener hears a change once.
            if (!this.statusListeners.Contains(statusListener))
            {
                this.statusListeners.Add(statusListener);
            }
        }

        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            this.statusListeners.Remove(statusListener);
        }

        /// <summary>
        /// Only the first call does work, since session is then null; clearing the listeners stops
        /// further status reports.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.session != null)
            {
                this.session.RemoveCommunicationEventsListener(this);
                this.session = null;
                this.statusListeners.Clear();
            }
        }

        /// <summary>
        /// Only the first handled reply counts. An exception while parsing, such as a reply that is
        /// not a JSON object or a source lacking "id", "desc" or "types", sets status 2 with the
        /// exception message but leaves myMarketDepthInfo null, so a later reply or reconnect can
        /// try again.
        /// </summary>
        public virtual void OnMarketDepthInfoData(String depthInfoJSONStr)
        {
            if (this.myMarketDepthInfo != null)
            {
                return;
            }
            try
            {
                List<MarketDepthSourceInfo> sourceInfos = new List<MarketDepthSourceInfo>();

                var jsonObj = JSON.Instance.Parse(depthInfoJSONStr) as Dictionary<string, object>;

                String error = jsonObj.ContainsKey("error") ? (String)jsonObj["error"] : null;
                // A server error stores an empty MarketDepthInfo, which stops any re-query on
                // reconnect, and reports the server's text with status 2.
                if (!String.IsNullOrEmpty(error))
                {
                    myMarketDepthInfo = new MarketDepthInfo(null);
                    SetState(2, error);
                    return;
                }

                // Without a "sources" array the result is an empty source list with status 0.
                ArrayList sources = jsonObj.ContainsKey("sources") ? jsonObj["sources"] as ArrayList : null;

                if (sources != null)
                {
                    for (int i = 0; i < sources.Count; i++)
                    {
                        var l = sources[i] as Dictionary<string, object>;

                        MarketDepthSourceInfo sourceInfo = new MarketDepthSourceInfo(CommonUtils.ParseInt(l["id"] as string, -1), l["desc"] as string);

                        ArrayList types = l["types"] as ArrayList;

                        for (Int32 j = 0; j < types.Count; j++)
                        {
                            var t = types[j] as Dictionary<string, object>;

                            // A type without "entitled", or with false, is left out; its source is
                            // still added even if no type remains.
                            bool entitled = t.ContainsKey("entitled") ? (bool)t["entitled"] : false;

                            if (entitled) // only entitled
                            {
                                MarketDepthTypeInfo typeInfo = new MarketDepthTypeInfo(sourceInfo, CommonUtils.ParseInt(t["id"] as string, -1), t["desc"] as string, t.ContainsKey("default") ? (bool)t["default"] : false);
                                // Example: source 5, type 2 looks up "5:2", and a match replaces
                                // the server description.
                                if (ourNameOverrides.ContainsKey(sourceInfo.Id.ToString() + ":" + typeInfo.Id.ToString()))
                                {
                                    typeInfo.Desc = ourNameOverrides[sourceInfo.Id.ToString() + ":" + typeInfo.Id.ToString()];
                                }
                                sourceInfo.AddTypeInfo(typeInfo);
                            }
                        }
                        ArrayList filters = l.ContainsKey("filters") ? l["filters"] as ArrayList : null;

                        if (filters != null)
                        {
                            for (Int32 k = 0; k < filters.Count; k++)
                            {
                                var jsonFilter = filters[k] as Dictionary<string, object>;
                                if (jsonFilter != null)
                                {
                                    MarketDepthFilterInfo depthFilter = new MarketDepthFilterInfo(sourceInfo, CommonUtils.ParseInt(jsonFilter["id"] as string, -1), jsonFilter["desc"] as string);
                                    sourceInfo.AddFilterInfo(depthFilter);
                                }
                            }
                        }
                        sourceInfos.Add(sourceInfo);
                    }
                }

                // Stored before SetState so listeners reading MarketDepthInfo inside
                // OnStatusChanged see the new data.
                myMarketDepthInfo = new MarketDepthInfo(sourceInfos);
                SetState(0, "OK");
            }
            catch (Exception e)
            {
                logger.error(e.Message, e);
                SetState(2, e.Message);
            }
        }

        /// <summary>
        /// Empty until a reply has been handled. For each source it adds the source's types, then
        /// at most one synthetic type from the source's own entry or else the "*" entry. With
        /// "*:1:2:Aggregated", a source offering types 1 and 3 gains a type with id 1, description
        /// "Aggregated" and ClientAggregate set; a source offering type 2 gains none. Synthetic
        /// types are new each call and are not added to the source.
        /// </summary>
        public MarketDepthTypeInfo[] GetDisplayTypes()
        {

            // get all types from all sources
            List<MarketDepthTypeInfo> displayTypes = new List<MarketDepthTypeInfo>();

            if (myMarketDepthInfo != null)
            {
                MarketDepthSourceInfo[] sourceInfos = myMarketDepthInfo.SourceInfos;
                if (sourceInfos != null && sourceInfos.Length > 0)
                {
                    foreach (MarketDepthSourceInfo sourceInfo in sourceInfos)
                    {
                        // support of source-specific order book aggregation
                        foreach (MarketDepthTypeInfo displayType in sourceInfo.MarketDepthTypeInfos)
                        {
                            displayTypes.Add(displayType);
                        }

                        ClientAggregationInfo clientAggInfo = ourClientAggregationInfos.ContainsKey(sourceInfo.Id) ? ourClientAggregationInfos[sourceInfo.Id] : null;
                        if (clientAggInfo == null)
                        {
                            clientAggInfo = ourClientAggregationInfos.ContainsKey(ClientAggregationInfo.ALL_SOURCES_ID) ? ourClientAggregationInfos[ClientAggregationInfo.ALL_SOURCES_ID] : null;
                        }
                        if (clientAggInfo != null && sourceInfo.IsTypeSupported(clientAggInfo.orderBookTypeId) && !sourceInfo.IsTypeSupported(clientAggInfo.aggTypeId))
                        {
                            MarketDepthTypeInfo displayType = new MarketDepthTypeInfo(sourceInfo, clientAggInfo.orderBookTypeId, clientAggInfo.name, false);
                            displayType.ClientAggregate = true;
                            displayTypes.Add(displayType);
                        }

                    }
                }
            }

            return displayTypes.ToArray();
        }

        public virtual MarketDepthInfo MarketDepthInfo
        {
            get
            {
                return myMarketDepthInfo;
            }
        }

        public virtual String Symbol
        {
            get
            {
                return this.symbol;
            }
        }

        /// <summary>
        /// Re-sends only while no reply has been handled, so a success or server error is not
        /// fetched again after a reconnect.
        /// </summary>
        public override void OnConnected()
        {
            if (session.Connected)
            {
                if (myMarketDepthInfo == null)
                {
                    SendDepthInfoQuery();
                }
            }
        }

    }
}
