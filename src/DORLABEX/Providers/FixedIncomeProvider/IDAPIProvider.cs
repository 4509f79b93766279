/*
 * Keeps one shared watcher over the IDAPI connector and passes its state on to registered
 * APIListener objects. The constructor hooks the connector's status event, on the ProviderNode
 * thread when needed, and that first SMClient read is what creates the Client. Status events are
 * acted on only at transitions. A connect runs APIReady, which stores the connector's data source
 * in DataSource and notifies every listener; a disconnect clears the connected flag and notifies
 * them. A listener added later is told at once whether it is connected or not entitled, so it need
 * not wait for the next transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Providers.Common;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.Clients.IDAPI;
using DORLABEX.IDAPI.Interfaces;
using DORLABEX.IDAPI.Data;
using CommonUtility;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using CU.ShMem;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DalleZo.Avalanche;
using DalleZo.Utility;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Providers.FixedIncomeProvider
{
    public class IDAPIProvider : DORLABEX.Providers.Common.Provider
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static IDAPIProvider ourInstance;        

        /// <summary>
        /// True only between a successful APIReady and the next disconnect event; both notification
        /// paths check it so a repeated event in the same state changes nothing.
        /// </summary>
        private bool myIsAPIConnected;
        /// <summary>
        /// Set by APIReady to the connector's data source; listeners read it from their
        /// APIConnected callback.
        /// </summary>
        public IDAPIDataSource DataSource;

        protected internal Client SMClient
        {
            get { return smClient.Value; }
        }        
        /// <summary>
        /// The Client, and the connector it gets from the ConnectionManager, are built on the first
        /// SMClient read, which init performs.
        /// </summary>
        readonly System.Lazy<Client> smClient =
            new System.Lazy<Client>(() => new Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<IIDAPIConnector>()));       

        public static IDAPIProvider Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new IDAPIProvider();
                }

                return ourInstance;
            }
        }

        HashSet<APIListener> myListeners = new HashSet<APIListener>();

        public IDAPIProvider()
            : base(true)
        {                       
            // init is run on the ProviderNode thread so the status handler is attached from there.
            if (ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(() => init());
                return;
            }

            init();
        }

        private void init()
        {
            SMClient.Connector.OnStatusChanged += Connector_OnStatusChanged;            
        }               

        public void AddListener(APIListener listener)
        {
            if (!myListeners.Contains(listener))
            {
                myListeners.Add(listener);
                // A late listener is brought up to date at once: connected, or not entitled when
                // the connector has no data source; otherwise it waits for APIReady.
                if (myIsAPIConnected)
                {                    
                    listener.APIConnected();
                }
                else if (SMClient.Connector.GetDataSource() == null)
                {
                    listener.APINotEntitled();
                }                 
            }
        }

        public void RemoveListener(APIListener listener)
        {
            if (myListeners.Contains(listener))
            {
                myListeners.Remove(listener);                
            }
        }

        private void Connector_OnStatusChanged(ConnectionManager.Factory.Common.IConnector sender)
        {
            if (sender.IsConnected && !myIsAPIConnected)
            {
                if (ProviderNode.Instance.InvokeRequired)
                {
                    ProviderNode.Instance.Invoke(() => APIReady());
                    return;
                }

                APIReady();
            }
            else if (!sender.IsConnected && myIsAPIConnected)
            {
                // The flag is cleared before marshaling, so a second disconnect event fails the
                // test above and does not notify again.
                myIsAPIConnected = false;
                if (ProviderNode.Instance.InvokeRequired)
                {
                    ProviderNode.Instance.Invoke(() => APIDisconnected());
                    return;
                }

                APIDisconnected();
            }
        }

        private void APIReady()
        {
            var dataSource = SMClient.Connector.GetDataSource() as IDAPIDataSource;
            // The state is checked again here because this may run later on the node thread; a
            // data source that is not an IDAPIDataSource, or not Connected, leaves the provider
            // disconnected.
            if (!myIsAPIConnected && dataSource != null && dataSource.ConnectionStatus == EConnectionStatus.Connected)
            {
                myIsAPIConnected = true;
                DataSource = dataSource;
                // Iterates a copy so a listener may add or remove listeners from inside its
                // callback.
                foreach (var listener in myListeners.ToArray())
                {
                    listener.APIConnected();
                }
            }            
        }

        private void APIDisconnected()
        {            
            foreach (var listener in myListeners.ToArray())
            {
                listener.APIDisconnected();
            }
        }
    }
}
