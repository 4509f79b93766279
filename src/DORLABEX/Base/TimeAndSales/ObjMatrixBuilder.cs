/*
 * Fills a two-dimensional object matrix cell by cell. SetSize allocates the array and must be
 * called before NRows, NCols or SetCell. SetCell can mirror row indices, stores a fixed substitute
 * for null and passes other values through a modifier. GetResult returns that same array.
 */
using CU.ShMem;

namespace DORLABEX.Base.TimeAndSales
{
    public class ObjMatrixBuilder : IObjMatrixBuilder
    {
        public ObjMatrixBuilder(bool reverseRowOrder = false, object nullValue = null, System.Func<object, object> valueModifier = null)
        {
            myReverseRowOrder = reverseRowOrder;
            myNullValue = nullValue;
            myValueModifier = valueModifier ?? (x => x);
        }

        public void SetSize(int nRows, int nCols)
        {
            myData = new object[nRows, nCols];
        }

        public int NRows => myData.GetLength(0);

        public int NCols => myData.GetLength(1);

        public void SetCell(int rowIndex, int colIndex, object value)
        {
            // With reverse order on and 4 rows, row 0 lands at index 3 and row 3 at index 0.
            var tRowIndex = myReverseRowOrder ? NRows - 1 - rowIndex : rowIndex;
            // The modifier never sees null, and the null substitute is stored without going
            // through it.
            var tValue = (value != null) ? myValueModifier(value) : myNullValue;
            myData[tRowIndex, colIndex] = tValue;
        }

        public void SetCell(uint rowIndex, uint colIndex, object value)
        {
            SetCell((int)rowIndex, (int)colIndex, value);
        }

        public object[,] GetResult()
        {
            return myData;
        }
        private object[,] myData;
        private object myNullValue;
        private System.Func<object, object> myValueModifier;
        private bool myReverseRowOrder;
    }
}
