using System;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Publisher;
using BackEnd.Tests.XLRtd;
using DORLABEX.Recognition.Context;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// Chat recognition in the signed-in publisher: the launcher stand-in's chat answered the markets subscription
    /// (093 connects the recognition context), and the quotes it delivers are stored in Data/ICEChat.sqlite and
    /// served by the publisher's recognition provider (054) to the add-in's =ICEChatCell (*ICERCGCELL) cells.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class RecognitionTests
    {
        [Fact]
        public void ChatQuotesAreStoredAndShownNewestFirstInChatCells()
        {
            var id = Guid.NewGuid().ToString("N");
            var now = DateTime.UtcNow;
            JObject Quote(string symbol, string side, double price, DateTime sent) => JObject.Parse($@"{{
                ""marketData"": {{ ""esignalId"": ""{symbol}"", ""quote"": {{ ""id"": ""{id}"", ""{side}"": {price} }} }},
                ""messageData"": {{ ""senderUserName"": ""broker1"", ""isIncoming"": true, ""sentDate"": ""{sent:o}"" }} }}");
            var launcher = Environment.GetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT");
            var account = JObject.Parse(File.ReadAllText(launcher));
            ((JArray)account["recognition"]).Add(Quote("BRN F25-IEU", "bid", 81.25, now.AddSeconds(-1)));
            ((JArray)account["recognition"]).Add(Quote("BRN G25-IEU", "bid", 81.5, now));
            ((JArray)account["recognition"]).Add(Quote("BRN G25-IEU", "offer", 81.75, now));
            File.WriteAllText(launcher, account.ToString());

            var owner = "Production$" + PublisherFixture.User;
            for (int i = 0; i < 150 && DBProvider.ReadAll(owner).Count(it => it.Message.Id == id) < 3; i++) Thread.Sleep(100);
            Assert.Equal(new[] { "Ask 81.75", "Bid 81.25", "Bid 81.5" },
                DBProvider.ReadAll(owner).Where(it => it.Message.Id == id).Select(it => $"{it.Type} {it.Value}").OrderBy(it => it));

            using (var excel = new ExcelCApi())
            {
                excel.Calc("A1", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Bid", 0);
                excel.Calc("A2", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Symbol", 1);
                excel.Refresh();
                Assert.Equal(81.5, excel.Calc("A1", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Bid", 0));
                Assert.Equal("BRN F25-IEU", excel.Calc("A2", "ICEChatCell", "BRN -IEU", "IM Bid", 5, "IM Symbol", 1));
            }
        }
    }
}
