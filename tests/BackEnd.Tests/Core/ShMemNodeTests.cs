using System.Threading;
using CU.ShMem;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>
    /// The shared-memory node as the RTD server, the worksheet functions and the Python facade use it:
    /// a client node on the calling thread, a provider node on a worker thread (as the publisher runs
    /// it), one request sent as a link and answered through the provider.
    /// </summary>
    public class ShMemNodeTests
    {
        static void WithProviderAndClient(DConstructNodeProvider construct, System.Action<WorkerNodeRunner> body)
        {
            var provider = new WorkerNodeRunner();
            Assert.True(provider.StartProvider(construct, true), Node.LastError);
            var client = new Node();
            try
            {
                Assert.True(client.Init(), Node.LastError);
                body(provider);
            }
            finally
            {
                client.Deinit();
                provider.Stop(5000);
            }
        }

        static NodeSvc Request(string text)
        {
            var rq = FlatHandle.AllocString(text);
            var svc = new NodeSvc(TSvcType.MarketData, rq, null);
            rq.Release();
            return svc;
        }

        /// <summary>The provider's link count, read on the provider's own thread.</summary>
        static int ProviderLinkCount(WorkerNodeRunner provider)
        {
            int count = -1;
            var done = new ManualResetEventSlim();
            provider.Node.Invoke(new TCallback0.DCallback(() => { count = NodeSvcLinkManager.Instance.Count; done.Set(); }));
            Assert.True(done.Wait(5000));
            return count;
        }

        [Fact]
        public void RequestIsAnsweredRefreshedAndUnlinked()
        {
            WithProviderAndClient(DemoProvider_SnapshotCounter.Construct, provider =>
            {
                var svc = Request("CL");
                Assert.True(svc.WaitForReply(10000), "no reply");
                Assert.True(svc.Status.IsFulfilled);
                Assert.Equal(1, svc.RpVarView.GetInt());

                Assert.True(NodeSvcUtil.WaitUntil(() => svc.IsLinked, 5000), "no link id");
                Assert.True(svc.Refresh());
                Assert.True(NodeSvcUtil.WaitUntil(() => svc.RpVarView.GetInt() == 2, 5000), "refresh not answered");
                Assert.Equal(1, ProviderLinkCount(provider));

                svc.Deinit();
                Assert.True(svc.Status.IsInactive);
                for (int i = 0; i < 100 && ProviderLinkCount(provider) != 0; i++)
                    Thread.Sleep(50);
                Assert.Equal(0, ProviderLinkCount(provider));
            });
        }

        [Fact]
        public void ProxyIsRegisteredUnderItsID()
        {
            var proxy = new NodeSvcProxy();
            Assert.Same(proxy, NodeSvcProxyManager.Instance.Find(proxy.ID));
            proxy.Init(null);
            Assert.Same(proxy, NodeSvcProxyManager.Instance.Find(proxy.ID));
            proxy.Deinit();
        }

        [Fact]
        public void ReleasedArrayIsNoLongerRegistered()
        {
            var array = new NodeSvcArraySvc();
            Assert.Same(array, NodeSvcArrayManager.Instance.Find(array.ID));
            array.Release();
            Assert.Null(NodeSvcArrayManager.Instance.Find(array.ID));
        }

        [Fact]
        public void SortedReplaceOverwritesAnItemThatComparesEqual()
        {
            using (var tens = new TFlatArray<int>())
            {
                tens.Append(10);
                tens.Append(20);
                Assert.Equal(1, tens.SortedReplace(25, (x, y) => (x / 10).CompareTo(y / 10)));
                Assert.Equal(2u, tens.Count);
                Assert.Equal(25, tens.GetAt(1));
            }
        }

        [Fact]
        public void ErrorReplyRejectsTheRequest()
        {
            WithProviderAndClient(DemoProvider_Error.Construct, provider =>
            {
                var svc = Request("CL");
                Assert.True(svc.WaitForReply(10000), "no reply");
                Assert.True(svc.Status.IsRejected);
                Assert.True(svc.IsError);
                Assert.Equal("Error from Error Provider", svc.RpVarView.GetErrorString());
                svc.Deinit();
            });
        }
    }
}
