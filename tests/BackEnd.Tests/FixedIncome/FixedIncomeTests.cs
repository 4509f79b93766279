using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommonUtility;
using DalleZo.Avalanche;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DORLABEX.WELSALIO.Data;
using DradaVo.ConnectionManager.IDAPI;
using DradaVo.ConnectionManager.WELSALIO;
using StandIns;
using Xunit;

namespace BackEnd.Tests.FixedIncome
{
    /// <summary>
    /// The publisher's IDAPI (090 over 039) and WELSALIO (092 over 042) connection managers against the stand-ins,
    /// both started once, answering from one data file the tests write.
    /// </summary>
    public sealed class FixedIncomeFixture : IDisposable
    {
        public const string Data = @"{
  ""idapi"": {
    ""cap"": 10,
    ""fields"": {
      ""debt.coupon"": { ""name"": ""Coupon"", ""dataType"": ""double"", ""category"": ""Terms|Coupon"" },
      ""debt.maturity_date"": { ""name"": ""Maturity Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" },
      ""masterInformation.instrumentMaster.primaryCurrencyCode"": { ""name"": ""Currency"", ""category"": ""Terms"" },
      ""masterInformation.instrumentMaster.apex_asset_type"": { ""name"": ""Asset Type Code"", ""category"": ""Terms"" },
      ""masterInformation.instrumentMaster.issuerName"": { ""name"": ""Issuer Name"", ""category"": ""Issuer"", ""export"": false }
    },
    ""bonds"": {
      ""XS0000000AA1"": { ""debt"": { ""coupon"": 4.25, ""maturityDate"": ""2030-05-15"" }, ""masterInformation"": { ""instrumentMaster"": { ""primaryCurrencyCode"": ""USD"", ""issuerName"": ""Acme"" } }, ""priceMaster"": { ""bidPrice"": 99.5 } },
      ""XS0000000BB2"": { ""debt"": { ""coupon"": 1.5 }, ""masterInformation"": { ""instrumentMaster"": { ""primaryCurrencyCode"": ""EUR"" } }, ""priceMaster"": { ""bidPrice"": 101.25 } }
    },
    ""curves"": {
      ""USD_GOVT"": { ""header"": { ""curveID"": ""USD_GOVT"", ""primaryName"": ""US Treasury"" }, ""points"": [
        { ""date"": ""2024-01-02"", ""tenor"": ""1Y"", ""parYield"": 4.8 }, { ""date"": ""2024-01-02"", ""tenor"": ""10Y"", ""parYield"": 3.9 },
        { ""date"": ""2024-01-03"", ""tenor"": ""1Y"", ""parYield"": 4.7 }, { ""date"": ""2024-01-03"", ""tenor"": ""10Y"", ""parYield"": 4.0 } ] }
    }
  },
  ""welsalio"": {
    ""markets"": {
      ""BRN FMZ0024!"": { ""key"": 101, ""settle"": 80.0, ""prevSettle"": 79.0,
        ""orders"": [ { ""side"": ""bid"", ""price"": 80.1, ""qty"": 5 }, { ""side"": ""bid"", ""price"": 80.2, ""qty"": 3 }, { ""side"": ""offer"", ""price"": 80.4, ""qty"": 2 } ],
        ""deals"": [ { ""price"": 80.3, ""qty"": 10, ""time"": ""2024-01-03T10:00:00Z"" }, { ""price"": 80.1, ""qty"": 30, ""time"": ""2024-01-03T09:00:00Z"" } ] },
      ""TFM FMZ0024!"": { ""key"": 202, ""settle"": 30.0,
        ""orders"": [], ""deals"": [ { ""price"": 31.5, ""qty"": 4, ""time"": ""2024-01-03T11:00:00Z"" } ] }
    }
  }
}";

        public readonly string File = Path.Combine(Path.GetTempPath(), "fi-" + Guid.NewGuid().ToString("N") + ".json");
        public readonly StandInData Stand;
        public readonly IDAPI Idapi;
        public readonly Welsalio WebIce;
        public readonly IDAPIConnectionManager IdapiManager;
        public readonly WELSALIOConnectionManager WebIceManager;

        public FixedIncomeFixture()
        {
            System.IO.File.WriteAllText(File, Data);
            Stand = new StandInData(File);
            Idapi = new IDAPI(Stand);
            Idapi.Start();
            WebIce = new Welsalio(Stand);
            WebIce.Start();
            IdapiManager = new IDAPIConnectionManager(Idapi.Address, Idapi.Address, "sso-token");
            IdapiManager.Connect();
            WebIceManager = new WELSALIOConnectionManager(WebIce.Address, "sso-token", true, true);
            WebIceManager.Connect();
            Assert.True(Wait(() => IdapiManager.IsConnected && WebIceManager.IsConnected), IdapiManager.GetStatusDescription() + " / " + WebIceManager.GetStatusDescription());
        }

        public static bool Wait(Func<bool> done, int ms = 15000)
        {
            for (var end = DateTime.UtcNow.AddMilliseconds(ms); DateTime.UtcNow < end; Thread.Sleep(50))
                if (done()) return true;
            return done();
        }

        public void Dispose()
        {
            WebIceManager.Dispose();
            IdapiManager.Dispose();
            WebIce.Dispose();
            Idapi.Dispose();
            Stand.Dispose();
            System.IO.File.Delete(File);
        }
    }

    [CollectionDefinition(Name)]
    public class FixedIncomeCollection : ICollectionFixture<FixedIncomeFixture>
    {
        public const string Name = "FixedIncome";
    }

    [Collection(FixedIncomeCollection.Name)]
    public class FixedIncomeTests
    {
        readonly FixedIncomeFixture _f;
        public FixedIncomeTests(FixedIncomeFixture f) => _f = f;

        IDAPIDataSource Source => (IDAPIDataSource)_f.IdapiManager.GetDataSource();

        static T Done<T>(T request) where T : StatusSource
        {
            Assert.True(FixedIncomeFixture.Wait(() => request.StatusCode != StatusCode.Downloading), "no answer");
            Assert.True(request.StatusCode == StatusCode.Ok, request.StatusDescription?.ToString());
            return request;
        }

        /// <summary>
        /// A cell's field (batched per identifier) and a table's fields come from the bond's tags; a mapped code
        /// reads as its name; the limits count the instruments answered against the cap.
        /// </summary>
        [Fact]
        public void CellTableAndLimitsComeFromTheBonds()
        {
            var coupon = Source.GetFieldForName("Coupon");
            var cell = Done((StatusSource)Source.GetDataForSingle("XS0000000AA1", coupon));
            Assert.Equal(4.25, ((IIDAPIRequest)cell).ReadField("XS0000000AA1", coupon));

            var fields = new[] { "Coupon", "Currency", "Bid Price", "Maturity Date" }.Select(Source.GetFieldForName).ToArray();
            var table = (IIDAPIRequest)Done((StatusSource)Source.GetDataFor(new[] { "XS0000000AA1", "XS0000000BB2" }, fields));
            Assert.Equal(1.5, table.ReadField("XS0000000BB2", fields[0]));
            Assert.Equal("Euro", table.ReadField("XS0000000BB2", fields[1]));
            Assert.Equal(99.5, table.ReadField("XS0000000AA1", fields[2]));
            Assert.Equal(new DateTime(2030, 5, 15), table.ReadField("XS0000000AA1", fields[3]));
            Assert.Equal("2", Source.GetAccountingInfo(1));
            Assert.Equal("10", Source.GetAccountingInfo(2));
        }

        /// <summary>An identifier the server does not know comes back with its error, and no values.</summary>
        [Fact]
        public void UnknownIdentifierAnswersWithItsError()
        {
            var coupon = Source.GetFieldForName("Coupon");
            var rq = (IIDAPIRequest)Done((StatusSource)Source.GetDataFor(new[] { "XS0000000ZZ9" }, new[] { coupon }));
            Assert.Equal("Unknown identifier XS0000000ZZ9", rq.ReadField("XS0000000ZZ9", IDAPIFields.ErrorMessage));
            Assert.True(double.IsNaN((double)rq.ReadField("XS0000000ZZ9", coupon)) || Value.IsUndefined((double)rq.ReadField("XS0000000ZZ9", coupon)));
        }

        /// <summary>
        /// The field list holds the mapped fields the catalogue exports (price master fields always), under their
        /// tree paths, in the catalogue's category order.
        /// </summary>
        [Fact]
        public void FieldListAndTreeFollowTheCatalogue()
        {
            var names = Source.AllFields.Where(f => !string.IsNullOrEmpty(f.TreePath)).Select(f => f.Name).ToList();
            Assert.Contains("Coupon", names);
            Assert.Contains("Bid Price", names);
            Assert.DoesNotContain("Issuer Name", names);
            Assert.Equal("Terms|Coupon", Source.GetFieldForName("Coupon").TreePath);
            Assert.Equal(new[] { "Terms", "Terms|Coupon", "Terms|Dates", "Issuer" }, Source.TreePaths);
        }

        /// <summary>
        /// A daily bond-curve request answers the asked tenor's points between the dates, each row at its curve
        /// date, with the curve's header; a tenor-list request answers the tenors the curve has.
        /// </summary>
        [Fact]
        public void BondCurvePointsAndTenors()
        {
            var rq = Done((StatusSource)Source.GetCurvesDataFor(new[] { "USD_GOVT 10Y" }, null, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), ECurveDataRequestType.Daily));
            var curve = (IIDAPIBondCurveRequest)rq;
            var rows = curve.GetValues("USD_GOVT 10Y");
            var parYield = IDAPIHistoryFields.GetBondCurvesFieldByName("Par Yield-Bid (PY-B)");
            Assert.Equal(new[] { 3.9, 4.0 }, rows.Select(r => (double)r[parYield]));
            Assert.Equal(new DateTime(2024, 1, 3), ((DateTime)rows[1][IDAPIHistoryFields.BarTime]).Date);
            Assert.Equal("US Treasury", curve.ReadHeaderField("USD_GOVT 10Y", IDAPIHistoryFields.GetBondCurvesFieldByName("Primary Name")));

            var tenors = (IIDAPIBondCurveRequest)Done((StatusSource)Source.GetCurvesDataFor(new[] { "USD_GOVT" }, null, DateTime.MinValue, DateTime.MinValue, ECurveDataRequestType.None));
            Assert.Equal("1Y 10Y", tenors.GetValues("USD_GOVT").First()[IDAPIHistoryFields.Tenors]);
        }

        /// <summary>
        /// WebICE cells for two markets: each symbol maps to its market key, its record fills from the market's
        /// orders, deals and settlements; a deal the data file adds updates the last price, high and volume.
        /// </summary>
        [Fact]
        public void WebIceRecordsForTwoMarketsAndADealUpdate()
        {
            var source = (WELSALIODataSource)_f.WebIceManager.GetDataSource();
            var brent = (WELSALIORecord)source.GetRecordFor("BRN FMZ0024!");
            var gas = (WELSALIORecord)source.GetRecordFor("TFM FMZ0024!");
            Assert.True(FixedIncomeFixture.Wait(() => brent.StatusCode == StatusCode.Ok && gas.StatusCode == StatusCode.Ok), brent.StatusDescription + " / " + gas.StatusDescription);
            Assert.Equal(80.2, brent.ReadField(WELSALIOFields.BstHitPrc));
            Assert.Equal(80.4, brent.ReadField(WELSALIOFields.BstLiftPrc));
            Assert.Equal(80.3, brent.ReadField(WELSALIOFields.LastPrc));
            Assert.Equal(40, brent.ReadField(WELSALIOFields.Vol));
            Assert.Equal(31.5, gas.ReadField(WELSALIOFields.LastPrc));

            File.WriteAllText(_f.File, FixedIncomeFixture.Data.Replace(@"""deals"": [ { ""price"": 80.3", @"""deals"": [ { ""price"": 81.0, ""qty"": 5, ""time"": ""2024-01-03T12:00:00Z"" }, { ""price"": 80.3"));
            try
            {
                Assert.True(FixedIncomeFixture.Wait(() => Equals(brent.ReadField(WELSALIOFields.LastPrc), 81.0)), "no update");
                Assert.Equal(81.0, brent.ReadField(WELSALIOFields.High));
                Assert.Equal(45, brent.ReadField(WELSALIOFields.Vol));
            }
            finally { File.WriteAllText(_f.File, FixedIncomeFixture.Data); }
        }
    }
}
