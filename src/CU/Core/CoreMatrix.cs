/*
 * Stores a sparse two-dimensional grid in a CoreMap keyed by one long that packs row and column
 * together, so only cells that were set take up space. NRows and NCols are the largest stored row
 * and column index plus one. SetCell raises these bounds at once, while ClearCell only marks a
 * bound for recalculation when the removed cell sat on the current edge. SetObjCell and
 * SetObjMatrix pass through the typed SetCell and ClearCell, so the same bookkeeping applies
 * whichever way a cell is written.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CU.Core
{
    public class CoreMatrix<T> : ICoreMatrixT<T>
    {
        /// <summary>
        /// Largest row index held, or -1 when empty; it is only relied on while myMaxRowDirty is
        /// false, and the column field works the same way.
        /// </summary>
        private int myMaxRowIndex = -1;
        private int myMaxColIndex = -1;
        /// <summary>
        /// Set when a removed cell lay on the current maximum row; from then on getMaxRowIndex
        /// recalculates from the keys instead of reading myMaxRowIndex.
        /// </summary>
        private bool myMaxRowDirty = false;
        private bool myMaxColDirty = false;
        /// <summary>
        /// Each key is joinIndex(row, col), with the row in the high part and the column in the low
        /// part.
        /// </summary>
        private CoreMap<long, T> myItems = new CoreMap<long, T>();

        public Type GetItemType()
        {
            return typeof(T);
        }

        /// <summary>
        /// Counts up to the largest stored row, not the number of stored rows: a single cell at
        /// (5,2) gives NRows 6 and NCols 3, and an empty matrix gives -1 + 1 = 0.
        /// </summary>
        public int NRows
        {
            get { return getMaxRowIndex() + 1; }
        }

        public int NCols
        {
            get { return getMaxColIndex() + 1; }
        }

        public void Clear()
        {
            myItems.Clear();
            myMaxRowIndex = -1;
            myMaxColIndex = -1;
            myMaxRowDirty = false;
            myMaxColDirty = false;
        }

        /// <summary>
        /// Returns false when no cell was stored at the position. Removing a cell on the outermost
        /// row or column only marks that bound dirty. For example, with cells (0,0) and (3,1),
        /// clearing (3,1) makes the next NRows recalculate and return 1.
        /// </summary>
        public bool ClearCell(int rowIndex, int colIndex)
        {
            var pair = joinIndex(rowIndex, colIndex);
            if (!myItems.Remove(pair))
            {
                return false;
            }

            myMaxRowDirty |= rowIndex == myMaxRowIndex;
            myMaxColDirty |= colIndex == myMaxColIndex;
            return true;
        }

        public bool Contains(int rowIndex, int colIndex)
        {
            var pair = joinIndex(rowIndex, colIndex);
            return myItems.ContainsKey(pair);
        }

        public bool SetCell(int rowIndex, int colIndex, T value)
        {
            var pair = joinIndex(rowIndex, colIndex);
            // When myItems.Replace reports false, the bounds are left unchanged and false is
            // passed on.
            if (!myItems.Replace(pair, value))
            {
                return false;
            }

            // Bounds only grow here; they shrink only through the dirty flags that ClearCell sets.
            updateMaxRowIndex(rowIndex);
            updateMaxColIndex(colIndex);
            return true;
        }

        public bool TryGetCell(int rowIndex, int colIndex, out T value)
        {
            var pair = joinIndex(rowIndex, colIndex);
            return myItems.GetView().TryGetValue(pair, out value);
        }

        /// <summary>
        /// Returns null both for a missing cell and for a stored null, so callers cannot tell the
        /// two apart.
        /// </summary>
        public object GetObjCell(int rowIndex, int colIndex)
        {
            T value;
            if (TryGetCell(rowIndex, colIndex, out value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null value clears the cell rather than storing null. A value that is not a T triggers
        /// DebugUtil.Failed and returns false without changing anything.
        /// </summary>
        public bool SetObjCell(int rowIndex, int colIndex, object value)
        {
            if (value == null)
            {
                return ClearCell(rowIndex, colIndex);
            }
            if (value is T)
            {
                var valueT = (T)value;
                return SetCell(rowIndex, colIndex, valueT);
            }
            DebugUtil.Failed("Wrong cell type");
            return false;
        }

        /// <summary>
        /// Copies values into this matrix with the source's (0,0) landing on (fromRowIndex,
        /// fromColIndex). Cells missing in the source clear the matching target cell, so the whole
        /// NRows by NCols block is overwritten. The copy stops at the first SetCell that returns
        /// false, and cells already written stay in place.
        /// </summary>
        public bool SetMatrix(int fromRowIndex, int fromColIndex, ICoreMatrixViewT<T> values)
        {
            for(var rowIndex1 = 0; rowIndex1 < values.NRows; rowIndex1++)
            {
                var targetRowIndex = rowIndex1 + fromRowIndex;
                for(var colIndex1 = 0; colIndex1 < values.NCols; colIndex1++)
                {
                    var targetColIndex = colIndex1 + fromColIndex;
                    T value;
                    if (values.TryGetCell(rowIndex1, colIndex1, out value))
                    {
                        if (!SetCell(targetRowIndex, targetColIndex, value))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ClearCell(targetRowIndex, targetColIndex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same block copy through object cells: nulls clear the target, and a source value that is
        /// not a T makes SetObjCell fail, which ends the copy with false.
        /// </summary>
        public bool SetObjMatrix(int fromRowIndex, int fromColIndex, ICoreMatrixView values)
        {
            for (var rowIndex1 = 0; rowIndex1 < values.NRows; rowIndex1++)
            {
                var targetRowIndex = rowIndex1 + fromRowIndex;
                for (var colIndex1 = 0; colIndex1 < values.NCols; colIndex1++)
                {
                    var targetColIndex = colIndex1 + fromColIndex;
                    var value = values.GetObjCell(rowIndex1, colIndex1);
                    if (value != null)
                    {
                        if (!SetObjCell(targetRowIndex, targetColIndex, value))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ClearCell(targetRowIndex, targetColIndex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each row on its own line with cells separated by commas, leaving missing cells
        /// empty; cells (0,0)=1 and (1,1)=2 give "1," then ",2".
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();
            for (var rowIndex1 = 0; rowIndex1 < NRows; rowIndex1++)
            {
                if (rowIndex1 > 0)
                {
                    result.AppendLine();
                }

                for (var colIndex1 = 0; colIndex1 < NCols; colIndex1++)
                {
                    if (colIndex1 > 0)
                    {
                        result.Append(",");
                    }
                    T value;
                    if (TryGetCell(rowIndex1, colIndex1, out value))
                    {
                        result.Append(value);
                    }
                }
            }
            return result.ToString();
        }

        private int getMaxRowIndex()
        {
            // The flag is not reset after recalculating, so once it is set every read recalculates
            // until Clear runs.
            if (myMaxRowDirty)
            {
                myMaxRowIndex = calcMaxRowIndex();
            }
            return myMaxRowIndex;
        }

        private int getMaxColIndex()
        {
            if (myMaxColDirty)
            {
                myMaxColIndex = calcMaxColIndex();
            }
            return myMaxColIndex;
        }

        private void updateMaxRowIndex(int rowIndex)
        {
            // While dirty, a larger index is not recorded, because the next read recalculates from
            // all keys anyway.
            if (!myMaxRowDirty && rowIndex > myMaxRowIndex)
            {
                myMaxRowIndex = rowIndex;
            }
        }

        private void updateMaxColIndex(int colIndex)
        {
            if (!myMaxColDirty && colIndex > myMaxColIndex)
            {
                myMaxColIndex = colIndex;
            }
        }

        /// <summary>
        /// Takes the row of the last key in the map's view; since the row sits in the key's high
        /// part, this is the largest row when the view keeps keys in ascending order.
        /// </summary>
        private int calcMaxRowIndex()
        {
            if (myItems.Count == 0)
            {
                return -1;
            }
            else
            {
                return getRowIndex(myItems.GetView().Keys.GetLast());
            }
        }

        /// <summary>
        /// Columns sit in the low part of the key, so key order says nothing about them and every
        /// key is scanned; an empty map leaves -1.
        /// </summary>
        private int calcMaxColIndex()
        {
            var items = myItems.GetView();
            var n = items.Count();
            int maxPos = -1;
            for (var i = 0; i < n; i++)
            {
                var pos = getColIndex(items.Keys.GetAt(i));
                if (pos > maxPos)
                {
                    maxPos = pos;
                }
            }
            return maxPos;
        }

        private static long joinIndex(int rowIndex, int colIndex)
        {
            var hi = rowIndex;
            var lo = colIndex;
            return IntUtil.Join(hi, lo);
        }

        private static (int rowIndex, int colIndex) splitIndex(long pair)
        {
            var temp = IntUtil.Split(pair);
            var rowIndex = temp.Item1;
            var colIndex = temp.Item2;
            return (rowIndex, colIndex);
        }

        private static int getRowIndex(long pair)
        {
            return IntUtil.GetHi(pair);
        }

        private static int getColIndex(long pair)
        {
            return IntUtil.GetLo(pair);
        }
    }
}
