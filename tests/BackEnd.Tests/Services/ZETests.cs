using System;
using System.IO;
using System.Threading;
using CommonUtility;
using DalleZo.Avalanche;
using StandIns;
using ValraTix;
using ValraTix.DorriRo;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// ZE (133) against the stand-in: the ZE tab's "Use ZE" test connects only with the account the data file holds,
    /// and a connected provider's data request comes back with the newest value of the asked range.
    /// </summary>
    public class ZETests
    {
        private class Answer<T> : SelvaLixHandler<T>
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public SelvaLix<T> Response;
            public void OnResponse(SelvaLix<T> response) { Response = response; Done.Set(); }
        }

        [Fact]
        public void UseZEConnectsAndADataRequestComesBackFromTheReport()
        {
            var file = Path.Combine(Path.GetTempPath(), "ze-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, @"{""ze"":{""accounts"":[{""user"":""zu"",""password"":""zp"",""clientId"":""acme""}],
                ""reports"":[{""dataSource"":""EIA"",""dataReport"":""Stocks"",""interval"":""Daily"",""rows"":[
                  {""date"":""2024-03-01"",""values"":{""Crude"":""430.5""}},{""date"":""2024-03-04"",""values"":{""Crude"":""432.25""}},
                  {""date"":""2024-03-08"",""values"":{""Crude"":""440""}}]}]}}");
            try
            {
                using (var data = new StandInData(file))
                using (var server = new ZE(data))
                {
                    server.Start();
                    var address = server.Address + "ze";
                    Assert.False(FSSettingsManager.Instance.TestZEConnection(address, "zu", "wrong", "acme", out _));
                    Assert.True(FSSettingsManager.Instance.TestZEConnection(address, "zu", "zp", "acme", out var message), message);

                    var provider = new ZenviNexProvider();
                    provider.Init("zu", "zp", "acme", address);
                    for (int i = 0; i < 100 && provider.StatusCode != StatusCode.Ok; i++) Thread.Sleep(100);
                    var answer = new Answer<mainData>();
                    provider.SendDataRequest(new advancedQueryRequest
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
            finally { File.Delete(file); }
        }
    }
}
