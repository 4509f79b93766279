using System;
using System.Threading;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Kit;
using DORLABEX.ConnectionManager.Kit.Entities;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>
    /// DORLABEX.ConnectionManager.Kit's KitConnectionManager following its kit's connection status events.
    /// </summary>
    public class KitConnectionManagerTests
    {
        /// <summary>Runs each posted action at once, on the calling thread.</summary>
        private sealed class InlineWorker : IWorker
        {
            public bool IsPostingThread => true;
            public bool IsDisposed => false;
            public void Post(Action action) => action();
            public bool ExecuteSync(Action action, int timeout = 60000, CancellationTokenSource cancellationToken = null) { action(); return true; }
            public ITimer GetTimer(int interval) => null;
            public void Dispose() { }
        }

        [Fact]
        public void ALostKitIsTornDownButAConnectingOneIsKept()
        {
            var manager = new KitConnectionManager(new InlineWorker());
            manager.Connect();
            var kit = manager.GetKit();

            kit.OnServerConnectionEstablished(); // the kit reports Connecting
            Assert.Equal(Status.Connecting, manager.Output.Status);
            Assert.Same(kit, manager.GetKit());

            kit.OnServerConnectionTerminated(); // the kit reports Not Connected
            Assert.Equal(Status.Disconnected, manager.Output.Status);
            Assert.Null(manager.GetKit());
        }
    }
}
