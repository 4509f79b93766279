using System.Collections.Generic;
using DORLABEX.Base;
using XL.Common;
using Xunit;

namespace BackEnd.Tests.XLRibbon
{
    /// <summary>
    /// The worksheet-side helpers the ribbon and the writers read formulas with: cell references and
    /// the parsed argument nodes of a root formula.
    /// </summary>
    public class XLCommonTests
    {
        [Fact]
        public void AReferenceWrittenBottomUpCoversTheSameCells()
        {
            Assert.Equal("A3:A5", XLEasyBlock.Parse("A5:A3").ToStringA1());
            Assert.Equal("B3:D4", XLEasyBlock.Parse("D4:B3").ToStringA1());
            Assert.Equal("A4:A5", XLEasyBlock.Parse("A5:A4").ToStringA1());

            // B2 with 3 rows and 2 columns holds rows 2 to 4 and columns 2 and 3, no more.
            var block = new XLEasyBlock(2, 2, 3, 2);
            Assert.True(block.ContainsRow(4));
            Assert.False(block.ContainsRow(5));
            Assert.True(block.ContainsCol(3));
            Assert.False(block.ContainsCol(4));
        }

        [Fact]
        public void ListsWhoseFirstElementIsAListAreNoDateTimeOrRange()
        {
            ListNode list(params IBaseNode[] nodes) => new ListNode(new List<IBaseNode>(nodes));
            StringNode s(string text) => new StringNode(text);

            var nested = list(list(s("DATE"), s("2024"), s("3"), s("5")), s("1"), s("2"), s("3"));
            Assert.False(nested.IsTime);
            Assert.False(nested.IsDate);
            Assert.False(list(nested, s("+"), list(s("TIME"), s("1"), s("2"), s("3"))).IsDatePlusTime);
            Assert.False(list(nested, s("a"), s("b"), s("c"), s("d"), s("e"), s("f")).IsRangeDef);

            // Two equal lists that each wrap one list are equal; a list against a single string is not.
            Assert.True(list(list(s("A1"), s("+"), s("1"))).IsEqual(list(list(s("A1"), s("+"), s("1")))));
            Assert.False(list(s("A1"), s("B1")).IsEqual(list(s("A1"))));
        }

        [Fact]
        public void AnAutomaticRangeEndWrittenInLowerCaseKeepsItsOffset()
        {
            ListNode list(params IBaseNode[] nodes) => new ListNode(new List<IBaseNode>(nodes));
            StringNode s(string text) => new StringNode(text);

            var start = new XLTimeSeriesPeriod();
            var end = new XLTimeSeriesPeriod();
            var def = list(s("ICERANGEDEF"), s(""), s("TODAY()-3D"), s(""), s("today()+5D"), s(""), s(""));
            UtilityTimeRange.ParseTimeRange(new List<IBaseNode> { def }, start, end, true);
            Assert.Equal((5, "D"), (end.Delta.Value, end.Unit.Value));
        }

        [Fact]
        public void AColumnWrittenInR1C1ReadsItsNumber()
        {
            var col = new XLEasyColumn();
            Assert.True(col.Set("C[1]", 5));
            Assert.Equal((6, true), (col.Index, col.IsR1C1));
            Assert.True(col.Set("C7"));
            Assert.Equal(7, col.Index);
            Assert.True(col.Set("CD"));
            Assert.Equal(82, col.Index);
        }
    }
}
