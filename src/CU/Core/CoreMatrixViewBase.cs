/*
 * Gives matrix views a dense rectangle whose size and cells come from three abstract methods, with
 * bounds checking done once here.
 */
using System;

namespace CU.Core
{
    public abstract class CoreMatrixViewBase<T> : ICoreMatrixViewT<T>
    {
        public Type GetItemType()
        {
            return typeof(T);
        }

        public int NRows
        {
            get { return getNRows(); }
        }

        public int NCols
        {
            get { return getNCols(); }
        }

        /// <summary>
        /// Empty when either dimension is 0, for example 3 by 0.
        /// </summary>
        public bool IsEmpty
        {
            get { return getNRows() == 0 || getNCols() == 0; }
        }

        public bool Contains(int rowIndex, int colIndex)
        {
            return 0 <= rowIndex && rowIndex < getNRows() && 0 <= colIndex && colIndex < getNCols();
        }

        /// <summary>
        /// Out-of-range indices yield false and default(T), so a subclass's getValue only sees 0
        /// &lt;= row &lt; NRows and 0 &lt;= col &lt; NCols.
        /// </summary>
        public bool TryGetCell(int rowIndex, int colIndex, out T value)
        {
            if (!Contains(rowIndex, colIndex))
            {
                value = default(T);
                return false;
            }
            value = getValue(rowIndex, colIndex);
            return true;
        }

        public object GetObjCell(int rowIndex, int colIndex)
        {
            T value;
            if (!TryGetCell(rowIndex, colIndex, out value))
            {
                return null;
            }
            return value;
        }

        protected abstract int getNRows();
        protected abstract int getNCols();
        protected abstract T getValue(int rowIndex, int colIndex);
    }
}
