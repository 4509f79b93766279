using CU;
using Xunit;

namespace BackEnd.Tests.Core
{
    public class IntUtilTests
    {
        [Fact]
        public void Log2UpRoundsUpBetweenPowersOfTwo()
        {
            Assert.Equal(3, IntUtil.Log2Up(8));
            Assert.Equal(4, IntUtil.Log2Up(9));
            Assert.Equal(0, IntUtil.Log2Up(0));
        }

        [Fact]
        public void AlignRoundsNegativeValuesDownAndUp()
        {
            Assert.Equal(-8, IntUtil.AlignDown(-5, 4));
            Assert.Equal(-4, IntUtil.AlignUp(-5, 4));
        }

        [Fact]
        public void LastDayOfA400YearCycleKeepsItsDate()
        {
            var d = new Date(2000, 12, 31);
            Assert.Equal(2000, d.Year);
            Assert.Equal(12, d.Month);
            Assert.Equal(31, d.Day);
        }
    }
}
