// Part of the servers' stand-ins (stubs/Servers): what Program starts, and a test too.
using System;

namespace StandIns
{
    public interface IStandIn : IDisposable
    {
        /// <summary>Starts listening on loopback, at a port the stand-in picks.</summary>
        void Start();

        /// <summary>Where the client reaches it once started (a URL, or host:port for TCP).</summary>
        string Address { get; }
    }
}
