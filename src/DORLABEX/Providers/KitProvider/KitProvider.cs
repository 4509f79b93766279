/*
 * Exposes a kit connection to the rest of the program and tells registered KitListener objects
 * when the kit connects, disconnects or changes its fields. The client is built lazily from the
 * connection manager's kit connector. init hands the recognition, WELSALIO and IDAPI
 * sub-connectors to their facet singletons and subscribes to status changes. Only real
 * connect/disconnect transitions run KitReady or KitDisconnected, through ProviderNode when it
 * reports InvokeRequired. KitReady installs the facets, maps fields, rebuilds the historic record
 * factory and master field set, and publishes Kit and ELJKit before notifying listeners.
 */
using CU.ShMem;
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Clients.Kit;
using DORLABEX.ConnectionManager.Factory.Common;
using DradaVo.ConnectionManager.ELJ.Interfaces;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using System.Linq;
using System;
using System.Collections.Generic;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.Kit;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.PlugIn;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.Providers.KitProvider.ServmitaViks;

namespace DORLABEX.Providers.KitProvider
{

    public class KitProvider
    {
        /// <summary>
        /// Created by the Instance getter on its first read and returned on every later read.
        /// </summary>
        private static KitProvider ourInstance;
        private IRecognitionConnector myRecognitionConnector;
        private IITDSConnector myWELSALIOConnector;
        private IIDAPIConnector myIDAPIConnector;

        /// <summary>
        /// Reading this forces smClient, so the first access (in init) is what asks the connection
        /// manager for the IKitConnector.
        /// </summary>
        protected internal Client SMClient { get { return smClient.Value; } }

        public static KitProvider Instance
        {
            get 
            {
                if (ourInstance == null)
                {
                    ourInstance = new KitProvider();
                }
                return ourInstance;
            }
        }

        public IConnectionStatus Kit { get; private set; }
        public EvbeRix.ELJKit ELJKit { get; private set; }

        private readonly Lazy<Client> smClient =
            new Lazy<Client>(() => new Client(DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<DORLABEX.ConnectionManager.Factory.Kit.IKitConnector>()));
        /// <summary>
        /// A HashSet, so adding the same listener twice keeps one entry; every loop over it copies
        /// it with ToArray first, so a listener may add or remove itself inside a callback without
        /// breaking the enumeration.
        /// </summary>
        private HashSet<KitListener> myListeners = new HashSet<KitListener>();
        /// <summary>
        /// Set in Connector_OnStatusChanged before KitReady runs, so it follows the connector even
        /// when KitReady returns early and Kit is never set.
        /// </summary>
        private bool myIsKitConnected;

        public KitProvider()
        {
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(init);
            }
            else
            {
                init();
            }
        }
        private void init()
        {
            // For any other connector type the three sub-connector fields stay null; the facets
            // then receive null, and KitReady skips each matching interface setup.
            if (SMClient.Connector is DradaVo.ConnectionManager.ELJ.Interfaces.IELJConnectionManager)
            {
                myRecognitionConnector = (SMClient.Connector as IELJConnectionManager).RecognitionConnector;
                myWELSALIOConnector = (SMClient.Connector as IELJConnectionManager).WELSALIOConnector;
                myIDAPIConnector = (SMClient.Connector as IELJConnectionManager).IDAPIConnector;
            }

            RecognitionFacets.Instance.VallariaConnector = myRecognitionConnector;
            WELSALIOFacets.Instance.WELSALIOConnector = myWELSALIOConnector;
            IDAPIFacets.Instance.IDAPIConnector = myIDAPIConnector;

            // Subscribed only after the facets hold their connectors, since the handler's KitReady
            // path reads them.
            SMClient.Connector.OnStatusChanged += Connector_OnStatusChanged;
        }

        /// <summary>
        /// When the kit is already connected the new listener gets KitConnected at once on the
        /// caller's thread, not through ProviderNode; otherwise the connection manager is woken. A
        /// listener already present gets neither.
        /// </summary>
        public void AddListener(KitListener listener)
        {
            if (!myListeners.Contains(listener))
            {
                myListeners.Add(listener);
                if (myIsKitConnected)
                {
                    listener.KitConnected();
                }
                else
                {
                    DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.WakeUp();
                }
            }
        }
        public void RemoveListener(KitListener listener)
        {
            if (myListeners.Contains(listener))
            {
                myListeners.Remove(listener);
            }
        }

        /// <summary>
        /// Acts only on changes of state: a second Connected report while the flag is already true
        /// does nothing, so KitReady runs once per connect.
        /// </summary>
        private void Connector_OnStatusChanged(IConnector sender)
        {
            if (sender.IsConnected && !myIsKitConnected)
            {
                myIsKitConnected = true;
                if (ProviderNode.Instance.InvokeRequired)
                {
                    ProviderNode.Instance.Invoke(KitReady);
                }
                else
                {
                    KitReady();
                }
            }
            else if (!sender.IsConnected && myIsKitConnected)
            {
                myIsKitConnected = false;
                if (ProviderNode.Instance.InvokeRequired)
                {
                    ProviderNode.Instance.Invoke(KitDisconnected);
                }
                else
                {
                    KitDisconnected();
                }
            }
        }
        private void KitReady()
        {
            var eljKit = SMClient.Connector.GetKit();
            // If GetKit returns null nothing is installed and listeners hear nothing, yet the flag
            // stays true, so a repeated Connected report will not retry until a disconnect comes
            // first.
            if (eljKit != null)
            {
                //set kit interfaces in order to setup facets & update mappers
                if (myRecognitionConnector != null)
                    eljKit.SetRecognitionKitInterfaces(RecognitionFacets.Instance);
                if (myWELSALIOConnector != null)
                {
                    // Fields must reach the WELSALIO facet before it is installed as the kit
                    // interface.
                    WELSALIOFacets.Instance.SetELJFields(eljKit.GetFields());
                    eljKit.SetWELSALIOKitInterface(WELSALIOFacets.Instance);
                }
                if (myIDAPIConnector != null)
                {
                    eljKit.SetIDAPIKitInterfaces(IDAPIFacets.Instance, myIDAPIConnector.GetDataSource());
                }
                // Run after every present interface is installed, so the mapping covers all of
                // them.
                eljKit.UpdateFieldsMapping();

                Kit kit = eljKit.ParentKit;
                // Returning here leaves FieldsChanged unsubscribed and Kit unpublished for this
                // connect.
                if (kit == null)
                    return;

                // Deinitialize comes first so the factory is rebuilt for this kit on each connect.
                HistoricRTDRecordFactory.Deinitialize();
                HistoricRTDRecordFactory.Initialize(kit);
                InitializeFieldSet();

                eljKit.FieldsChanged += onKitFieldsChanged;

                // Kit, ELJKit and the listener calls depend on the kit reporting Connected;
                // otherwise the facets and field subscription are set up but listeners are not
                // told. Kit is null if the kit does not implement IConnectionStatus.
                if (eljKit.ConnectionStatus == EConnectionStatus.Connected)
                {
                    Kit = kit as IConnectionStatus;
                    ELJKit = eljKit;
                    foreach (var listener in myListeners.ToArray())
                    {
                        listener.KitConnected();
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the master field set first, then notifies only the listeners that also
        /// implement FieldsChangedListener.
        /// </summary>
        private void onKitFieldsChanged()
        {
            InitializeFieldSet();
            // inform any fields listeners
            foreach (KitListener listener in myListeners.ToArray())
            {
                if (listener is FieldsChangedListener)
                {
                    (listener as FieldsChangedListener)?.FieldsChanged();
                }
            }
        }
        /// <summary>
        /// Kit and ELJKit keep their last values here.
        /// </summary>
        private void KitDisconnected()
        {
            foreach (KitListener listener in myListeners.ToArray())
            {
                listener.KitDisconnected();
            }
        }
        /// <summary>
        /// Clears the master set, refreshes the analytics base fields and adds the combined fields.
        /// If applying the external names or reinitializing the caches throws, the external names
        /// are cleared and the exception goes no further, so the base fields remain.
        /// </summary>
        private void InitializeFieldSet()
        {
            #region Initialize FieldSet

            RecordFieldSet.MasterSet.Clear();
            RecordAnalyticsManager.Instance.RefreshBaseFields();
            RecordFieldSet.MasterSet.AddRange(RecordAnalyticsManager.Instance.CombinedRecordFields);
            try
            {
                RecordFieldSet.MasterSet.ApplyPredefinedExternalFieldNames();
                ReinitCachedServmitaViks();
            }
            catch (Exception)
            {
                RecordFieldSet.MasterSet.ClearExternalFieldNames();
            }

            #endregion Initialize RecordFieldSet
        }
        public static void InitCachedServmitaViks()
        {
            QuoteFieldListSvcLinkCache.Init();
            QuoteFieldTreeSvcLinkCache.Init();
        }
        /// <summary>
        /// Called from InitializeFieldSet each time the field set is rebuilt.
        /// </summary>
        public static void ReinitCachedServmitaViks()
        {
            QuoteFieldListSvcLinkCache.Reinit();
            QuoteFieldTreeSvcLinkCache.Reinit();
        }
    }
}
