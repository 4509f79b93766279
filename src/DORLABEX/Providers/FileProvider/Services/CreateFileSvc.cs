/*
 * Replies to the linked service with a scalar status, then disposes itself during construction.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class CreateFileSvc : ProxyService
    {
        public CreateFileSvc(NodeSvcLink service, bool succeeded) : base(service)
        {
            // True becomes 0 and false becomes 1.
            SetReply(SMValueFactory.Instance.ConstructScalar(succeeded ? 0 : 1));
            Dispose();
        }
    }
}
