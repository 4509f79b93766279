using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonUtility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.MultiKitHandlers;
using DalleZo.Utility;
using DradaVo.ConnectionManager;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>
    /// The one status the publisher shows (tray icon, status tab) combined from its sources' statuses (ConnectionStatusCombiner).
    /// </summary>
    public class StatusCombinerTests
    {
        private sealed class Source : IConnectionStatus, Kit
        {
            public Source(EConnectionStatus status, string text) { ConnectionStatus = status; ConnectionStatusString = ConnectionStatusDescription = text; }
            public string KitPrefix => ConnectionStatusString;
            public void Dispose() { }
            public EConnectionStatus ConnectionStatus { get; }
            public string ConnectionStatusString { get; }
            public string ConnectionStatusDescription { get; }
            public event ConnectionStatusChangedEvent ConnectionStatusChanged { add { } remove { } }
        }

        private static ConnectionStatusCombiner Combine(params EConnectionStatus[] statuses)
        {
            var combiner = new ConnectionStatusCombiner();
            foreach (var status in statuses)
                combiner.AddConnectionStatus(new Source(status, status.ToString()));
            return combiner;
        }

        [Fact]
        public void CombinesSourcesByPriority()
        {
            var none = Combine();
            Assert.Equal(EConnectionStatus.NotConnected, none.ConnectionStatus);
            Assert.Equal("Not Connected", none.ConnectionStatusString);

            Assert.Equal(EConnectionStatus.Connected, Combine(EConnectionStatus.Connecting, EConnectionStatus.Connected).ConnectionStatus);
            Assert.Equal(EConnectionStatus.PartiallyConnected, Combine(EConnectionStatus.Connecting, EConnectionStatus.PartiallyConnected).ConnectionStatus);
            Assert.Equal(EConnectionStatus.Initializing, Combine(EConnectionStatus.Connecting, EConnectionStatus.Initializing).ConnectionStatus);
            Assert.Equal(EConnectionStatus.NotConnectedAltLogin, Combine(EConnectionStatus.Connecting, EConnectionStatus.NotConnectedAltLogin).ConnectionStatus);
            Assert.Equal(EConnectionStatus.ShuttingDown, Combine(EConnectionStatus.ShuttingDown).ConnectionStatus);
            Assert.Equal(EConnectionStatus.PartiallyConnected, Combine(EConnectionStatus.Connecting, EConnectionStatus.ShuttingDown).ConnectionStatus);

            // One line a source; the description drops the last line break.
            var two = Combine(EConnectionStatus.Connecting, EConnectionStatus.Connected);
            Assert.Equal("Connecting\nConnected\n", two.ConnectionStatusString);
            Assert.Equal("Connecting\nConnected", two.ConnectionStatusDescription);

            // Another machine's login, then an expired token, outrank every source.
            two.SetTokenExpiredState(true);
            Assert.Equal(EConnectionStatus.NotConnectedTokenExpired, two.ConnectionStatus);
            Assert.Equal("Token expired", two.ConnectionStatusString);
            two.SetAltLoginState(true);
            Assert.Equal(EConnectionStatus.NotConnectedAltLogin, two.ConnectionStatus);
            Assert.Equal("Logged in from another machine", two.ConnectionStatusDescription);

            two.SetAltLoginState(false);
            two.SetTokenExpiredState(false);
            two.DisconectAll();
            Assert.Equal(EConnectionStatus.NotConnected, two.ConnectionStatus);
        }

        [Fact]
        public void AConnectingKitOutranksADisconnectedOne()
        {
            // The kits' merged status as MultiConnectionStatus builds it (MFMultiConnectionStatus is internal).
            var type = typeof(MultiConnectionStatus).Assembly.GetType("DalleZo.MultiKitHandlers.MFMultiConnectionStatus");
            Kit[] kits = { new Source(EConnectionStatus.Connected, "a"), new Source(EConnectionStatus.NotConnected, "b"), new Source(EConnectionStatus.Connecting, "c") };
            var merged = (IConnectionStatus)Activator.CreateInstance(type, new object[] { kits });
            Assert.Equal(EConnectionStatus.Connecting, merged.ConnectionStatus);
        }

        [Fact]
        public void DisconnectingAllWaitsForAReadOfTheSources()
        {
            var combiner = new ConnectionStatusCombiner();
            bool? disconnectedDuringRead = null;
            // A source whose status read starts DisconectAll on another thread and gives it half a second.
            var source = (IConnectionStatus)DynamicProxy.Create((proxy, method, parameters) =>
            {
                if (method.Name != "get_ConnectionStatus") return null;
                if (disconnectedDuringRead == null) disconnectedDuringRead = Task.Run(combiner.DisconectAll).Wait(500);
                return EConnectionStatus.Connected;
            }, new[] { typeof(IConnectionStatus) });
            combiner.AddConnectionStatus(source);

            Assert.Equal(EConnectionStatus.Connected, combiner.ConnectionStatus);
            Assert.False(disconnectedDuringRead);
        }
    }
}
