using System.Threading;
using CommonUtility;
using BackEnd.Tests.Publisher;
using BackEnd.Tests.XLRtd;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// ZE (DradaVo.ConnectionManager.ZE → ValraTix) from the publisher's start (PublisherFixture): the ZE tab's saved "Use ZE" settings and the
    /// PERMISSION_ZE_DATA permission start the connection manager's ZE manager, whose kit signs in to the ZE stand-in with the aliases of
    /// the user's Zephyr workspace; a quote cell on an alias shows the newest value of its report. The tab's test
    /// refuses a wrong password.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class ZETests
    {
        [Fact]
        public void UseZEConnectsFromThePublishersStartAndAnAliasQuoteShowsTheReportsNewestValue()
        {
            var publisher = global::WeldeFen.ConnectionManager.Instance;
            for (int i = 0; i < 100 && publisher.ZEConnectionManager?.Output.Status?.ConnectionStatus != EConnectionStatus.Connected; i++)
                Thread.Sleep(100);
            Assert.Contains("ZE: Connected\n", publisher.Output.ConnectionStatusCombiner.ConnectionStatusString);
            var ze = FSSettingsManager.Instance.ZESettings;
            Assert.False(FSSettingsManager.Instance.TestZEConnection(ze.QueryURL, ze.Username, "wrong", ze.ClientID, out _));

            using (var excel = new ExcelCApi())
            {
                // The alias ZE@CRUDE of the workspace reads observation Crude of report EIA/Stocks; its field is ZE + observation.
                var value = excel.Calc("A1", "ICEQuote", "ZE@CRUDE", "ZECrude");
                for (int i = 0; i < 3 && !(value is double); i++)
                {
                    excel.Refresh();
                    value = excel.Calc("A1", "ICEQuote", "ZE@CRUDE", "ZECrude");
                }
                Assert.Equal(440.0, value);
            }
        }
    }
}
