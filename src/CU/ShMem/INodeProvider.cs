/*
 * Provider that can be started and stopped and reports IsRunning, and also listens for service
 * links being added, removed or refreshed.
 */
using System;
using System.Net.Configuration;
using CU.Core;
using CU.Logger;

namespace CU.ShMem
{
    public interface INodeProvider : IDisposable, INodeSvcLinkManagerListener
	{
        bool Start();
        void Stop();
        bool IsRunning { get; }
    }
}  
