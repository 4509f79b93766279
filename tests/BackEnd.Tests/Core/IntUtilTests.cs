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
    }
}
