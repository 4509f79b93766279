using System.Collections.Generic;
using CU.Core;
using DORLABEX.Core;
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

        [Fact]
        public void SortedIteratorFindsWithItsOwnComparer()
        {
            var descending = Comparer<int>.Create((a, b) => b.CompareTo(a));
            var it = new CoreArray<int>(new[] { 1, 2, 3, 4, 5 }).GetSortedIterator(-1, descending);
            Assert.True(it.Find(2));
            Assert.Equal(2, it.Current);
        }

        [Fact]
        public void DoubleIsFoundByItsLongName()
        {
            Assert.Same(DLType.Double, DLType.FromName("Double"));
            Assert.Same(DLType.DoubleArray, DLType.FromName("DoubleArray"));
        }
    }
}
