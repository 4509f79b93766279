using System;
using CU.ShMem;
using DORLABEX.Base.Connection;
using Xunit;

namespace BackEnd.Tests.Providers
{
    /// <summary>
    /// Requests served by the kit provider's links (ServmitaViks) through the publisher's CompositeProvider.
    /// </summary>
    [Collection(Publisher.PublisherCollection.Name)]
    public class KitSvcLinkTests : IDisposable
    {
        readonly Node _client = new Node();

        public KitSvcLinkTests()
        {
            Assert.True(_client.Init(), Node.LastError);
        }

        public void Dispose() => _client.Deinit();

        /// <summary>
        /// The Python facade's hibernation request, made while the provider has no kit (before the kit connects), is
        /// answered false.
        /// </summary>
        [Fact]
        public void HibernationWithoutKitRepliesFalse()
        {
            // The publisher's kit, once connected, is set aside for the request: the provider then has none loaded.
            for (int i = 0; i < 300 && DORLABEX.Providers.KitProvider.KitProvider.Instance.Kit == null; i++) System.Threading.Thread.Sleep(100);
            var provider = DORLABEX.Providers.KitProvider.KitProvider.Instance;
            var kit = provider.GetType().GetProperty(nameof(provider.Kit));
            var loaded = kit.GetValue(provider);
            kit.SetValue(provider, null);
            var rq = new TVarRecord();
            var svc = new HibernationSvc(rq);
            rq.Dispose();
            try
            {
                Assert.True(svc.WaitForReply_TotalTimeOut(10000), "no reply");
                Assert.False(svc.IsError, svc.IsError ? svc.ErrorView.ToString() : null);
                Assert.False(svc.RpView.Value);
            }
            finally
            {
                svc.Deinit();
                kit.SetValue(provider, loaded);
            }
        }
    }
}
