/*
 * Sends the linked service a scalar status reply, then disposes itself inside the constructor.
 */
using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.FileProvider.Services
{
    public class DeleteFileSvc : ProxyService
    {
        public DeleteFileSvc(NodeSvcLink service, bool succeeded) : base(service)
        {
            // A success flag maps to 0 and a failure flag to 1.
            SetReply(SMValueFactory.Instance.ConstructScalar(succeeded ? 0 : 1));
            Dispose();
        }
    }
}
