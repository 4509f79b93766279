using CU.Core;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Column sets and sorted iterators of the CU core collections.</summary>
    public class CoreCollectionTests
    {
        [Fact]
        public void ColumnOfAnUnbuiltValueTypeIsRefusedWithNull()
        {
            var set = new CoreDataColumnSet<int>();
            Assert.Null(set.Append("price", typeof(decimal)));
            Assert.Null(set.GetOrAppendT<float>("size"));
            Assert.Equal(0, set.Count);
        }
    }
}
