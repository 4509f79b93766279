using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    /// <summary>
    /// Service parameters payload will be deserialized of the service instruction is ServiceInstruction.Execute
    /// Service response payload will be serialized of the service instruction is ServiceInstruction.Release
    /// </summary>
    public interface ISMService : IService, IDisposable
    {
        /// <summary>
        /// The link is shared memory, so the service payload crosses it in serialized form.
        /// </summary>
        NodeSvcLink SvcLink { get; }

        /// <summary>
        /// Callers should check IsDisposed before using SvcLink on a service that may already be
        /// gone.
        /// </summary>
        bool IsDisposed { get; }
     }
}
