/*
 * Builds a matrix cell by cell in a jagged list of rows that grows as needed, then copies it into
 * a fixed 1-based XLEasyMatrix. Rows may be null gaps or have different lengths; NCols is the
 * length of the longest row. Missing cells read as null through GetObjItemAt and as defaultCell
 * through GetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU.Core;

namespace XL.Common
{
    // IXLEasyMatrix implementation that permits adding items
    public class XLEasyMatrixBuilder : IXLEasyMatrix
    {
        //
        // IXLEasyMatrix Interface
        //

        // size access
        public int NRows { get { return myData.Count; } }
        public int NCols { get { return countCols(); } }
        // low level cell access
        public object GetObjItemAt(int rowIndex, int colIndex)
        {
            var list = this.getRowAt(rowIndex);
            if (list == null || list.Count <= colIndex) return null;
            return list[colIndex];
        }
        //
        // conversion
        public XLEasyMatrix GetData(int nRows, int nCols, object defaultCell = null)
        {
            var ret = new XLEasyMatrix(nRows, nCols);
            for (int i = 0; i < nRows; i++)
            {
                var list = myData[i];
                for (int j = 0; j < nCols; j++)
                {
                    var cell = (list == null || list.Count <= j) ? defaultCell : list[j];
                    ret[i, j] = cell;
                }
            }
            return ret;
        }
        public XLEasyMatrix GetData(object defaultCell = null)
        {
            // Rows of lengths 1 and 3 give a 2x3 result whose first row ends in two defaultCell
            // entries.
            var nRows = NRows;
            var nCols = NCols;
            return GetData(nRows, nCols, defaultCell);
        }
        //
        // operations
        //
        public void SetCell(int iRow, int iCol, object cellValue)
        {
            // Missing rows are padded with null before the row is read. For an empty builder,
            // SetCell(2,1,x) gives rows [null, null, [null, x]], so NRows is 3 and NCols is 2.
            setMinCount(myData, iRow + 1);
            var list = myData[iRow];
            if (list == null)
            {
                list = new List<object>();
                myData[iRow] = list;
            }
            setMinCount(list, iCol + 1);
            list[iCol] = cellValue;
        }
        public void SetData(int topRow, int leftCol, IXLEasyMatrix data)
        {
            // Every source cell is copied, nulls included, so null cells overwrite values already
            // in the target area.
            for (int i = 0; i < data.NRows; i++)
            {
                var row = topRow + i;
                for (int j = 0; j < data.NCols; j++)
                {
                    var col = leftCol + j;
                    var cellValue = data.GetObjItemAt(i, j);
                    SetCell(row, col, cellValue);
                }
            }
        }
        //
        // helpers
        //
        private static void setMinCount<T>(List<T> list, int minCount) 
        {
            while (list.Count < minCount) 
                list.Add(default(T));
        }
        /// <summary>
        /// Removes items past maxCount; setExactCount then also pads with defaults up to the exact
        /// count.
        /// </summary>
        private static void setMaxCount<T>(List<T> list, int maxCount) 
        {
            if (list.Count > maxCount)
                list.RemoveRange(maxCount, list.Count - maxCount);
        }
        private static void setExactCount<T>(List<T> list, int exactCount) 
        {
            if (list.Count > exactCount)
                list.RemoveRange(exactCount, list.Count - exactCount);
            while(list.Count < exactCount)
                list.Add(default(T));
        }
        private List<object> getRowAt(int index)
        {
            return myData[index];
        }
        private int countCols()
        {
            int ret = 0;
            foreach (var list in myData)
            {
                if (list != null)
                {
                    ret = Math.Max(ret, list.Count);
                }
            }
            return ret;
        }
        //
        // data
        //
        private List<List<object>> myData = new List<List<object>>();
    }
}
