using UI.Common.Data;
using Xunit;

namespace BackEnd.Tests.Engines
{
    /// <summary>
    /// UI.Common's formula nodes (UI.Common.Data): the shared node cache, recalculation of a tree's root, and
    /// parsing and evaluating conditions.
    /// </summary>
    public class UICommonFormulaTests
    {
        /// <summary>An input whose value the test sets, raising the change events as a live value does.</summary>
        class Input : ExpNode
        {
            object myValue;
            public Input(object value) { myValue = value; }
            public void Set(object value) { myValue = value; CalculateValue(); }
            public override void CalculateValue()
            {
                FireValueChanging();
                Value = new ExpValue(myValue);
                IsCalculationNeeded = false;
                FireValueChanged();
            }
        }

        [Fact]
        public void ARootRecalculatesAfterItsInputChangesAndANodeFetchedAgainInATransactionStaysCached()
        {
            var input = new Input(1L);
            var root = new ExpNodeAdd(input, new ExpNodeConst(2L));
            Assert.Equal(3.0, root.Value.AsDouble);
            input.Set(5L);
            Assert.Equal(7.0, root.Value.AsDouble);

            var manager = new ExpNodeManager();
            var proxy = manager.CreateProxyExpressionNode(new ExpNodeConst(2L) { Definition = "2" });
            manager.BeginTransaction();
            proxy.Dispose();
            var again = manager.GetExpressionNode("2");
            manager.CommitTransaction();
            Assert.NotNull(again);
            Assert.NotNull(manager.GetExpressionNode("2"));
            Assert.Equal(2L, again.Value.AsLong);
        }

        [Fact]
        public void AnOrTakesAnAndOrEqualityOnItsRightAndANumberIsUnequalToText()
        {
            Assert.Equal("True", new ExpNodeFactory().BuildExpression("2 = 3 | 2 = 2").Value.ToString());
            Assert.Equal("True", new ExpNodeFactory().BuildExpression("2 = 3 | 2 = 2 & 3 > 2").Value.ToString());
            Assert.Equal("False", new ExpNodeFactory().BuildExpression("2 = 'abc'").Value.ToString());
            Assert.False(new ExpValue(2L).Equals(new ExpValue("abc")));

            var shortNode = new ShortNodeFactory(null).BuildExpression("1 | 2 & 3", false) as ShortNodeBinary;
            Assert.NotNull(shortNode);
            Assert.Equal("|", shortNode.Definition);
            Assert.Equal("&", shortNode.RightNode.Definition);
            Assert.IsType<ShortNodeBinary>(new ShortNodeFactory(null).BuildExpression("1 & 2 & 3", false));
        }
    }
}
