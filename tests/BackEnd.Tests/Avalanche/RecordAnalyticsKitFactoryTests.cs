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
        public interface IEchoFacet
        {
            string Echo(string text);
        }

        private sealed class NamedKit : Kit, IEchoFacet
        {
            public NamedKit(string prefix) { KitPrefix = prefix; }
            public string KitPrefix { get; }
            public void Dispose() { }
            public string Echo(string text) { return text ?? "null"; }
        }

        [Fact]
        public void EachProxyForwardsToItsOwnKit()
        {
            Kit first = RecordAnalyticsKitFactory.Create(new NamedKit("A"));
            Kit second = RecordAnalyticsKitFactory.Create(new NamedKit("B"));
            Assert.Equal("A", first.KitPrefix);
            Assert.Equal("B", second.KitPrefix);
        }

        [Fact]
        public void ANullArgumentIsPassedOnToTheKit()
        {
            var proxy = (IEchoFacet)RecordAnalyticsKitFactory.Create(new NamedKit("A"));
            Assert.Equal("null", proxy.Echo(null));
            Assert.Equal("x", proxy.Echo("x"));
        }
    }
}
