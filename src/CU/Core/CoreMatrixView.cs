/*
 * Gathers factory and extension methods for matrix views. The Construct family wraps arrays,
 * lists, constants, callbacks and array views, while the Join, Select, Trim, Transpose, Reverse,
 * Convert and Cast methods wrap one view in another. The remaining methods copy a view out into
 * two-dimensional arrays, lists of lists, or single-row and single-column arrays, reading through
 * TryGetCell for typed views and GetObjCell for untyped ones. Cells a view reports as missing
 * become default(T), null or a caller-supplied fallback, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core
{
    public static class CoreMatrixView
    {
        /// <summary>
        /// Overloads are chosen by argument shape: a 2D array, a list of rows with a fixed-width
        /// flag, a constant with its size, or a size with a callback that takes two int indices.
        /// </summary>
        public static ICoreMatrixViewT<T> Construct<T>(T[,] data)
        {
            return new CoreMatrixView_2DArray<T>(data);
        }

        public static ICoreMatrixViewT<T> Construct<T>(IList<IList<T>> data, bool isFixedWidth = false)
        {
            return new CoreMatrixView_ListOfLists<T>(data, isFixedWidth);
        }

        public static ICoreMatrixViewT<T> Construct<T>(int nRows, int nCols, T value)
        {
            return new CoreMatrixView_Const<T>(nRows, nCols, value);
        }

        public static ICoreMatrixViewT<T> Construct<T>(int nRows, int nCols, Func<int, int, T> dGetValue)
        {
            return new CoreMatrixView_GetValue<T>(nRows, nCols, dGetValue);
        }

        // --- Construct: Construct from array

        /// <summary>
        /// A matrix view with one row with the columns defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructHorizontal<T>(ICoreArrayViewT<T> row)
        {
            return new CoreMatrixView_HorizontalArray<T>(row);
        }

        /// <summary>
        /// A matrix view with one row with the columns defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructHorizontal<T>(T[] row)
        {
            // The array, IList and IEnumerable overloads all go through CoreArrayView.Construct,
            // so CoreMatrixView_HorizontalArray handles every horizontal case.
            return ConstructHorizontal(CoreArrayView.Construct(row));
        }

        /// <summary>
        /// A matrix view with one row with the columns defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructHorizontal<T>(IList<T> row)
        {
            return ConstructHorizontal(CoreArrayView.Construct(row));
        }

        /// <summary>
        /// A matrix view with one row with the columns defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructHorizontal<T>(IEnumerable<T> row)
        {
            return ConstructHorizontal(CoreArrayView.Construct(row));
        }

        /// <summary>
        /// A matrix view with one column with the rows defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructVertical<T>(ICoreArrayViewT<T> column)
        {
            return new CoreMatrixView_VerticalArray<T>(column);
        }

        /// <summary>
        /// A matrix view with one column with the rows defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructVertical<T>(T[] column)
        {
            // As with the horizontal overloads, every input shape is turned into an array view
            // first, so CoreMatrixView_VerticalArray is the only vertical class built.
            return ConstructVertical(CoreArrayView.Construct(column));
        }

        /// <summary>
        /// A matrix view with one column with the rows defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructVertical<T>(IList<T> column)
        {
            return ConstructVertical(CoreArrayView.Construct(column));
        }

        /// <summary>
        /// A matrix view with one column with the rows defined by the view
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructVertical<T>(IEnumerable<T> column)
        {
            return ConstructVertical(CoreArrayView.Construct(column));
        }

        /// <summary>
        /// A one-by-one view holding value.
        /// </summary>
        public static ICoreMatrixViewT<T> ConstructSingleCell<T>(T value)
        {
            return new CoreMatrixView_SingleCell<T>(value);
        }

        // --- Composition: join horizontally

        public static ICoreMatrixViewT<T> JoinHorizontal<T>(IEnumerable<ICoreMatrixViewT<T>> segments)
        {
            // Both overloads of each join hand the segments straight to CoreMatrixView_Composite,
            // so the params form and the sequence form give the same result.
            return CoreMatrixView_Composite<T>.JoinHorizontal(segments);
        }

        public static ICoreMatrixViewT<T> JoinHorizontal<T>(params ICoreMatrixViewT<T>[] segments)
        {
            return CoreMatrixView_Composite<T>.JoinHorizontal(segments);
        }

        public static ICoreMatrixViewT<T> JoinVertical<T>(IEnumerable<ICoreMatrixViewT<T>> segments)
        {
            return CoreMatrixView_Composite<T>.JoinVertical(segments);
        }

        public static ICoreMatrixViewT<T> JoinVertical<T>(params ICoreMatrixViewT<T>[] segments)
        {
            return CoreMatrixView_Composite<T>.JoinVertical(segments);
        }

        // --- Convert

        public static ICoreMatrixViewT<TDst> Convert<TDst, TSrc>(this ICoreMatrixViewT<TSrc> src, Func<TSrc, TDst> dConvert = null)
        {
            // dConvert defaults to null; what a null converter means is decided inside
            // CoreMatrixView_Convert.Get.
            return CoreMatrixView_Convert<TDst, TSrc>.Get(src, dConvert);
        }

        // --- Cast

        public static ICoreMatrixViewT<T> Cast<T>(this ICoreMatrixView src, T nullValue = default)
        {
            // Turns an untyped view into a typed one, passing nullValue on to
            // CoreMatrixView_Cast.Get.
            return CoreMatrixView_Cast<T>.Get(src, nullValue);
        }

        // --- Select and trim

        public static ICoreMatrixViewT<T> Select<T>(this ICoreMatrixViewT<T> src, int fromRow, int rowCount, int fromCol, int colCount)
        {
            // The column selection wraps the result of the row selection, so each cell read passes
            // through both wrapping views.
            return src.SelectRows(fromRow, rowCount).SelectColumns(fromCol, colCount);
        }

        public static ICoreMatrixViewT<T> SelectRows<T>(this ICoreMatrixViewT<T> src, int fromRow, int rowCount)
        {
            // Each row and column selector forwards to one CoreMatrixView_Select method; the
            // overloads without a count pass only the start index.
            return CoreMatrixView_Select<T>.MidRows(src, fromRow, rowCount);
        }

        public static ICoreMatrixViewT<T> SelectRows<T>(this ICoreMatrixViewT<T> src, int fromRow)
        {
            return CoreMatrixView_Select<T>.MidRows(src, fromRow);
        }

        public static ICoreMatrixViewT<T> SelectTop<T>(this ICoreMatrixViewT<T> src, int rowCount)
        {
            return CoreMatrixView_Select<T>.Top(src, rowCount);
        }

        public static ICoreMatrixViewT<T> SelectBottom<T>(this ICoreMatrixViewT<T> src, int rowCount)
        {
            return CoreMatrixView_Select<T>.Bottom(src, rowCount);
        }

        public static ICoreMatrixViewT<T> TrimTop<T>(this ICoreMatrixViewT<T> src, int rowCount)
        {
            return CoreMatrixView_Select<T>.TrimTop(src, rowCount);
        }

        public static ICoreMatrixViewT<T> TrimBottom<T>(this ICoreMatrixViewT<T> src, int rowCount)
        {
            return CoreMatrixView_Select<T>.TrimBottom(src, rowCount);
        }

        public static ICoreMatrixViewT<T> SelectColumns<T>(this ICoreMatrixViewT<T> src, int fromCol, int colCount)
        {
            return CoreMatrixView_Select<T>.MidCols(src, fromCol, colCount);
        }

        public static ICoreMatrixViewT<T> SelectColumns<T>(this ICoreMatrixViewT<T> src, int fromCol)
        {
            return CoreMatrixView_Select<T>.MidCols(src, fromCol);
        }

        public static ICoreMatrixViewT<T> SelectLeft<T>(this ICoreMatrixViewT<T> src, int colCount)
        {
            return CoreMatrixView_Select<T>.Left(src, colCount);
        }

        public static ICoreMatrixViewT<T> SelectRight<T>(this ICoreMatrixViewT<T> src, int colCount)
        {
            return CoreMatrixView_Select<T>.Right(src, colCount);
        }

        public static ICoreMatrixViewT<T> TrimLeft<T>(this ICoreMatrixViewT<T> src, int colCount)
        {
            return CoreMatrixView_Select<T>.TrimLeft(src, colCount);
        }

        public static ICoreMatrixViewT<T> TrimRight<T>(this ICoreMatrixViewT<T> src, int colCount)
        {
            return CoreMatrixView_Select<T>.TrimRight(src, colCount);
        }

        // --- Transpose and reverse

        public static ICoreMatrixViewT<T> Transpose<T>(this ICoreMatrixViewT<T> src)
        {
            return CoreMatrixView_Transposed<T>.Get(src);
        }

        public static ICoreMatrixViewT<T> ReverseVertical<T>(this ICoreMatrixViewT<T> src)
        {
            return CoreMatrixView_ReversedVertical<T>.Get(src);
        }

        public static ICoreMatrixViewT<T> ReverseHorizontal<T>(this ICoreMatrixViewT<T> src)
        {
            return CoreMatrixView_ReversedHorizontal<T>.Get(src);
        }

        // -- Transpose and reverse If

        public static ICoreMatrixViewT<T> TransposeIf<T>(this ICoreMatrixViewT<T> src, bool condition)
        {
            // With condition false, the same instance comes back unwrapped rather than a copy; the
            // two Reverse...If methods below behave the same way.
            if (!condition)
            {
                return src;
            }
            return src.Transpose();
        }

        public static ICoreMatrixViewT<T> ReverseVerticalIf<T>(this ICoreMatrixViewT<T> src, bool condition)
        {
            if (!condition)
            {
                return src;
            }
            return src.ReverseVertical();
        }

        public static ICoreMatrixViewT<T> ReverseHorizontalIf<T>(this ICoreMatrixViewT<T> src, bool condition)
        {
            if (!condition)
            {
                return src;
            }
            return src.ReverseHorizontal();
        }

        // --- Retrieve extended with indices

        public static T GetCell<T>(this ICoreMatrixViewT<T> src, int rowIndex, int colIndex, T missingValue = default)
        {
            // Any cell the view reports as missing yields missingValue, which defaults to
            // default(T); for views built on CoreMatrixViewBase this includes out-of-range
            // indices.
            T value;
            if (!src.TryGetCell(rowIndex, colIndex, out value))
            {
                return missingValue;
            }
            return value;
        }


        // --- Retrieval Row, Col, Matrix

        public static ICoreArrayViewT<T> GetRowView<T>(this ICoreMatrixViewT<T> src, int rowIndex)
        {
            // Row and column views wrap src with a fixed index and are created here without
            // checking that the index lies inside src.
            return new CoreMatrixRowView<T>(src, rowIndex);
        }

        public static ICoreArrayView GetRowObjView(this ICoreMatrixView src, int rowIndex)
        {
            return new CoreMatrixObjRowView(src, rowIndex);
        }

        public static ICoreArrayViewT<T> GetColumnView<T>(this ICoreMatrixViewT<T> src, int colIndex)
        {
            return new CoreMatrixColumnView<T>(src, colIndex);
        }

        public static ICoreArrayView GetColumnObjView(this ICoreMatrixView src, int colIndex)
        {
            return new CoreMatrixObjColumnView(src, colIndex);
        }

        public static T[,] GetMatrix<T>(this ICoreMatrixViewT<T> src)
        {
            // Cells the view reports as missing keep default(T) in the result. NRows and NCols are
            // read again on every loop test, so a view whose size is computed does that work on
            // each pass.
            var res = new T[src.NRows, src.NCols];
            for(int rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for (int colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    T value;
                    if (src.TryGetCell(rowIndex1, colIndex1, out value))
                    {
                        res[rowIndex1, colIndex1] = value;
                    }
                }
            }
            return res;
        }

        public static object[,] GetObjMatrix(this ICoreMatrixView src)
        {
            // GetObjCell already gives null for missing cells, so no separate presence check is
            // needed in the untyped copy.
            var result = new object[src.NRows, src.NCols];
            for (int rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for (int colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    result[rowIndex1, colIndex1] = src.GetObjCell(rowIndex1, colIndex1);
                }
            }
            return result;
        }

        public static T[,] GetMatrix_LowerBounds<T>(this ICoreMatrixViewT<T> src, int lowRowIndex, int lowColIndex)
        {
            // Array.CreateInstance builds an array whose indices start at the given lower bounds.
            // Each source cell (r, c) lands at (r + lowRowIndex, c + lowColIndex), so with bounds
            // 1,1 cell (0,0) goes to res[1,1].
            int[] lowerBounds = new int[] { lowRowIndex, lowColIndex };
            int[] lengths = new int[] { src.NRows, src.NCols };
            var res = (T[,])Array.CreateInstance(typeof(T), lengths, lowerBounds);
            for (int rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for (int colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    T value;
                    if (src.TryGetCell(rowIndex1, colIndex1, out value))
                    {
                        res[rowIndex1 + lowRowIndex, colIndex1 + lowColIndex] = value;
                    }
                }
            }
            return res;
        }

        public static object[,] GetObjMatrix_LowerBounds(this ICoreMatrixView src, int lowRowIndex, int lowColIndex)
        {
            // Same index shift as GetMatrix_LowerBounds, with null stored for missing cells.
            int[] lowerBounds = new int[] { lowRowIndex, lowColIndex };
            int[] lengths = new int[] { src.NRows, src.NCols };
            var res = (object[,])Array.CreateInstance(typeof(object), lengths, lowerBounds);
            for (int rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for (int colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    res[rowIndex1 + lowRowIndex, colIndex1 + lowColIndex] = src.GetObjCell(rowIndex1, colIndex1);
                }
            }
            return res;
        }

        public static T[,] GetMatrix_Base1<T>(this ICoreMatrixViewT<T> src)
        {
            // One-based in both dimensions, the layout that GetObjMatrix_XL produces for views
            // other than CoreMatrixXL.
            return GetMatrix_LowerBounds(src, 1, 1);
        }

        public static object[,] GetObjMatrix_Base1(this ICoreMatrixView src)
        {
            return GetObjMatrix_LowerBounds(src, 1, 1);
        }

        public static object[,] GetObjMatrix_XL(this ICoreMatrixView src)
        {
            // For a CoreMatrixXL, the value of its Data property is returned without building a
            // new array.
            if (src is CoreMatrixXL xlSrc)
            {
                return xlSrc.Data;
            }
            return src.GetObjMatrix_Base1();
        }

        /// <summary>
        /// Being an extension method, this can be called on a null reference without throwing.
        /// </summary>
        public static bool IsNull(this ICoreMatrixView src)
        {
            return src == null;
        }

        public static bool IsEmpty(this ICoreMatrixView src)
        {
            // Reads NRows on src directly, so unlike IsNullOrEmpty it does not accept null.
            return src.NRows == 0 || src.NCols == 0;
        }

        public static bool IsNullOrEmpty(this ICoreMatrixView src)
        {
            return src == null || src.NRows == 0 || src.NCols == 0;
        }

        public static bool IsSingleCell(this ICoreMatrixView src)
        {
            return src.NRows == 1 && src.NCols == 1;
        }

        /// <summary>
        /// Collapses a view to one value: null for a null or empty view, the bare cell value for a
        /// one-by-one view, and otherwise a one-based object array from GetObjMatrix_XL.
        /// </summary>
        public static object GetXLValue(this ICoreMatrixView src)
        {
            if (src.IsNullOrEmpty())
            {
                return null;
            }

            if (src.IsSingleCell())
            {
                return src.GetObjCell(0, 0);
            }

            return src.GetObjMatrix_XL();
        }

        // --- Retrieval list of lists

        public static IList<IList<T>> GetListOfLists<T>(this ICoreMatrixViewT<T> src)
        {
            // Rows are prefilled with default(T), so cells missing in the view stay default.
            var rows = constructListOfLists<T>(src.NRows, src.NCols);
            for(var rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for(var colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    T value;
                    if (src.TryGetCell(rowIndex1, colIndex1, out value))
                    {
                        rows[rowIndex1][colIndex1] = value;
                    }
                }
            }
            return rows;
        }

        public static IList<IList<object>> GetListOfObjLists(this ICoreMatrixView src)
        {
            var rows = constructListOfObjLists(src.NRows, src.NCols);
            for (var rowIndex1 = 0; rowIndex1 < src.NRows; rowIndex1++)
            {
                for (var colIndex1 = 0; colIndex1 < src.NCols; colIndex1++)
                {
                    rows[rowIndex1][colIndex1] = src.GetObjCell(rowIndex1, colIndex1);
                }
            }
            return rows;
        }

        /// <summary>
        /// Builds rowCount separate List rows, each holding colCount copies of nullValue; because
        /// the rows are distinct objects, writing into one leaves the others unchanged.
        /// </summary>
        internal static List<IList<T>> constructListOfLists<T>(int rowCount, int colCount, T nullValue = default)
        {
            var rows = new List<IList<T>>();
            for (var rowIndex1 = 0; rowIndex1 < rowCount; rowIndex1++)
            {
                var row = new List<T>();
                for (var colIndex1 = 0; colIndex1 < colCount; colIndex1++)
                {
                    row.Add(nullValue);
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Object version of constructListOfLists, with every slot set to null.
        /// </summary>
        internal static List<IList<object>> constructListOfObjLists(int rowCount, int colCount)
        {
            var rows = new List<IList<object>>();
            for (var rowIndex1 = 0; rowIndex1 < rowCount; rowIndex1++)
            {
                var row = new List<object>();
                for (var colIndex1 = 0; colIndex1 < colCount; colIndex1++)
                {
                    row.Add(null);
                }
                rows.Add(row);
            }
            return rows;
        }

        public static T[] GetRowArray<T>(this ICoreMatrixViewT<T> src, int rowIndex)
        {
            // ToArray on the row view does the copying; the column versions below follow the same
            // pattern.
            return src.GetRowView(rowIndex).ToArray();
        }

        public static object[] GetRowObjArray(this ICoreMatrixView src, int rowIndex)
        {
            return src.GetRowObjView(rowIndex).ToObjArray();
        }

        public static T[] GetColumnArray<T>(this ICoreMatrixViewT<T> src, int colIndex)
        {
            return src.GetColumnView(colIndex).ToArray();
        }

        public static object[] GetColumnObjArray(this ICoreMatrixView src, int colIndex)
        {
            return src.GetColumnObjView(colIndex).ToObjArray();
        }
    }
}
