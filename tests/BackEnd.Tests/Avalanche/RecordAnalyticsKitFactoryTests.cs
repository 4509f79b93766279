using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.PlugIn;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// The analytics proxy laid over a kit: calls other than the record, field and symbol-validity ones go on
    /// to the kit the proxy was made for.
    /// </summary>
    public class RecordAnalyticsKitFactoryTests
    {
        private sealed class NamedKit : Kit
        {
            public NamedKit(string prefix) { KitPrefix = prefix; }
            public string KitPrefix { get; }
            public void Dispose() { }
        }

        [Fact]
        public void EachProxyForwardsToItsOwnKit()
        {
            Kit first = RecordAnalyticsKitFactory.Create(new NamedKit("A"));
            Kit second = RecordAnalyticsKitFactory.Create(new NamedKit("B"));
            Assert.Equal("A", first.KitPrefix);
            Assert.Equal("B", second.KitPrefix);
        }
    }
}
