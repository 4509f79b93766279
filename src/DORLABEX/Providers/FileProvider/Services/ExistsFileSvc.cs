/*
 * Replies to the linked service with a scalar flag, then disposes itself.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class ExistsFileSvc : ProxyService
    {
        public ExistsFileSvc(NodeSvcLink service, bool exists) : base(service)
        {
            // The boolean is passed straight through, not mapped to 0 or 1.
            SetReply(SMValueFactory.Instance.ConstructScalar(exists));
            Dispose();
        }
    }
}
