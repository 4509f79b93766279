/*
 * Holds the shared provider whose DataSource the cell links read. Instance creates the object on
 * first access. If the caller is not on the ProviderNode thread, the constructor runs init there
 * through Invoke. Otherwise it calls init directly. init reads SMClient, which triggers the Lazy
 * to build a Client around the IITDSConnector from the connection manager. init then stores the
 * connector's data source.
 */
using System;
using CU.ShMem;
using DORLABEX.Clients.WELSALIO;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.WELSALIO.Data;


namespace DORLABEX.Providers.WELSALIOProvider
{
    public class WELSALIOProvider
    {
        private static WELSALIOProvider ourInstance;
        protected internal Client SMClient => smClient.Value;

        #region Ctor

        public WELSALIOProvider()
        {
            if(ProviderNode.Instance.InvokeRequired)
            {
                ProviderNode.Instance.Invoke(new TCallback0.DCallback(init));
                return;
            }

            init();
        }

        private void init()
        {
            // Null when the client, its connector or the data source is missing, or the source is
            // not an WELSALIODataSource.
            this.DataSource = (this.SMClient?.Connector?.GetDataSource()) as WELSALIODataSource; // can be null
        }

        #endregion

        #region Public members

        public static WELSALIOProvider Instance
        {
            get
            {
                if(ourInstance==null)
                {
                    ourInstance = new WELSALIOProvider();
                }
                return ourInstance;
            }
        }

        /// <summary>
        /// Stays null when init could not resolve a WELSALIODataSource.
        /// </summary>
        public WELSALIODataSource DataSource;
        #endregion
        #region Callbacks

        #endregion
        #region Helpers

        /// <summary>
        /// Built on the first SMClient read, which happens in init. Later reads reuse the same
        /// Client.
        /// </summary>
        private readonly Lazy<Client> smClient =new Lazy<Client>(() =>
        {
            return new Client(ConnectionManager.Factory.ConnectionManager.Instance.Get<IITDSConnector>());
        });
        #endregion
    }
}
