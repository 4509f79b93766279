/*
 * Exposes an object[,] as IList<IList<object>> without copying it. CoreListOfListsProxy presents
 * the rows and hands out a CoreListOfListsRowProxy for each row, and both hold a reference to the
 * same array. Counts come from the array's lengths in dimensions 0 and 1, and enumeration walks
 * indices from 0 up to Count. The copy constructor takes either another proxy, whose array it
 * shares, or any list of lists, which it copies into a new rectangular array.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
    public struct CoreListOfListsRowProxy : IList<object>
    {
        private object[,] myMatrix;
        private int myRowIndex;

        public CoreListOfListsRowProxy(object[,] matrix, int rowIndex)
        {
            myMatrix = matrix;
            myRowIndex = rowIndex;
        }

        public int Count
        {
            // Every row has the same length, the array's second dimension.
            get { return myMatrix.GetLength(1); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public object this[int index]
        {
            get { return myMatrix[myRowIndex, index]; }
            // The setter writes into the shared array even though IsReadOnly reports true, so the
            // change shows through every proxy built on that array.
            set { myMatrix[myRowIndex, index] = value; }
        }

        public int IndexOf(object item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, object item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public void Add(object item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(object item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(object[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public bool Remove(object item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<object> GetEnumerator()
        {
            for (var colIndex = 0; colIndex < Count; colIndex++)
            {
                yield return this[colIndex];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (var colIndex = 0; colIndex < Count; colIndex++)
            {
                yield return this[colIndex];
            }
        }
    }

    public struct CoreListOfListsProxy : IList<IList<object>>
    {
        private object[,] myMatrix;

        public CoreListOfListsProxy(object[,] matrix)
        {
            myMatrix = matrix;
        }

        public CoreListOfListsProxy(IList<IList<object>> otherProxy)
        {
            // otherProxy arrives boxed as an interface, so this type test catches a proxy, and the
            // new proxy shares its array instead of copying.
            if (otherProxy is CoreListOfListsProxy)
            {
                var temp = (CoreListOfListsProxy)otherProxy;
                myMatrix = temp.myMatrix;
            }
            else
            {
                var nRows = otherProxy.Count;
                // The column count comes from the first row, so every row must hold at least that
                // many items; extra items are not copied, and an empty list gives a 0 by 0 array.
                var nCols = nRows > 0 ? otherProxy[0].Count : 0;
                myMatrix = new object[nRows, nCols];
                for (var rowIndex1 = 0; rowIndex1 < nRows; rowIndex1++)
                {
                    for (var colIndex1 = 0; colIndex1 < nCols; colIndex1++)
                    {
                        myMatrix[rowIndex1, colIndex1] = otherProxy[rowIndex1][colIndex1];
                    }
                }
            }
        }

        /// <summary>
        /// The underlying array itself, shared with every proxy built on it.
        /// </summary>
        public object[,] Matrix
        {
            get { return myMatrix; }
        }

        public int Count
        {
            get { return myMatrix.GetLength(0); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public IList<object> this[int index]
        {
            // Each access builds a new row proxy on the same array; rows are never cached, and two
            // reads of one row give separate values that point at the same data.
            get { return new CoreListOfListsRowProxy(myMatrix, index); }
            set { throw new NotImplementedException(); }
        }

        public int IndexOf(IList<object> item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, IList<object> item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public void Add(IList<object> item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(IList<object> item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(IList<object>[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public bool Remove(IList<object> item)
        {
            throw new NotImplementedException();
        }

        public IEnumerator<IList<object>> GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }
}
