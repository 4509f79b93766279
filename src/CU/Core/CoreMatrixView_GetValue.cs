/*
 * Presents a matrix of fixed size whose entries are not stored but are produced on each read by
 * calling the supplied function with the row and column index.
 */
using System;

namespace CU.Core {
    internal class CoreMatrixView_GetValue<T> : CoreMatrixViewBase<T> {

        private int myNRows;

        private int myNCols;

        private Func<int, int, T> myDGetValue;

        public CoreMatrixView_GetValue(int nRows, int nCols, Func<int, int, T> dGetValue) {
            myNRows = nRows;
            myNCols = nCols;
            myDGetValue = dGetValue;
        }

        protected override int getNRows() {
            return myNRows;
        }

        protected override int getNCols() {
            return myNCols;
        }

        protected override T getValue(int rowIndex, int colIndex) {
            // Each read calls the delegate again, so values are recomputed every time rather than
            // cached in this view.
            return myDGetValue(rowIndex, colIndex);
        }
    }
}
