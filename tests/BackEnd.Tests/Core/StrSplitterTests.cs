using CU;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Splitters built of other splitters, as numbers and dates are read.</summary>
    public class StrSplitterTests
    {
        [Fact]
        public void NestedSplittersSplitNumbersAndDates()
        {
            var n = new StrSplitter.TNumber();
            Assert.True(n.Set("-1.5e3"));
            Assert.Equal("-", n.IntSign.ToString());
            Assert.Equal("1", n.IntDigits.ToString());
            Assert.Equal("5", n.FracDigits.ToString());
            Assert.Equal("3", n.ExpDigits.ToString());

            var parts = StrSplitter.DateTime.Split("2024-01-0512:30:45");
            Assert.NotNull(parts);
            Assert.Equal("2024", parts[0].ToString());
            Assert.Equal("45", parts[5].ToString());
        }
    }
}
