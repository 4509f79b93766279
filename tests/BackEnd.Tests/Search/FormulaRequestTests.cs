using CU.ShMem;
using DORLABEX.Base;
using BackEnd.Tests.Publisher;
using Xunit;

namespace BackEnd.Tests.Search
{
    /// <summary>
    /// The formula builder's and formula cells' requests to the publisher's study provider (055 on 060's
    /// engine) that need no served series: function suggestions, and a study whose formula does not parse.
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
            Assert.True(svc.WaitForReply(10000), "no reply");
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
