using CU.ShMem;
using DORLABEX.Clients.CScreen.Requests;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CScreenProvider.Services
{
    /// <summary>
    /// The CScreenTable service
    /// </summary>
    internal class CScreenTableSvc : Service
    {
        /// <summary>
        /// Volatile so that a reply thread sees the flag set by an earlier reply.
        /// </summary>
        private volatile bool _isInitialized = false;

        /// <summary>
        /// Construct a new CScreenTable service
        /// </summary>
        /// <param name="request">The request object</param>
        /// <param name="service">The service link</param>
        /// <param name="provider">The provider</param>
        internal CScreenTableSvc(CScreenTableRequest request, NodeSvcLink service, Clients.Common.Interfaces.IClient<ICScreenConnector> provider)
            : base(request, service, provider)
        {
        }

        /// <summary>
        /// Set the reply; after the first reply, only while QB is not stopped
        /// </summary>
        protected override void SetReply()
        {
            // The first reply is always sent, whatever the global QB setting, so the table gets
            // its initial content.
            if (!_isInitialized)
            {
                base.SetReply();
                _isInitialized = true;
                return;
            }
            // Later replies are sent only while the global QB setting is not stopped; the rest are
            // skipped, not queued.
            if (!DORLABEX.Common.GlobalSettings.Instance.IsQBStopped)
                base.SetReply();
        }
    }
}
