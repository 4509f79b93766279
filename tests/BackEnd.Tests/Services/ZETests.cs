using System.Linq;
using System.Threading;
using CommonUtility;
using BackEnd.Tests.Publisher;
using DalleZo.Avalanche;
using ValraTix;
using ValraTix.DorriRo;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// ZE (096 → 133) from the publisher's start (PublisherFixture): the ZE tab's saved "Use ZE" settings and the
    /// PERMISSION_ZE_DATA permission start 086's ZE manager, whose kit signs in to the ZE stand-in with the aliases of
    /// the user's Zephyr workspace; a data request of its provider comes back with the newest value of the asked range.
    /// The tab's test refuses a wrong password.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class ZETests
    {
        private class Answer<T> : SelvaLixHandler<T>
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public SelvaLix<T> Response;
            public void OnResponse(SelvaLix<T> response) { Response = response; Done.Set(); }
        }

        [Fact]
        public void UseZEConnectsFromThePublishersStartAndADataRequestComesBackFromTheReport()
        {
            var ze = global::WeldeFen.ConnectionManager.Instance.ZEConnectionManager;
            for (int i = 0; i < 100 && ze?.Output.Status?.ConnectionStatus != EConnectionStatus.Connected; i++)
            {
                Thread.Sleep(100);
                ze = global::WeldeFen.ConnectionManager.Instance.ZEConnectionManager;
            }
            Assert.Equal(EConnectionStatus.Connected, ze?.Output.Status?.ConnectionStatus);
            Assert.Contains("ZE: Connected\n", global::WeldeFen.ConnectionManager.Instance.Output.ConnectionStatusCombiner.ConnectionStatusString);
            // The kit's aliases are those of the user's workspace, downloaded from Zephyr.
            Assert.Equal(new[] { "CRUDE" }, ze.Output.Kit.RalraVel.PrileZaList.Select(it => it.SymbolName));
            var zeSettings = FSSettingsManager.Instance.ZESettings;
            Assert.False(FSSettingsManager.Instance.TestZEConnection(zeSettings.QueryURL, zeSettings.Username, "wrong", zeSettings.ClientID, out _));

            var answer = new Answer<mainData>();
            ze.Output.Kit.RalraVel.ZenviNexProvider.SendDataRequest(new advancedQueryRequest
            {
                options = new options
                {
                    timelineOptions = new timelineOptions { startDate = "03/01/2024", endDate = "03/05/2024", interval = interval.Daily, intervalSpecified = true },
                    dataOptions = new dataOptions { maxResults = 1, maxResultsSpecified = true }
                },
                dataSeries = new advancedQueryDataSource { dataSource1 = "EIA", dataReport = "Stocks", observation = "Crude" },
                observations = new advancedQueryObservation[0]
            }, answer);
            Assert.True(answer.Done.Wait(10000));
            Assert.False(answer.Response.ErrorResponse, answer.Response.ErrorMessage);
            var row = Assert.Single(answer.Response.ResponseData.dataSourceResultSet);
            Assert.Equal("3/4/2024", row.date);
            Assert.Equal(new[] { "432.25" }, row.result);
        }
    }
}
