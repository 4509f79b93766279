using System.Linq;
using DalleZo.Avalanche.Utility;
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.ForwardCurves;
using Xunit;

namespace BackEnd.Tests.Engines
{
    /// <summary>
    /// JaltaZa's expression engine and forward-curve analyser, as the kit provider's expression, formula-builder and
    /// forward-curve services (DORLABEX.Providers.KitProvider) build their values on them.
    /// </summary>
    public class JaltaZaTests
    {
        [Fact]
        public void ExpressionsEvaluateArithmeticComparisonsAndLogic()
        {
            var factory = new ExpNodeFactory();
            object Eval(string s) => factory.BuildExpression(s).Value.ObjectValue;

            Assert.Equal(7.0, Eval("1+2*3"));
            Assert.Equal(5.0, Eval("10-3-2"));
            Assert.Equal(3.5, Eval("7/2"));
            Assert.Equal(-5.0, Eval("-5"));
            Assert.Equal(true, Eval("1!=2"));
            Assert.Equal(false, Eval("!(1<2)"));
            Assert.Equal(true, Eval("1>2 | 2<3"));
            Assert.Equal(true, Eval("1<2 & 2<3 & 3<4"));
            Assert.Equal(10.0, Eval("1<2 ? 10 : 20"));
            Assert.Equal(20.0, Eval("1>2 ? 10 : 20"));

            // Nodes are shared by their text: a bracketed group must not take the node of the same text unbracketed.
            using (var inUse = factory.BuildExpression("1+2*3"))
                Assert.Equal(9.0, Eval("(1+2)*3"));
            using (var inUse = factory.BuildExpression("(1+2)*3"))
                Assert.Equal(7.0, Eval("1+2*3"));
            using (var inUse = factory.BuildExpression("-1+2"))
                Assert.Equal(-3.0, Eval("-(1+2)"));
        }

        [Fact]
        public void MalformedExpressionsBecomeInvalidNodes()
        {
            var factory = new ExpNodeFactory();
            Assert.IsType<ExpNodeInvalid>(factory.BuildExpression("1+"));
            Assert.Equal("Missing )", Assert.IsType<ExpNodeInvalid>(factory.BuildExpression("(1")).ErrorMessage);
            Assert.True(factory.BuildExpression("FOO(1)").Value.IsError);
            Assert.True(factory.BuildExpression("").Value.IsError);
        }

        [Fact]
        public void ForwardCurveChainNamesAreAnalysed()
        {
            var builder = FCNodeFactory.CreateForChainExpression(new NameProvider());
            var minus = Assert.IsType<ShortNodeBinary>(builder.BuildExpression("CL 2!Z;x - BRN 1! * 2"));
            Assert.Equal(new[] { "CL 2!Z;x", "BRN 1!" }, builder.NodeStatistics.AllSymbols);

            var cl = Assert.IsType<ShortNodeForwardCurve>(minus.Parameters[0]);
            Assert.Equal(("CLZ", 1, ";x"), (cl.Root, cl.Offset, cl.Addendum));
            var times = Assert.IsType<ShortNodeBinary>(minus.Parameters[1]);
            var brn = Assert.IsType<ShortNodeForwardCurve>(times.Parameters[0]);
            Assert.Equal(("BRN", 0), (brn.Root, brn.Offset));
            Assert.IsType<ShortNodeNumber>(times.Parameters[1]);

            Assert.IsType<ShortNodeInvalid>(builder.BuildExpression("(CL 1! + 3"));
        }

        [Fact]
        public void ForwardCurveExpressionsWithAMissingOperandAreInvalid()
        {
            // Each would otherwise pass as a tree with a null operand.
            var builder = FCNodeFactory.CreateForChainExpression(new NameProvider());
            Assert.IsType<ShortNodeInvalid>(builder.BuildExpression("-*2"));
            Assert.IsType<ShortNodeInvalid>(builder.BuildExpression("+*2"));
            Assert.IsType<ShortNodeInvalid>(builder.BuildExpression("1?:2"));
            Assert.IsType<ShortNodeInvalid>(builder.BuildExpression("(CL 1! | )"));
        }

        /// <summary>The seasonal ATM date ("switch;date") of the forward-curve and expression links.</summary>
        [Fact]
        public void SeasonalDatesTakeOneDigitDaysRunTogetherMonthsAndTheIntradayForm()
        {
            Assert.Equal(new System.DateTime(2020, 3, 5), ValueLinkSource.ParseSeasonalDate("15 JUN;5 MAR 2020", false));
            Assert.Equal(new System.DateTime(2019, 7, 20), ValueLinkSource.ParseSeasonalDate("15JUN;20JUL2020", false));
            Assert.Equal(new System.DateTime(2020, 3, 12, 9, 30, 0).ToUniversalTime(), ValueLinkSource.ParseSeasonalDate("16:00;09:30 12 Mar 2020", true));
        }
    }
}
