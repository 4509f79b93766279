/*
 * Live service for a single row; all behaviour comes from Service, bound here to the row request
 * type.
 */
using CU.ShMem;

using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.RecognitionProvider.Services
{
    internal class RecognitionRowSvc : Service
    {
        #region Constructors

        /// <summary>
        /// Forwards the request, node link and client to Service unchanged.
        /// </summary>
        internal RecognitionRowSvc(RecognitionRowRequest request, NodeSvcLink service, IClient<IRecognitionConnector> provider)
            : base(request, service, provider)
        {
        }

        #endregion
    }
}
