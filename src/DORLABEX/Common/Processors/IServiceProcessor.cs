using DORLABEX.Common.Services;

namespace DORLABEX.Common.Processors
{
    /// <summary>
    /// Defines what a service is required to do.
    /// In this incantation, only one service is allowed per service id, and that service is the provisioner of content-based data sent back to the requester 
    /// </summary>
    public interface IServiceProcessor
    {
        /// <summary>
        /// The summary allows one service per ID, so registration is keyed by that ID.
        /// </summary>
        void Register(ISMService svc);
        void Unregister(ISMService svc);
        /// <summary>
        /// Execute and Release both take the shared memory link, not the service itself.
        /// </summary>
        void Execute(CU.ShMem.NodeSvcLink svcLink);
        void Release(CU.ShMem.NodeSvcLink svcLink);
    }
}
