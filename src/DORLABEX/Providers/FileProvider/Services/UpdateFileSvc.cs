/*
 * Replies to the linked service with a scalar status, then disposes itself within the constructor.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class UpdateFileSvc : ProxyService
    {
        public UpdateFileSvc(NodeSvcLink service, bool succeeded) : base(service)
        {
            // Success is reported as 0 and failure as 1.
            SetReply(SMValueFactory.Instance.ConstructScalar(succeeded ? 0 : 1));
            Dispose();
        }
    }
}
