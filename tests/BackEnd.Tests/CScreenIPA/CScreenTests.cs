using System;
using System.Linq;
using System.Threading;
using CU.ShMem;
using DORLABEX.Base;
using BackEnd.Tests.Publisher;
using Xunit;

namespace BackEnd.Tests.CScreenIPA
{
    /// <summary>
    /// The quote board's requests as the add-in sends them to the publisher's provider (the CScreen provider over CScreenConnectionManager/SessionManager), answered by
    /// the CScreen stand-in that the connection manager signed in to with the SSO token (the account is granted CSCREEN): each value
    /// comes from the data file's "cscreen" section written here.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class CScreenTests : IDisposable
    {
        public const string Data = @"{
  ""underlyings"": [
    { ""type"": ""INDEX"", ""shortName"": ""SX5E"", ""fullName"": ""Euro Stoxx 50"", ""assetClass"": ""Equity"", ""groups"": ""Europe"" },
    { ""type"": ""STOCK"", ""shortName"": ""IBM"", ""fullName"": ""IBM Corp"", ""assetClass"": ""Equity"", ""groups"": ""US"" } ],
  ""strategies"": [ { ""id"": ""C"", ""fullName"": ""Call"" }, { ""id"": ""PS"", ""fullName"": ""Put Spread"" } ],
  ""structures"": [
    { ""orderbookID"": 1, ""structureType"": ""C"", ""legs"": [ { ""underlyings"": [ ""SX5E"" ], ""instrumentType"": ""Option"", ""strikePrice"": 5000, ""ratio"": 1 } ],
      ""orders"": [ { ""orderID"": 11, ""type"": ""BID"", ""price"": 120.5, ""volume"": 10, ""timestamp"": ""2026-03-18T10:00:00Z"" },
                   { ""orderID"": 12, ""type"": ""OFFER"", ""price"": 122, ""volume"": 5, ""timestamp"": ""2026-03-18T10:00:00Z"" } ] },
    { ""orderbookID"": 2, ""structureType"": ""PS"", ""legs"": [ { ""underlyings"": [ ""IBM"" ], ""instrumentType"": ""Option"", ""strikePrice"": 150, ""ratio"": 1 } ],
      ""orders"": [ { ""orderID"": 21, ""type"": ""BID"", ""price"": 3.1, ""volume"": 20, ""timestamp"": ""2026-03-18T11:00:00Z"" } ] } ] }";

        readonly Node _client = new Node();
        readonly PublisherFixture _fixture;

        public CScreenTests(PublisherFixture fixture)
        {
            _fixture = fixture;
            Assert.True(_client.Init(), Node.LastError);
            var manager = (DradaVo.ConnectionManager.CScreen.CScreenConnectionManager)global::WeldeFen.ConnectionManager.Instance.CScreenConnectionManager;
            Assert.True(Wait(() => manager.IsConnected, 60000), manager.GetStatusDescription());
        }

        public void Dispose() => _client.Deinit();

        internal static bool Wait(Func<bool> done, int ms = 20000)
        {
            // The client node's queue is run while waiting: a reply's later updates reach its NodeSvc only from there.
            for (var end = DateTime.UtcNow.AddMilliseconds(ms); DateTime.UtcNow < end; Thread.Sleep(50))
            {
                while (Node.Instance.ExecuteSingle()) { }
                if (done()) return true;
            }
            return done();
        }

        internal static NodeSvc Send(IFlatObject rq, int type)
        {
            var svc = new NodeSvc(new TSvcType((ushort)type), rq.GetHandle(), null);
            rq.Dispose();
            Assert.True(svc.WaitForReply(60000), "no reply");
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            return svc;
        }

        internal static string[][] Rows(FlatHandle reply)
        {
            var m = new TVarMatrixView(reply);
            return Enumerable.Range(0, (int)m.NRows).Select(r => Enumerable.Range(0, (int)m.NCols).Select(c => m.Get((uint)r, (uint)c).ToValueObject()?.ToString()).ToArray()).ToArray();
        }

        static string Show(string[][] rows) => string.Join(" / ", rows.Select(r => string.Join(",", r)));

        /// <summary>The quote board's window lists: the category tree from the underlyings, the fields and the strategies.</summary>
        [Fact]
        public void CategoryTreeFieldsAndStrategiesComeFromTheServer()
        {
            var tree = new TFlatListView<TCScreenCategoryTree, TCScreenCategoryTreeView>(Send(new XLCScreenCategoryTreeParams { IsSnapshot = { Value = true } }, (int)EUserType.XLCScreenCategoryTreeParams).RpHandle);
            var equity = Assert.Single(tree.AsEnumerable());
            Assert.Equal("Equity", equity.DisplayName.Value);
            Assert.Equal(new[] { "Europe:Euro Stoxx 50", "US:IBM Corp" }, equity.Subcategories.AsEnumerable().Select(g => g.DisplayName.Value + ":" + string.Join(",", g.Subcategories.AsEnumerable().Select(u => u.DisplayName.Value))));

            var fields = new TFlatListView<TField, TFieldView>(Send(new XLCScreenFieldListParams { IsSnapshot = { Value = true } }, (int)EUserType.XLCScreenFieldListParams).RpHandle);
            Assert.Contains(fields.AsEnumerable(), f => f.Name.Value == "Bid");

            var strategies = new TFlatListView<TCScreenStrategy, TCScreenStrategyView>(Send(new XLCScreenStrategyListParams { IsSnapshot = { Value = true } }, (int)EUserType.XLCScreenStrategyListParams).RpHandle);
            Assert.Equal(new[] { "C:Call", "PS:Put Spread" }, strategies.AsEnumerable().Select(s => s.Id.Value + ":" + s.DisplayName.Value));
        }

        /// <summary>
        /// A live quote board (the table) and a cell of a quote-board subscription show each structure's strategy and best
        /// bid and offer. (A live table fills at SessionManager's recurring refresh, every 10 s.)
        /// </summary>
        [Fact]
        public void QuoteBoardTableAndCellShowTheStructuresOrders()
        {
            var rq = new XLCScreenTableParams();
            rq.WorkbookName.Value = "Book1"; rq.Worksheet.Value = "Sheet1"; rq.CellAddress.Value = "A1";
            foreach (var f in new[] { "StrategyName", "Bid", "Offer" }) rq.FieldList.Append(f);
            var table = Send(rq, (int)EUserType.XLCScreenTableParams);
            Assert.True(Wait(() => Rows(table.RpHandle).Length == 2, 40000), Show(Rows(table.RpHandle)));
            Assert.Contains(new[] { "Call", "120.5", "122" }, Rows(table.RpHandle));

            var sub = new XLCScreenSubscriptionParams();
            sub.WorkbookName.Value = "Book1"; sub.Worksheet.Value = "Sheet1"; sub.CellAddress.Value = "B1";
            sub.StrategyFilterList.Append("PS");
            sub.FieldList.Append("Bid");
            var handle = Send(sub, (int)EUserType.XLCScreenSubscriptionParams).RpVarView.GetInt();
            var cell = new XLCScreenCellParams();
            cell.Handle.Value = handle;
            var value = Send(cell, (int)EUserType.XLCScreenCellParams);
            Assert.True(Wait(() => value.RpVarView.ToValueObject()?.ToString() == "3.1"), value.RpVarView.ToString());

        }

        /// <summary>A live quote board follows an order changed in the data file (polled every 2 s, shown at the next refresh).</summary>
        [Fact]
        public void QuoteBoardTableFollowsAnOrderChangedInTheFile()
        {
            var rq = new XLCScreenTableParams();
            rq.WorkbookName.Value = "Book1"; rq.Worksheet.Value = "Sheet1"; rq.CellAddress.Value = "C1";
            foreach (var f in new[] { "StrategyName", "BSize" }) rq.FieldList.Append(f);
            var table = Send(rq, (int)EUserType.XLCScreenTableParams);
            Assert.True(Wait(() => Rows(table.RpHandle).Any(r => r.SequenceEqual(new[] { "Call", "10" })), 40000), Show(Rows(table.RpHandle)));
            var text = System.IO.File.ReadAllText(_fixture.Data.Path);
            var data = Newtonsoft.Json.Linq.JObject.Parse(text);
            data["cscreen"]["structures"][0]["orders"][0]["volume"] = 15;
            try
            {
                System.IO.File.WriteAllText(_fixture.Data.Path, data.ToString());
                Assert.True(Wait(() => Rows(table.RpHandle).Any(r => r.SequenceEqual(new[] { "Call", "15" })), 40000), Show(Rows(table.RpHandle)));
            }
            finally { System.IO.File.WriteAllText(_fixture.Data.Path, text); }
        }

        /// <summary>An order that moves to another structure empties its old one, whose row leaves a strategy-filtered board.</summary>
        [Fact]
        public void FilteredQuoteBoardDropsAStructureEmptiedByAMovedOrder()
        {
            var text = System.IO.File.ReadAllText(_fixture.Data.Path);
            var data = Newtonsoft.Json.Linq.JObject.Parse(text);
            var structures = (Newtonsoft.Json.Linq.JArray)data["cscreen"]["structures"];
            var order = Newtonsoft.Json.Linq.JObject.Parse(@"{ ""orderID"": 31, ""type"": ""OFFER"", ""price"": 3.5, ""volume"": 1, ""timestamp"": ""2026-03-18T12:00:00Z"" }");
            var third = (Newtonsoft.Json.Linq.JObject)structures[1].DeepClone();
            third["orderbookID"] = 3; third["orders"] = new Newtonsoft.Json.Linq.JArray(order);
            structures.Add(third);
            try
            {
                System.IO.File.WriteAllText(_fixture.Data.Path, data.ToString());
                var rq = new XLCScreenTableParams();
                rq.WorkbookName.Value = "Book1"; rq.Worksheet.Value = "Sheet1"; rq.CellAddress.Value = "D1";
                rq.StrategyFilterList.Append("PS");
                foreach (var f in new[] { "StrategyName", "Bid" }) rq.FieldList.Append(f);
                var table = Send(rq, (int)EUserType.XLCScreenTableParams);
                Assert.True(Wait(() => Rows(table.RpHandle).Length == 2, 40000), Show(Rows(table.RpHandle)));
                // The order moves to structure 2, which has no offer; structure 3 is not sent again.
                ((Newtonsoft.Json.Linq.JArray)structures[1]["orders"]).Add(order.DeepClone());
                System.IO.File.WriteAllText(_fixture.Data.Path, data.ToString());
                Assert.True(Wait(() => Rows(table.RpHandle).Length == 1, 40000), Show(Rows(table.RpHandle)));
            }
            finally { System.IO.File.WriteAllText(_fixture.Data.Path, text); }
        }
    }

    /// <summary>DORLABEX.CScreen.Data's CSApiConnection's connect attempts, on an address that cannot be reached.</summary>
    public class CSApiConnectionTests
    {
        [Fact]
        public void AnotherConnectionTriesAfterOneGaveUp()
        {
            var first = new DORLABEX.CScreen.Data.CSApiConnection("no address", "user", "password");
            for (int i = 0; i < 6; i++)
                first.Connect();
            first.Disconnect();

            var second = new DORLABEX.CScreen.Data.CSApiConnection("no address", "user", "password");
            var connecting = false;
            second.ConnectionStatusChanged += (source, status) => connecting |= status == CommonUtility.EConnectionStatus.Connecting;
            second.Connect();
            second.Disconnect();
            Assert.True(connecting);
        }
    }

    /// <summary>DORLABEX.CScreen's ExcelContainer, which keeps the cells the quote board's sessions were asked from.</summary>
    [Collection(PublisherCollection.Name)]
    public class ExcelContainerTests
    {
        [Fact]
        public void PeekGivesTheMostRecentlyRegisteredCell()
        {
            var container = DORLABEX.CScreen.ExcelContainer.Instance;
            var cells = Enumerable.Range(1, 8).Select(i => container.Register("Book1", "PeekSheet", "$A$" + i)).ToList();
            try
            {
                Assert.Equal(cells[7], container.Peek());
                container.Unegister(cells[7]);
                Assert.Equal(cells[6], container.Peek());
            }
            finally { cells.ForEach(container.Unegister); }
        }
    }
}
