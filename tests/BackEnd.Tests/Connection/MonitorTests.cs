using System.Linq;
using DradaVo.ConnectionManager.Monitor;
using DradaVo.ConnectionManager.Zephyr;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>The connection monitor (DradaVo.ConnectionManager.Monitor) listing a manager's settings, as MonitorForm fills its Input box.</summary>
    public class MonitorTests
    {
        [Fact]
        public void SettingsAreListedWithPasswordMaskedAndTokenCut()
        {
            var zephyr = new ZephyrConnectionManager(null, false, "https://zephyr.example/", true, "user", "head.body.signature", "secret");
            var pairs = ((object)zephyr.Input).ToPropertyValuePairs().ToDictionary(it => it.Key, it => it.Value);

            Assert.Equal("******", pairs["Password"]);
            Assert.Equal("head.body", pairs["Token"]);
            Assert.Equal("user", pairs["Username"]);
            Assert.Equal("https://zephyr.example/", pairs["Url"]);
            Assert.Equal(true, pairs["UseToken"]);
            Assert.Empty(((object)null).ToPropertyValuePairs());
        }
    }
}
