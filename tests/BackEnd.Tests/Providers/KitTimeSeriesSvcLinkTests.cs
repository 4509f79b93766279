using System;
using System.Collections.Generic;
using System.Threading;
using BackEnd.Tests.Publisher;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DalleZo.Avalanche.ProxyKitSupport;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.KitProvider;
using DORLABEX.Providers.KitProvider.ServmitaViks;
using Xunit;

namespace BackEnd.Tests.Providers
{
    /// <summary>
    /// The kit provider's time-series links when the kit connects again: each link answers on the publisher's provider node
    /// (the publisher fixture's), as the CompositeProvider's link factory builds it.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class KitTimeSeriesSvcLinkTests
    {
        /// <summary>A connected kit whose flex dictionary lists two multi-time-reference exchanges.</summary>
        sealed class TwoExchangeKit : ProxyKit, IConnectionStatus
        {
            public TwoExchangeKit() : base(null) { }
            public override string GetMultiTimeRefList() => "CME|EUREX|";
            public EConnectionStatus ConnectionStatus => EConnectionStatus.Connected;
            public string ConnectionStatusString => "";
            public string ConnectionStatusDescription => "";
            public event ConnectionStatusChangedEvent ConnectionStatusChanged { add { } remove { } }
        }

        /// <summary>A connected kit that answers each alias request at once, with ES aliased to ES#.</summary>
        sealed class AliasKit : ProxyKit, IConnectionStatus
        {
            public AliasKit() : base(null) { }
            public override void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
                => callback(new Dictionary<string, string> { { "ES", "ES#" } });
            public EConnectionStatus ConnectionStatus => EConnectionStatus.Connected;
            public string ConnectionStatusString => "";
            public string ConnectionStatusDescription => "";
            public event ConnectionStatusChangedEvent ConnectionStatusChanged { add { } remove { } }
        }

        /// <summary>Runs action on the provider node with the kit provider's kit set to kit, then puts the kit back.</summary>
        static void OnProviderNode(IConnectionStatus kit, Action action)
        {
            var setKit = typeof(KitProvider).GetProperty(nameof(KitProvider.Kit)).GetSetMethod(true);
            Exception error = null;
            var done = new ManualResetEventSlim();
            ProviderNode.Instance.Invoke(() =>
            {
                var saved = KitProvider.Instance.Kit;
                try
                {
                    setKit.Invoke(KitProvider.Instance, new object[] { kit });
                    action();
                }
                catch (Exception e) { error = e; }
                finally
                {
                    setKit.Invoke(KitProvider.Instance, new object[] { saved });
                    done.Set();
                }
            });
            Assert.True(done.Wait(10000), "the provider node did not run it");
            Assert.Null(error);
        }

        [Fact]
        public void MultiTimeReferenceListIsNotRepeatedOnReconnect()
        {
            var nodeLink = new NodeSvcLink(null, FlatHandle.Null, 0);
            try
            {
                OnProviderNode(new TwoExchangeKit(), () =>
                {
                    var link = new TimeSeriesMultiTimeReferenceSvcLink(nodeLink);
                    link.KitConnected();
                    link.KitConnected(); // the kit connected again
                    link.Release();
                });
                Assert.Equal(new[] { "CME", "EUREX" }, new TStringArrayView(nodeLink.RpData).GetStringArray());
            }
            finally { nodeLink.Deinit(); }
        }

        [Fact]
        public void AliasQueryReplyIsNotRepeatedOnReconnect()
        {
            var request = XLAliasQueryParams.Construct(new[] { "es" });
            var nodeLink = new NodeSvcLink(null, request.GetHandle(), 0);
            try
            {
                OnProviderNode(new AliasKit(), () =>
                {
                    var link = new AliasQuerySvcLink(nodeLink);
                    link.KitConnected();
                    link.KitConnected(); // the kit connected again
                    link.Release();
                });
                Assert.Equal(new[] { "ES#" }, new TStringArrayView(nodeLink.RpData).GetStringArray());
            }
            finally { nodeLink.Deinit(); }
        }
    }
}
