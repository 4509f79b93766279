using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using BackEnd.Tests.Publisher;
using Xunit;

namespace BackEnd.Tests.Search
{
    /// <summary>
    /// The formula builder's and formula cells' requests to the publisher's study provider (StudyProvider on DORTANEX.FormulaValue's
    /// engine; expression cells to the kit provider's): function suggestions, studies on the market centre's bars, a formula that does
    /// not parse.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class FormulaRequestTests : System.IDisposable
    {
        readonly Node _client = new Node();

        public FormulaRequestTests() => Assert.True(_client.Init(), Node.LastError);

        public void Dispose() => _client.Deinit();

        static NodeSvc Send(IFlatObject rq, ushort type)
        {
            var svc = new NodeSvc(new TSvcType(type), rq.GetHandle(), null);
            rq.Dispose();
            Assert.True(NodeSvcUtil.WaitForReply_TotalTimeOut(svc, 20000), "no reply"); // progress info would keep WaitForReply waiting
            return svc;
        }

        [Fact]
        public void FormulaBuilderSuggestsFunctionsByPrefix()
        {
            var rq = new XLFormulaAutoSuggestParams();
            rq.Keyword.Set("ma");
            rq.MaxNumberOfSuggestions.Set(3);
            var svc = Send(rq, 106);
            Assert.Equal(new[] { "MA", "MACD", "MAX" }, new TStringArrayView(svc.RpHandle).GetStringArray());
        }

        /// <summary>
        /// A formula cell's study on the market centre's daily bars of IBM (the fixture's symbols): the engine asks the
        /// kit for the closes from 3 Jan and for the bar before (the average's period), and the reply holds the 2-bar
        /// moving average per bar, newest first.
        /// </summary>
        [Fact]
        public void FormulaOnServedBarsRepliesItsValuePerBar()
        {
            var rq = new XLFormulaValueParams();
            rq.Formulas.AppendRange("MA(IBM.Close, 2)");
            var ts = rq.TimeSeriesParams;
            ts.Base.IsSnapshot.Set(true);
            ts.Aggregation.Set(DORLABEX.Base.Enums.EAggregation.Day);
            ts.AggregationCount.Set(1);
            ts.StartPeriod.RangeType.Set(DORLABEX.Base.Enums.ETimeRangeType.Fixed);
            ts.StartPeriod.Time.Set(new System.DateTime(2024, 1, 3));
            ts.EndPeriod.RangeType.Set(DORLABEX.Base.Enums.ETimeRangeType.Fixed);
            ts.EndPeriod.Time.Set(new System.DateTime(2024, 1, 6));
            var svc = Send(rq, 108);
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            var reply = new TVarMatrixView(svc.RpHandle);
            Assert.Equal((new System.DateTime(2024, 1, 5), 103.5), (reply.Get(0, 0).GetDateTime().Date, reply.Get(0, 1).GetDouble()));
            Assert.Equal((new System.DateTime(2024, 1, 4), 103.0), (reply.Get(1, 0).GetDateTime().Date, reply.Get(1, 1).GetDouble()));
            Assert.Equal(101.0, reply.Get(2, 1).GetDouble());
        }

        /// <summary>
        /// An expression cell's historic volatility study over 3 daily bars of IBM on 5 Jan (the kit provider's expression engine,
        /// Study("HV", ...)): the annualized sample deviation, in percent, of the log returns of the served closes.
        /// </summary>
        [Fact]
        public void HistoricVolatilityOfServedBars()
        {
            var rq = new XLExpressionPointParams();
            rq.Expression.Value = "HV(IBM, 3, 252)"; // input (its default field: Last, the close), period, periods per year (the aggregation's)
            rq.Interval.Value = DORLABEX.Base.Enums.EAggregation.Day;
            rq.IntervalCount.Value = 1;
            rq.Time.Value = new System.DateTime(2024, 1, 5, 12, 0, 0, System.DateTimeKind.Utc);
            var svc = new DORLABEX.Base.DataPoint.ExpressionPointSvc(rq);
            Assert.True(svc.WaitForReply_TotalTimeOut(20000), "no reply");
            Assert.False(svc.RpView.IsError, svc.RpView.IsError ? svc.RpView.GetErrorString() : null);
            var r = new[] { System.Math.Log(102.0 / 100), System.Math.Log(104.0 / 102), System.Math.Log(103.0 / 104) };
            var mean = r.Average();
            Assert.Equal(System.Math.Sqrt(r.Sum(x => (x - mean) * (x - mean)) / 2 * 252) * 100, svc.RpView.GetDouble(), 9);
            svc.Dispose();
        }

        /// <summary>A formula cell's study with a missing parenthesis: the engine's syntax error is the reply.</summary>
        [Fact]
        public void StudyWithSyntaxErrorRepliesTheEnginesError()
        {
            var rq = new XLFormulaValueParams();
            rq.Formulas.AppendRange("RSI(BRN.Close, 14");
            rq.TimeSeriesParams.Base.IsSnapshot.Set(true);
            var svc = Send(rq, 108);
            Assert.True(svc.IsError);
            var error = svc.RpVarView.GetErrorString();
            Assert.StartsWith("Invalid input: \"Syntax error, expected:", error);
            Assert.EndsWith("Column 18, Line 0, Position 18", error);
        }
    }
}
