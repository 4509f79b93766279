/*
 * Wraps an ELJKit data session behind several connector interfaces, building it from a connected
 * Zephyr manager's URL, credentials, token and handler. Step calls Connect whenever no kit exists
 * and reconnection is allowed. Kit status events go to status listeners. A reset request from the
 * kit either gives up and puts Zephyr in error, or drops the kit and asks Zephyr to reconnect,
 * using the myShouldIConnect and myWasConnected flags shared with Step. Most data requests pass
 * through GetKit, which asks the factory to wake up while this connector is sleeping, and yield
 * null when no kit exists.
 */
using System;
using CommonUtility;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using DalleZo.Avalanche.TimeSeriesSuite;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ.Entities;
using DradaVo.ConnectionManager.ELJ.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using DORLABEX.ConnectionManager.Factory;
using RenviRio;
using DORLABEX.ConnectionManager.Factory.ELJ;
using System.Collections.Generic;
using DradaVo.ConnectionManager.Common.Loggers;
using System.Linq;
using DORLABEX.ConnectionManager.Factory.Common;
using IConnector = DORLABEX.ConnectionManager.Factory.Common.IConnector;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.ConnectionManager.Factory.Kit;
using System.Diagnostics;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmafkit.marketcenter;

namespace DradaVo.ConnectionManager.ELJ
{
    public class ELJConnectionManager : Common.ConnectionManager, IELJConnectionManager, IELJConnector, IConnector, IESignalConnector, IKitConnector
    {
        private readonly Input _input;
        private readonly Output _output;
        public Input Input { get { return _input; } }
        public Output Output { get { return _output; } }

        /// <summary>
        /// Set when the kit reports Connected and never cleared in this class; it decides whether a
        /// reset on an ICERTD Zephyr gives up or reconnects.
        /// </summary>
        private bool myWasConnected;
        /// <summary>
        /// Lets Step create a kit. It starts true so the first Step connects, Disconnect clears it,
        /// and only a reset that reconnects Zephyr sets it again.
        /// </summary>
        private bool myShouldIConnect = true;

        /// <summary>
        /// Output.Status is the current kit itself, so this is false both when there is no kit and
        /// when the kit is in any state other than Connected.
        /// </summary>
        public override bool IsConnected
        {
            get { return Output?.Status?.ConnectionStatus == EConnectionStatus.Connected; }
        }

        public ELJConnectionManager(IZephyrConnectionManager zephyr, EServerConnectionType connType = EServerConnectionType.ESCTDefault,
            bool useNewProtocol = false,
            DORLABEX.ConnectionManager.Factory.Recognition.IRecognitionConnector vallariaConnector = null,
            DORLABEX.ConnectionManager.Factory.WELSALIO.IITDSConnector welsalioConnector = null,
            DORLABEX.ConnectionManager.Factory.IDAPI.IIDAPIConnector idapiConnector = null,
            DORLABEX.ConnectionManager.Factory.CloudQuant.ICQConnector cqConnector = null)
        {
            // Wraps whatever logger is already registered for ELJKit, or null when none is, in a
            // ProxyLogger bound to this manager and registers that in its place.
            LoggerFactory.RegisterLogger(typeof(ELJKit), new ProxyLogger(this, LoggerFactory.IsRegistered(typeof(ELJKit)) ? LoggerFactory.GetLogger(typeof(ELJKit)) : null));
            // Zephyr goes through its internal setter in the initializer because Input's
            // constructor does not take it.
            _input = new Input(connType, useNewProtocol, vallariaConnector, welsalioConnector, idapiConnector, cqConnector) { Zephyr = zephyr };
            _output = new Output(this);
            // Keeps a live kit's AuthKey in step with Zephyr; the handler does nothing while no
            // kit exists.
            if (zephyr != null)
                zephyr.AuthKeyChanged += Zephyr_AuthKeyChanged;
        }

        private void Zephyr_AuthKeyChanged(string newAuthKey)
        {
            if (Output.Kit!=null)
                Output.Kit.AuthKey = newAuthKey;
        }

        #region IELJConnectionManager members
        public DORLABEX.ConnectionManager.Factory.Recognition.IRecognitionConnector RecognitionConnector { get { return Input.RecognitionConnector; } }
        public DORLABEX.ConnectionManager.Factory.WELSALIO.IITDSConnector WELSALIOConnector { get { return Input.WELSALIOConnector; } }
        public DORLABEX.ConnectionManager.Factory.IDAPI.IIDAPIConnector IDAPIConnector { get { return Input.IDAPIConnector; } }
        #endregion

        /// <summary>
        /// Raised with the new kit after it is created and its Connect call returns; not raised
        /// when the kit is removed.
        /// </summary>
        public event Action<ELJKit> KitChanged;

        /// <summary>
        /// Only reaches a kit that exists now; a kit built later takes its CQ token from the CQ
        /// connector instead.
        /// </summary>
        public void ChangeCQToken(string token)
        {
            if (Output.Kit != null)
                Output.Kit.ChangeCQToken(token);
        }

        public override void Connect()
        {
            // Without a connected Zephyr there is no token or handler to build a kit from, so
            // nothing happens and the next Step tries again.
            if (Input.Zephyr.Output.Status != Zephyr.Entities.Status.Connected)
                return;
            // The CQ connector is optional; when it is null the three CQ arguments below are
            // passed as null.
            var cloudQuant = Input.CQConnector;
            // Assigning Output.Kit disposes any previous kit and hooks the new kit's status event
            // inside the Output setter.
            Output.Kit = new ELJKit(Input.Zephyr.Input.Url, Input.Zephyr.Input.Username, Input.Zephyr.Input.Password, Input.Zephyr.Output.Token, Input.Zephyr.Output.ZephyrHandler,
                Input.ConnectionType, Input.UseNewProtocol, true, cloudQuant?.CQDataURL, cloudQuant?.CQUsername, cloudQuant?.CQToken);
            // Handlers are attached before Connect so events raised while connecting reach them.
            Output.Kit.OnResetConnectionNeeded += Kit_OnResetConnectionNeeded;
            Output.Kit.ConnectionStatusChanged += Kit_ConnectionStatusChanged;
            Output.Kit.Connect();
            KitChanged?.Invoke(Output.Kit);
        }

        private void Kit_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            NotifyStatusListeners((int)status);
            if (status == EConnectionStatus.Connected)
                myWasConnected = true;
        }

        private void Kit_OnResetConnectionNeeded()
        {
            // An ICERTD Zephyr whose kit never reached Connected is treated as a failed setup: the
            // kit is dropped, Step stops retrying and Zephyr is put in its error status.
            if (Input.Zephyr.Input.IsICERTD && !myWasConnected)
            {
                Disconnect();
                myShouldIConnect = false;
                Input.Zephyr.SetErrorStatus();
            }
            else
            {
                // The flag is set after Disconnect because Disconnect clears it; with the kit
                // gone, the next Step builds a fresh one once Zephyr reports Connected again.
                Disconnect();
                Input.Zephyr.Reconnect();
                myShouldIConnect = true;
            }
        }

        public override void Disconnect()
        {
            Output.Kit?.Dispose();
            Output.Kit = null;
            // Stops Step from reconnecting; only a reset that reconnects Zephyr turns this back
            // on.
            myShouldIConnect = false;
        }

        public override string GetStatus()
        {
            return Output.Status?.ConnectionStatusString;
        }

        public override string GetStatusDescription()
        {
            return Output.Status?.ConnectionStatusDescription;
        }

        public override void Step(int now)
        {
            // A kit is created only when none exists, since Status is the kit, and reconnection is
            // allowed, so an existing kit in any state is left alone.
            if (Output.Status == null && myShouldIConnect)
                Connect();
        }

        #region IDisposable Members

        /// <summary>
        /// Volatile so a value set on one thread is seen by Dispose calls on another.
        /// </summary>
        private volatile bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            // Repeated calls skip the cleanup but still reach base.Dispose.
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    //dispose em.
                    Disconnect();
                    ((IDisposable)Output)?.Dispose();
                }

                _isDisposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion

        public McSession GetMcSession()
        {
            return GetKit()?.McSession;
        }
        
        #region IELJConnectionManager implementation

        /// <summary>
        /// The library field lists may be null, so these fall back to an empty sequence.
        /// </summary>
        IEnumerable<ActiveField> IELJConnector.GetAllFields()
        {
            return StandardActiveFields.AvailableFields ?? Enumerable.Empty<ActiveField>();
        }

        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetAllTimeSeriesFields()
        {
            return com.dallezo.jmaf.charts.StandardFields.TimeSeriesAndTickAndFlexFields ?? Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();
        }

        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetTimeSeriesFields(bool isIntraday)
        {
            // True selects TimeSeriesIntradayFields and false selects TimeSeriesDWMFields.
            return (isIntraday ? com.dallezo.jmaf.charts.StandardFields.TimeSeriesIntradayFields : com.dallezo.jmaf.charts.StandardFields.TimeSeriesDWMFields)
                ?? Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();
        }

        IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetFlexFields()
        {
            return com.dallezo.jmaf.charts.StandardFields.FlexFields;
        }

        ActiveRecord IELJConnector.GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot)
        {
            // GetMcSession goes through GetKit, so these calls also wake the factory while
            // sleeping, and they return null when there is no kit.
            return GetMcSession()?.GetActiveRecordFor(symbol, isSnapshot);
        }

        com.dallezo.jmaf.charts.TimeSeries IELJConnector.GetTimeSeriesFor(TimeSeriesParameters parameters)
        {
            return GetMcSession()?.GetTimeSeriesFor(parameters);
        }

        com.dallezo.jmaf.futureschain.FuturesChain IELJConnector.GetFuturesChainFor(string root)
        {
            return GetMcSession()?.GetFuturesChainFor(root);
        }

        com.dallezo.jmaf.options.OptionChain IELJConnector.GetOptionChainFor(RawSymbolName symbol, byte type)
        {
            return GetMcSession()?.GetOptionChainFor(symbol, type);
        }

        com.dallezo.jmaf.mapping.MappingProvider IELJConnector.GetMappingProviderFor(int mappingType)
        {
            return GetMcSession()?.GetMappingProviderFor(mappingType);
        }

        /// <summary>
        /// The IESignalConnector members use library singletons or new handler objects and do not
        /// depend on the kit or the connection state.
        /// </summary>
        EnablementsHandler IESignalConnector.GetEnablements()
        {
            return EnablementsHandler.Instance;
        }

        DalleZo.Avalanche.SymbolSearch.SLExchangeManager.SLExchangeGroup[] IESignalConnector.GetAllSLExchangeGroups()
        {
            return SLExchangeManager.Instance.GetAllGroups();
        }

        DalleZo.Avalanche.SymbolSearch.SLExchangeManager.SLExchangeGroup[] IESignalConnector.GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts, Dictionary<string, string> hitsByPath, bool returnAllGroups)
        {
            return SLExchangeManager.Instance.GetGroupsForExchangeCodesAndPaths(codes, counts, hitsByPath, returnAllGroups);
        }

        DalleZo.Avalanche.SymbolSearch.BasicAutoSuggestHandler IESignalConnector.CreateAutoSuggestHandler(string keyword, string searchTypeStr)
        {
            return new BasicAutoSuggestHandler(keyword, BasicAutoSuggestHandler.SearchTypeByName(searchTypeStr));
        }

        DalleZo.Avalanche.SymbolSearch.BasicSymbolLookupHandler IESignalConnector.CreateSymbolLookupHandler(string query, string filter, int start, int rows)
        {
            return new BasicSymbolLookupHandler(query, filter, start, rows);
        }

        Taxonomy IESignalConnector.GetTaxonomy(string path)
        {
            return TaxonomyManager.Instance.GetTaxonomy(path);
        }

        #endregion

        #region IConnector implementation

        /// <summary>
        /// Null until Sleep or WakeUp is called; null counts as awake.
        /// </summary>
        private bool? _isSleeping;

        bool IConnector.IsConnected
        {
            get
            {
                //WakeUp if is sleeping but accessed from IResponse...but not from IConnectionlessResponse as it will request from the Requester Interface
                if (_isSleeping == true)
                {
                    // Frame 1 is the method that read this property, and its declaring type
                    // decides whether the read wakes data up.
                    var type = new StackTrace().GetFrame(1).GetMethod().DeclaringType;
                    // Only callers that implement IResponse but not IConnectionlessResponse
                    // trigger the wake-up. The check runs on every read while sleeping, and the
                    // status is returned either way.
                    if (type != null && !typeof(DORLABEX.Clients.Common.Interfaces.IConnectionlessResponse).IsAssignableFrom(type) && typeof(DORLABEX.Clients.Common.Interfaces.IResponse).IsAssignableFrom(type))
                    {
                        // Set wake up from the factory so it will notify all the sources to wake up and get started the data
                        DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.WakeUp();
                    }
                }
                return IsConnected;
            }
        }

        public void WakeUp()
        {
            _isSleeping = false;
        }

        void IConnector.WakeUp()
        {
            WakeUp();
        }

        /// <summary>
        /// Only sets the flag; the kit keeps running and GetKit still returns it.
        /// </summary>
        public void Sleep()
        {
            _isSleeping = true;
        }

        void IConnector.Sleep()
        {
            Sleep();
        }
        #endregion

        /// <summary>
        /// Unlike IConnector.IsConnected, any caller triggers the factory wake-up while sleeping,
        /// and the current kit, possibly null, is returned either way.
        /// </summary>
        public ELJKit GetKit()
        {
            if (_isSleeping == true)
                DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.WakeUp();
            return Output.Kit;
        }

        #region Obsolete stuff
        /// <summary>
        /// These older entry points call the kit directly and return null without one. The flex and
        /// time series field lists come from ELJTimeSeriesIterator statics instead, and
        /// GetFlexFieldsInfo falls back to an empty sequence.
        /// </summary>
        public IEnumerable<RecordField> GetAllFields()
        {
            return GetKit()?.GetFields();
        }

        public IEnumerable<TimeSeriesField> GetFlexFields()
        {
            return ELJTimeSeriesIterator.FlexFields;
        }

        public IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday)
        {
            return ELJTimeSeriesIterator.AllFields;
        }

        public IEnumerable<ELJFieldInfo> GetFlexFieldsInfo()
        {
            return GetKit()?.GetFlexTimeSeriesFields() ?? Enumerable.Empty<ELJFieldInfo>();
        }

        public IFuturesChain GetFuturesChainFor(string root, bool liveOnly)
        {
            return GetKit()?.GetFuturesChainFor(root, liveOnly);
        }

        public IOptionChain GetOptionChainFor(string root, byte type)
        {
            // The byte is cast to EOptionChainType without a range check, so values outside the
            // enum pass through as they are.
            return GetKit()?.GetOptionChainFor(root, (EOptionChainType)type);
        }

        public Record GetRecordFor(SymbolName symbol, bool isSnapshot)
        {
            return GetKit()?.GetRecordFor(symbol, isSnapshot);
        }

        public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps)
        {
            return GetKit()?.GetTimeSeriesFor(symbol, tsProps);
        }
        #endregion
    }
}
