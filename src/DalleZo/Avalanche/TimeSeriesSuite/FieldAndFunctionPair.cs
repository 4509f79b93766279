/*
 * Pairs a time-series field with an ObjectHandle2; both are readonly, so they are fixed once the
 * constructor sets them.
 */
using System;
using DalleZo.Utility.Marshaling;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Marshallable. Used by GetCursor calls.
    /// </summary>
    [Serializable]
    public class FieldAndFunctionPair
    {
        public readonly TimeSeriesField Field;
        public readonly ObjectHandle2 Function;

        public FieldAndFunctionPair (TimeSeriesField field, ObjectHandle2 function)
        {
            Field = field;
            Function = function;
        }

        /// <summary>
        /// Wraps this same instance, not a copy, as the only element of a new one-element array.
        /// </summary>
        public FieldAndFunctionPair[] AsArray()
        {
            FieldAndFunctionPair[] array = new FieldAndFunctionPair[1];
            array[0] = this;
            return array;
        }
    } // FieldAndFunctionPair
}
