/*
 * Holds one typed array of values behind IPage. Each append or prepend allocates a new combined
 * array. SetData either takes the caller's array as-is or copies a given-length prefix of it.
 */
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche
{
    /// <summary>
    ///     Incomplete
    /// </summary>
    public class Page<T> : IPage
    {
        private T[] values;

        public Page()
        {
            values = new T[0];
        }

        /// <summary>
        /// This is the number of stored values, not a reserved capacity.
        /// </summary>
        public int BufferSize => values.Length;

        public T this[int index]
        {
            get
            {
                // The index must lie in 0 to Length-1, so an empty page rejects every index.
                Param.Check(index, 0, values.Length - 1);
                return values[index];
            }
        }

        public T[] ToArray()
        {
            // Returns a new array, so callers cannot change the page through it.
            return values?.ToArray();
        }

        public IEnumerable<T> ToEnumerable()
        {
            // Wraps the live array: a later SetData is not seen, but edits made through SetData's
            // shared array are.
            return values.AsEnumerable();
        }

        public void SetData(T[] data)
        {
            Param.NotNull(data);
            // The caller's array is kept without copying, so later writes to it show through the
            // page.
            values = data;
        }

        public void SetData(T[] data, int length)
        {
            Param.NotNull(data);
            // Copies only the first length elements; length must not exceed data.Length. Example:
            // a 1440-slot buffer with 3 entries filled becomes a page of 3.
            var newData = new T[length];
            Array.Copy(data, newData, length);
            values = newData;
        }

        public void AppendData(T[] data)
        {
            Param.NotNull(data);
            var newData = new T[values.Length + data.Length];
            values.CopyTo(newData, 0);
            data.CopyTo(newData, values.Length);
            values = newData;
        }

        public void PrependData(T[] data)
        {
            Param.NotNull(data);
            var newData = new T[values.Length + data.Length];
            // Existing values shift right by data.Length. Example: values [c, d] with data [a, b]
            // gives [a, b, c, d].
            values.CopyTo(newData, data.Length);
            data.CopyTo(newData, 0);
            values = newData;
        }
    }
}
