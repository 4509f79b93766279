/*
 * Transposes a two-dimensional array: an m-by-n input yields a new n-by-m array with element [i,
 * j] copied to [j, i], so 2x3 becomes 3x2.
 */
using System;

namespace CommonUtility
{
    public static class MatrixHelper
    {
        public static T[,] Reverse2DimArray<T>(T[,] theArray)
        {
            // reverse 2 dim array
            var lengths = new[] { theArray.GetLength(1), theArray.GetLength(0) };
            // Zero lower bounds make the result an ordinary array, so the cast to T[,] holds; the
            // loops assume the input is zero-based too.
            var lowerBounds = new[] { 0, 0 };
            var reversedArray = (T[,])Array.CreateInstance(typeof(T), lengths, lowerBounds);
            for (int i = 0; i < theArray.GetLength(0); ++i)
            {
                for (int j = 0; j < theArray.GetLength(1); ++j)
                {
                    reversedArray[j, i] = theArray[i, j];
                }
            }
            return reversedArray;
        }
    }
}
