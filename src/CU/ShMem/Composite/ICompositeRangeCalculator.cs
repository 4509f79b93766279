/*
 * Contract that maps a value at a given level to a composite range, or to just its begin or end.
 */
using System;

namespace CU.ShMem.Composite
{
    public interface ICompositeRangeCalculator<T> where T : IComparable<T>
    {
        int LevelCount { get; }
        T CalculateBegin(int level, T value);
        T CalculateEnd(int level, T value);
        CompositeRange<T> Calculate(int level, T value);
    }
}
