using System;

namespace RtdLibCLR
{
    /// <summary>
    /// The RTD bus server of the native RTD library (RtdLibCLR.RtdServerCLR), created through
    /// RtdLibProxy.Factory.CreateServer.
    /// </summary>
    public interface IRtdServerCLR : IDisposable
    {
        bool Start();
        void Stop();
        bool IsRunning();
    }
}
