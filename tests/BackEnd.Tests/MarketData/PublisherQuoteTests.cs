using System;
using System.IO;
using System.Threading;
using BackEnd.Tests.Publisher;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.MarketData
{
    /// <summary>
    /// The add-in's market-data requests to the publisher (PublisherFixture), sent from a client node as the
    /// add-in's services send them: the CompositeProvider's kit-provider link, the kit and McSession reach the
    /// market-centre stand-in, and the values of the fixture's data file come back.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class PublisherQuoteTests : IDisposable
    {
        readonly PublisherFixture _fixture;
        readonly Node _client = new Node();

        public PublisherQuoteTests(PublisherFixture fixture)
        {
            _fixture = fixture;
            Assert.True(_client.Init(), Node.LastError);
        }

        public void Dispose() => _client.Deinit();

        /// <summary>Runs the client node until <paramref name="done"/> holds, or for 20 s.</summary>
        static void Await(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
                if (!Node.Instance.ExecuteSingle()) Thread.Sleep(10);
        }

        /// <summary>The service's value once it equals <paramref name="expected"/>, or after 20 s.</summary>
        static object Await(QuoteCellSvc svc, object expected)
        {
            Await(() => svc.IsReady && Equals(svc.ObjValue, expected));
            Assert.False(svc.IsError, svc.IsError ? svc.ErrorView.ToString() : null);
            return svc.IsReady ? svc.ObjValue : null;
        }

        /// <summary>Quote cells of two symbols, and a price changed in the data file comes live.</summary>
        [Fact]
        public void QuoteCellsOfTwoSymbolsAndALiveChange()
        {
            using (var ibm = QuoteCellSvc.Construct("IBM", "LAST", false))
            using (var msft = QuoteCellSvc.Construct("MSFT", "LAST", false))
            {
                Assert.Equal(101.5, Await(ibm, 101.5));
                Assert.Equal(402.5, Await(msft, 402.5));
                var data = JObject.Parse(File.ReadAllText(_fixture.Data.Path));
                data["symbols"]["IBM"]["fields"]["TRADE"] = 102.25;
                File.WriteAllText(_fixture.Data.Path, data.ToString());
                Assert.Equal(102.25, Await(ibm, 102.25));
            }
        }

        /// <summary>A quote record of one symbol, requested as QuoteRecordSetSvc requests each of its symbols.</summary>
        [Fact]
        public void AQuoteRecordOfASymbol()
        {
            using (var rq = XLQuoteRecordParams.Construct("IBM", new TStringParam[] { "BID", "DESCRIPTION" }, false, ""))
            using (var ibm = new QuoteRecordSvc(rq))
            {
                Await(() => ibm.IsReady && Equals(ibm.ObjValues[0], 101.25));
                Assert.Equal(new object[] { 101.25, "International Business Machines" }, ibm.ObjValues);
            }
        }

        /// <summary>A symbol the market centre does not know: the cell gets the kit's error.</summary>
        [Fact]
        public void AnUnknownSymbolGetsAnError()
        {
            using (var nope = QuoteCellSvc.Construct("NOPE", "LAST", false))
            {
                Await(() => nope.IsError);
                Assert.Equal("Invalid Symbol", nope.IsError ? nope.ErrorView.ToString() : null);
            }
        }
    }
}
