/*
 * Wraps either one scalar or a two-dimensional object array behind zero-based accessors. The
 * constructor classifies its value: an object[,] becomes a matrix, any other non-null value a 1x1
 * scalar, and null an empty 0x0 matrix. Reads and writes add the array's own lower bounds, so
 * arrays with any base, such as the 1-based ones made by ConstructBase1, are indexed the same way.
 * XLEasyDataExtension adds typed reads and size checks for any IXLEasyMatrix.
 */
using System;
using System.Linq;

using CU.Core;

namespace XL.Common
{
    //
    // IXLEasyMatrix Sources
    //
    public class XLEasyMatrix : IXLEasyMatrix, ICoreMatrixViewT<object>
    {
        public XLEasyMatrix()
        {
            myValue = null;
            myMatrix = null;
        }
        /// <summary>
        /// Only a true object[,] counts as a matrix; a double[,] or object[] fails the cast and is
        /// held as a scalar.
        /// </summary>
        public XLEasyMatrix(object value)
        {
            this.myValue = value;
            this.myMatrix = value as object[,];
        }
        /// <summary>
        /// Creates a 1-based nRows by nCols array with every cell null.
        /// </summary>
        public XLEasyMatrix(int nRows, int nCols)
            : this(ConstructBase1(nRows, nCols))
        {
        }
        //
        // Native Interface
        //
        // Primary (Excel) Information Access
        public bool IsNull   { get { return (myValue == null); } }
        public bool IsScalar { get { return (myValue != null) && (myMatrix == null); } }
        public bool IsMatrix { get { return (myMatrix != null); } }
        //
        // IXLEasyMatrix Interface
        //

        // size access
        public int NRows { get { return IsMatrix ? myMatrix.GetLength(0) : (IsScalar ? 1 : 0); } }
        public int NCols { get { return IsMatrix ? myMatrix.GetLength(1) : (IsScalar ? 1 : 0); } }


        /// <summary>
        /// For a matrix this is the top-left element, for a null matrix it is null.
        /// </summary>
        public object GetObjScalar() { return GetObjItemAt(0, 0); }
        //
        // low level cell access
        public object GetObjItemAt(int row, int col)
        {
            if (IsMatrix)
            {
                var row1 = row + myMatrix.GetLowerBound(0);
                var col1 = col + myMatrix.GetLowerBound(1);
                return myMatrix[row1, col1];
            }
            else if (row == 0 && col == 0)
            {
                return myValue;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A scalar or null matrix cannot be written, so it throws.
        /// </summary>
        public void SetObjItemAt(int row, int col, object objValue)
        {
            if (IsMatrix)
            {
                var row1 = row + myMatrix.GetLowerBound(0);
                var col1 = col + myMatrix.GetLowerBound(1);
                myMatrix[row1, col1] = objValue;
            }
            else
            {
                throw new IndexOutOfRangeException("Matrix not initialized");
            }
        }
        bool ICoreMatrixViewT<object>.TryGetCell(int rowIndex, int colIndex, out object value)
        {
            // The bounds check comes first, so this path returns false instead of throwing.
            if (contains(rowIndex, colIndex))
            {
                value = GetObjItemAt(rowIndex, colIndex);
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }
        Type ICoreMatrixView.GetItemType()
        {
            return typeof(object);
        }
        bool ICoreMatrixView.Contains(int rowIndex, int colIndex)
        {
            return contains(rowIndex, colIndex);
        }
        private bool contains(int rowIndex, int colIndex)
        {
            return rowIndex >= 0 && rowIndex < NRows && colIndex >= 0 && colIndex < NCols;
        }
        object ICoreMatrixView.GetObjCell(int rowIndex, int colIndex)
        {
            return GetObjItemAt(rowIndex, colIndex);
        }

        //
        // indexer
        public object this[int rowIndex, int colIndex]
        {
            get { return GetObjItemAt(rowIndex, colIndex); }
            set { SetObjItemAt(rowIndex, colIndex, value); }
        }
        //
        // conversion (do not use when IsScalar !!)
        public object[,] Matrix { get { return myMatrix; } }
        //
        // helpers
        private static object[,] ConstructBase1(int nRows, int nCols)
        {
            return (object[,])Array.CreateInstance(typeof(object), new int[] { nRows, nCols }, new int[] { 1, 1 });
        }
        //
        // data
        private object myValue;
        private object[,] myMatrix;
    }
    //
    // extension methods for IXLEasyMatrix
    //
    public static class XLEasyDataExtension
    {
        /// <summary>
        /// No conversion is done: a null item or a value of another type, such as a double read as
        /// int, gives default(T).
        /// </summary>
        public static T GetItemAt<T>(this IXLEasyMatrix src, int rowIndex, int colIndex)
        {
            var obj = src.GetObjItemAt(rowIndex, colIndex);
            if (obj is T)
            {
                return (T)obj;
            }
            return default(T);
        }
        public static bool IsEmpty(this IXLEasyMatrix src)
        {
            return (src.NRows == 0) || (src.NCols == 0);
        }
        public static bool IsSingleCell(this IXLEasyMatrix src)
        {
            return (src.NRows == 1) && (src.NCols == 1);
        }
    }
}
