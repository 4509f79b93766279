using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Publisher;
using BackEnd.Tests.XLRtd;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using DORLABEX.Recognition.Context;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// Chat recognition in the signed-in publisher: the launcher stand-in's chat answered the markets subscription
    /// (LauncherConnectionManager connects the recognition context), and the quotes it delivers are stored in Data/ICEChat.sqlite and
    /// served by the publisher's recognition provider to the add-in's =ICEChatCell (*ICERCGCELL) cells and its
    /// recognition time series.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class RecognitionTests
    {
        /// <summary>The chat delivers the quotes (symbol, side, price, sent) through the launcher stand-in; their message id.</summary>
        static string Deliver(params (string Symbol, string Side, double Price, DateTime Sent)[] quotes)
        {
            var id = Guid.NewGuid().ToString("N");
            var launcher = Environment.GetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT");
            var account = JObject.Parse(File.ReadAllText(launcher));
            foreach (var q in quotes)
                ((JArray)account["recognition"]).Add(JObject.Parse($@"{{
                    ""marketData"": {{ ""esignalId"": ""{q.Symbol}"", ""quote"": {{ ""id"": ""{id}"", ""{q.Side}"": {q.Price} }} }},
                    ""messageData"": {{ ""senderUserName"": ""broker1"", ""isIncoming"": true, ""sentDate"": ""{q.Sent:o}"" }} }}"));
            File.WriteAllText(launcher, account.ToString());
            return id;
        }

        static readonly string Owner = "Production$" + PublisherFixture.User;

        [Fact]
        public void ChatQuotesAreStoredAndShownNewestFirstInChatCells()
        {
            var now = DateTime.UtcNow;
            var id = Deliver(("BRN F25-IEU", "bid", 81.25, now.AddSeconds(-1)), ("BRN G25-IEU", "bid", 81.5, now), ("BRN G25-IEU", "offer", 81.75, now));
            for (int i = 0; i < 150 && DBProvider.ReadAll(Owner).Count(it => it.Message.Id == id) < 3; i++) Thread.Sleep(100);
            Assert.Equal(new[] { "Ask 81.75", "Bid 81.25", "Bid 81.5" },
                DBProvider.ReadAll(Owner).Where(it => it.Message.Id == id).Select(it => $"{it.Type} {it.Value}").OrderBy(it => it));

            using (var excel = new ExcelCApi())
            {
                excel.Calc("A1", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Bid", 0);
                excel.Calc("A2", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Symbol", 1);
                excel.Refresh();
                Assert.Equal(81.5, excel.Calc("A1", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Bid", 0));
                Assert.Equal("BRN F25-IEU", excel.Calc("A2", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Symbol", 1));
            }
        }

        /// <summary>
        /// The add-in's recognition time-series cell (VallariaTimeSeriesCellService, the recognition provider's service 107): the day's
        /// bar of the chat's bids ending at the cell's time, with the bar's time (the cell's time field) and its close.
        /// </summary>
        [Fact]
        public void RecognitionTimeSeriesCellShowsTheDaysLastBid()
        {
            var day = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);
            var id = Deliver(("BRN H25-IEU", "bid", 80.25, day), ("BRN H25-IEU", "bid", 80.5, day.AddMinutes(5)));
            for (int i = 0; i < 150 && DBProvider.ReadAll(Owner).Count(it => it.Message.Id == id) < 2; i++) Thread.Sleep(100);

            var rq = new XLVallariaTimeSeriesCellParams();
            rq.Symbol.Set("BRN H25-IEU");
            rq.Field.Set("IM Bid Close");
            rq.IsSnapshot.Set(true);
            rq.Interval.Set(DORLABEX.Base.Enums.EAggregation.Day);
            rq.Time.Set(day.AddHours(2));
            var node = new Node();
            Assert.True(node.Init(), Node.LastError);
            var svc = new VallariaTimeSeriesCellService(rq, null);
            Assert.True(NodeSvcUtil.WaitForReply_TotalTimeOut(svc.InnerNodeSvc, 20000), "no reply");
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            var bar = svc.RpView.GetViewAt(0);
            Assert.Equal((1u, day.Date, 80.5), (svc.RpView.Count, bar.GetValue("IM Time Open").GetDateTime(), bar.GetValue("IM Bid Close").GetDouble()));
            svc.Deinit();
            node.Deinit();
        }
    }
}
