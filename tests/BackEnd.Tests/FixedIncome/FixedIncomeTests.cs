using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Publisher;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.Enums;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base.WebIce;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.FixedIncome
{
    /// <summary>
    /// The add-in's fixed-income, bond-curve and WebICE requests to the publisher (PublisherFixture): from a client
    /// node through the provider node to the FixedIncomeProvider's and WELSALIOProvider's links, the publisher's IDAPI and WELSALIO
    /// managers and the stand-ins, answering from the data file's "idapi" and "welsalio" sections below.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class FixedIncomeTests : IDisposable
    {
        /// <summary>The data file's "idapi" and "welsalio" sections (PublisherFixture writes them).</summary>
        public static readonly JObject Data = JObject.Parse(@"{
  ""idapi"": {
    ""cap"": 10,
    ""fields"": {
      ""debt.coupon"": { ""name"": ""Coupon"", ""dataType"": ""double"", ""category"": ""Terms|Coupon"" },
      ""debt.maturity_date"": { ""name"": ""Maturity Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" },
      ""masterInformation.instrumentMaster.primaryCurrencyCode"": { ""name"": ""Currency"", ""category"": ""Terms"" },
      ""masterInformation.instrumentMaster.apex_asset_type"": { ""name"": ""Asset Type Code"", ""category"": ""Terms"" },
      ""masterInformation.instrumentMaster.issuerName"": { ""name"": ""Issuer Name"", ""category"": ""Issuer"", ""export"": false },
      ""masterInformation.organizationMaster.primary_name"": { ""name"": ""Primary Name (Issuer)"", ""category"": ""Issuer"" },
      ""masterInformation.instrumentMaster.issue_date"": { ""name"": ""Issue Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" },
      ""debt.fixed_income.accrual_date"": { ""name"": ""Accrual Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" },
      ""debt.fixed_income.first_settlement_date"": { ""name"": ""First Settlement Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" },
      ""debt.fixed_income.prospectus_date"": { ""name"": ""Sale/Prospectus Date"", ""dataType"": ""date"", ""category"": ""Terms|Dates"" }
    },
    ""bonds"": {
      ""XS0000000AA1"": { ""debt"": { ""coupon"": 4.25, ""maturityDate"": ""2030-05-15"", ""fixedIncome"": { ""accrualDate"": ""2020-05-11"" } },
        ""masterInformation"": { ""instrumentMaster"": { ""primaryCurrencyCode"": ""USD"", ""issuerName"": ""Acme"", ""apexAssetType"": ""1"", ""issueDate"": ""2020-05-15"" }, ""organizationMaster"": { ""primaryName"": ""Acme Corp"" } },
        ""priceMaster"": { ""bidPrice"": 99.5, ""evaluationDate1600NewYork"": ""2024-01-03"" } },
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
}");

        readonly PublisherFixture _fixture;
        readonly Node _client = new Node();

        public FixedIncomeTests(PublisherFixture fixture)
        {
            _fixture = fixture;
            Assert.True(_client.Init(), Node.LastError);
        }

        public void Dispose() => _client.Deinit();

        static T Answered<T>(T svc) where T : INodeSvc
        {
            Assert.True(NodeSvcUtil.WaitForReply(svc, 20000), "no reply");
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            return svc;
        }

        static object Cell(string identifier, string field)
        {
            using (var svc = Answered(FixedIncomeCellSvc.Construct("[Book1]Sheet1!$A$1", identifier, field, true)))
                return svc.ObjValue;
        }

        /// <summary>
        /// A fixed-income cell and a table come from the bond's tags (a mapped code reads as its name, a date as a
        /// date); the limits cells count the instruments answered against the cap.
        /// </summary>
        [Fact]
        public void CellTableAndLimitsComeFromTheBonds()
        {
            Assert.Equal(4.25, Cell("XS0000000AA1", "Coupon"));

            var rq = new XLFixedIncomeParams();
            rq.SymbolList.AppendRange(new[] { "XS0000000AA1", "XS0000000BB2" });
            rq.FieldList.AppendRange(new[] { "Coupon", "Currency", "Bid Price", "Maturity Date" });
            rq.Base.IsSnapshot.Set(true);
            using (var table = Answered(new FixedIncomeTableSvc(rq)))
            {
                rq.Dispose();
                Assert.Equal(1.5, table.GetObjValue("XS0000000BB2", "Coupon"));
                Assert.Equal("Euro", table.GetObjValue("XS0000000BB2", "Currency"));
                Assert.Equal(99.5, table.GetObjValue("XS0000000AA1", "Bid Price"));
                Assert.Equal(new CU.Date(2030, 5, 15), table.GetObjValue("XS0000000AA1", "Maturity Date"));
            }

            foreach (var (report, expected) in new[] { (1, "2"), (2, "10") })
                using (var limits = Answered(new FixedIncomeLimitsSvc(new TScalar<int> { Value = report })))
                    Assert.Equal(expected, limits.RpView.GetString());
        }

        /// <summary>An identifier the server does not know: the cell shows the server's error.</summary>
        [Fact]
        public void UnknownIdentifierShowsTheServersError()
        {
            Assert.Equal("Unknown identifier XS0000000ZZ9", Cell("XS0000000ZZ9", "Coupon"));
        }

        /// <summary>
        /// The field list holds the mapped fields the catalogue exports (price master fields always); the tree puts
        /// them under the catalogue's categories, in its order.
        /// </summary>
        [Fact]
        public void FieldListAndTreeFollowTheCatalogue()
        {
            using (var rq = new XLFIFieldListParams())
            using (var list = Answered(new FIFieldListSvc(rq)))
            {
                var names = list.RpView.Select(f => f.Name).ToList();
                Assert.Contains("Coupon", names);
                Assert.Contains("Bid Price", names);
                Assert.DoesNotContain("Issuer Name", names);
            }
            using (var rq = new XLFIFieldTreeParams())
            using (var tree = Answered(new FIFieldTreeSvc(rq)))
            {
                Assert.Equal(new[] { "Terms", "Terms|Coupon", "Terms|Dates" }, tree.RpView.Categories.Select(c => c.Name).Take(3));
                Assert.Equal(new[] { "Coupon" }, tree.RpView.GetFieldNamesInCategory("Terms|Coupon"));
            }
        }

        /// <summary>The New York 3PM benchmark identifier is listed as text, as the benchmark name beside it is.</summary>
        [Fact]
        public void TheUS3PMBenchmarkIDIsListedAsText()
        {
            using (var rq = new XLFIFieldListParams())
            using (var list = Answered(new FIFieldListSvc(rq)))
            {
                var view = list.RpView;
                Assert.Equal(FlatType.FromSystemType(typeof(string)), view.GetFieldType(view.IndexOfName("Benchmark ID US 3PM")));
            }
        }

        /// <summary>
        /// A bond's time-series field list, as the Python facade and the time-series window ask it: the resolver finds
        /// the bond's asset type on the server, so the list holds IDAPI's history fields (the publisher's kit is the
        /// collection with ZE, its ELJ kit the provider's).
        /// </summary>
        [Fact]
        public void ABondsTimeSeriesFieldListHoldsTheHistoryFields()
        {
            var rq = new TTimeSeriesSymbolFieldsParams { Symbol = { Value = "XS0000000AA1" }, Aggregation = { Value = EAggregation.Day } };
            using (var list = Answered(new TimeSeriesSymbolFieldsSvc(rq)))
            {
                rq.Dispose();
                var names = list.RpView.Select(f => f.Name).ToList();
                Assert.Contains("Bid Price EOD Close", names);
                Assert.Contains("Coupon", names);
            }
        }

        /// <summary>
        /// A bond-curves table: the asked tenor's points between the dates, a row per curve date, with the curve's
        /// header name; the tenor list answers the tenors the curve has.
        /// </summary>
        [Fact]
        public void BondCurvesTableAndTenors()
        {
            var rq = new XLForwardCurvesParams();
            rq.CurveList.Append("USD_GOVT 10Y");
            var fields = new TStringArray();
            fields.AppendRange(new[] { "Par Yield-Bid (PY-B)", "Primary Name" });
            rq.CurveFieldsList.Append(fields);
            rq.StartPeriod.Time.Set(new DateTime(2024, 1, 1));
            rq.EndPeriod.Time.Set(new DateTime(2024, 1, 31));
            using (var table = Answered(new BondCurvesTableSvc(rq)))
            {
                rq.Dispose();
                var rows = Enumerable.Range(0, table.RowCount).Select(i =>
                {
                    var row = new object[table.ColumnCount];
                    Assert.True(table.GetRowData((uint)i, row));
                    return (table.RpView.Data.Keys.GetAt((uint)i).Date, row[0], row[1]);
                }).OrderBy(r => r.Date);
                Assert.Equal(new[] { (new DateTime(2024, 1, 2), (object)3.9, (object)"US Treasury"), (new DateTime(2024, 1, 3), 4.0, "US Treasury") }, rows);
            }

            Assert.Equal(new[] { "USD_GOVT 1Y 10Y" }, BondCurvesTenorsListSvc.ToStringArray(new[] { "USD_GOVT" }));
        }

        /// <summary>A curve asked in lower case and with spaces gets its tenors under the normalized name.</summary>
        [Fact]
        public void TenorsOfACurveAskedInLowerCase()
        {
            Assert.Equal(new[] { "USD_GOVT 1Y 10Y" }, BondCurvesTenorsListSvc.ToStringArray(new[] { " usd_govt " }));
        }

        /// <summary>
        /// WebICE cells of two markets: each symbol maps to its market, whose orders and deals give the cell; a deal
        /// the data file adds updates the last-price cell.
        /// </summary>
        [Fact]
        public void WebIceCellsForTwoMarketsAndADealUpdate()
        {
            var brentLast = Answered(WebIceCellSvc.Construct("BRN FMZ0024!:LstPrc"));
            try
            {
                Assert.Equal(80.3, brentLast.RpView.GetObject());
                using (var brentBid = Answered(WebIceCellSvc.Construct("BRN FMZ0024!:BstHitPrc")))
                    Assert.Equal(80.2, brentBid.RpView.GetObject());
                using (var gasLast = Answered(WebIceCellSvc.Construct("TFM FMZ0024!:LstPrc")))
                    Assert.Equal(31.5, gasLast.RpView.GetObject());

                var data = JObject.Parse(File.ReadAllText(_fixture.Data.Path));
                var deals = (JArray)data.SelectToken("welsalio.markets['BRN FMZ0024!'].deals");
                deals.Insert(0, new JObject { ["price"] = 81.0, ["qty"] = 5, ["time"] = "2024-01-03T12:00:00Z" });
                File.WriteAllText(_fixture.Data.Path, data.ToString());
                for (var end = DateTime.UtcNow.AddSeconds(15); DateTime.UtcNow < end && !Equals(brentLast.RpView.GetObject(), 81.0);)
                    if (_client.ExecuteStep() == 0) Thread.Sleep(10);
                Assert.Equal(81.0, brentLast.RpView.GetObject());
            }
            finally
            {
                brentLast.Dispose();
                var data = JObject.Parse(File.ReadAllText(_fixture.Data.Path));
                data["welsalio"] = Data["welsalio"];
                File.WriteAllText(_fixture.Data.Path, data.ToString());
            }
        }
    }
}
