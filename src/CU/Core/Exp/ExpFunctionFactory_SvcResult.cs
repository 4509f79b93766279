/*
 * Exposes one service result, either a matrix view or a single scalar object, to an expression
 * language as a set of named functions. Construct compares the function name against each
 * supported name in turn. It checks and converts the parameter list with the resolve helpers,
 * calls the matching query method and wraps the answer with ConstructValue as an expression
 * constant; bad input comes back as an ExpNodeError value instead of an exception. The
 * ResultMatrix and ResultScalar setters each clear the other field, so at most one of the two is
 * non-null. Query methods read a missing matrix as having 0 rows and 0 columns, and read any cell
 * the matrix does not contain as null, so bad indices give empty or false answers rather than
 * throwing.
 */
using System;
using CU.Logger;

namespace CU.Core.Exp
{
    internal class ExpFunctionFactory_SvcResult : IExpFunctionFactory
    {
        /// <summary>
        /// The matrix being queried, or null when there is none or when a scalar has been set.
        /// </summary>
        private ICoreMatrixView myMatrix;
        /// <summary>
        /// The scalar result, which the setters keep null whenever a matrix is set.
        /// </summary>
        private object myScalar;

        /// <summary>
        /// Only the matrix is set here, so a new instance starts with no scalar; passing null gives
        /// an instance for which IsNull is true.
        /// </summary>
        public ExpFunctionFactory_SvcResult(ICoreMatrixView result)
        {
            myMatrix = result;
        }

        /// <summary>
        /// True only when neither field holds anything, which includes a scalar explicitly set to
        /// null, because that setter also clears the matrix.
        /// </summary>
        public bool IsNull()
        {
            return myMatrix == null && myScalar == null;
        }

        public bool NotNull()
        {
            return !IsNull();
        }

        /// <summary>
        /// Returns 0 whenever no matrix is held, including when a scalar has been set.
        /// </summary>
        public int NRows()
        {
            return myMatrix == null ? 0 : myMatrix.NRows;
        }

        public int NCols()
        {
            return myMatrix == null ? 0 : myMatrix.NCols;
        }

        /// <summary>
        /// Rows times columns, for example 3 rows and 4 columns give 12; 0 with no matrix.
        /// </summary>
        public int NCells()
        {
            return myMatrix == null ? 0 : myMatrix.NRows * myMatrix.NCols;
        }

        /// <summary>
        /// Guards against a null matrix first; which indices are in range is decided by the
        /// matrix's own Contains.
        /// </summary>
        public bool ContainsCell(int rowIndex, int colIndex)
        {
            return myMatrix != null && myMatrix.Contains(rowIndex, colIndex);
        }

        /// <summary>
        /// Returns null both for a stored null and for a cell the matrix does not contain, so
        /// callers cannot tell the two apart.
        /// </summary>
        public object Cell(int rowIndex, int colIndex)
        {
            return ContainsCell(rowIndex, colIndex)
                ? myMatrix.GetObjCell(rowIndex, colIndex)
                : null;
        }

        /// <summary>
        /// Returns the scalar when one has been set, otherwise cell (0,0).
        /// </summary>
        public object Value()
        {
            // Because a set scalar always means a null matrix, this gives the scalar when present,
            // otherwise cell (0,0), and null when there is neither.
            return myScalar ?? Cell(0, 0);
        }

        /// <summary>
        /// Only null and the zero-length string count as empty; whitespace strings, numeric zero
        /// and false count as not empty.
        /// </summary>
        private static bool isEmptyValue(object objValue)
        {
            if (objValue == null)
            {
                return true;
            }
            string stringValue = objValue as string;
            return stringValue != null && string.IsNullOrEmpty(stringValue);
        }

        public bool IsEmpty(int rowIndex, int colIndex)
        {
            // Cells outside the matrix read as null and are therefore reported empty.
            var objValue = Cell(rowIndex, colIndex);
            return isEmptyValue(objValue);
        }

        public bool NotEmpty(int rowIndex, int colIndex)
        {
            return !IsEmpty(rowIndex,colIndex);
        }

        /// <summary>
        /// Both ranges are inclusive, so rows 0..1 and columns 0..2 visit 6 cells; a from index
        /// above its to index visits nothing and returns 0. Cells outside the matrix are counted as
        /// empty.
        /// </summary>
        public int EmptyCount(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            int count = 0;
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    if (IsEmpty(ri, ci))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public int EmptyCount()
        {
            // With no matrix both upper bounds become -1, the loops never run, and the result is
            // 0.
            return EmptyCount(0, NRows() - 1, 0, NCols() - 1);
        }

        /// <summary>
        /// Same inclusive walk as EmptyCount; cells outside the matrix never add to this count.
        /// </summary>
        public int NotEmptyCount(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            int count = 0;
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    if (NotEmpty(ri, ci))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public int NotEmptyCount()
        {
            // With no matrix this also returns 0, since both upper bounds become -1.
            return NotEmptyCount(0, NRows() - 1, 0, NCols() - 1);
        }

        /// <summary>
        /// Stops at the first non-empty cell; a row index outside the matrix, or a matrix with no
        /// columns, gives true.
        /// </summary>
        public bool IsEmptyRow(int rowIndex)
        {
            for (int ci = 0; ci < NCols(); ci++)
            {
                if (NotEmpty(rowIndex, ci))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops at the first empty cell; with zero columns nothing is checked and the result is
        /// true, while a row index outside the matrix gives false once there is at least one
        /// column.
        /// </summary>
        public bool IsFullRow(int rowIndex)
        {
            for (int ci = 0; ci < NCols(); ci++)
            {
                if (IsEmpty(rowIndex, ci))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Column counterpart of IsEmptyRow: true for a column index outside the matrix or when
        /// there are no rows.
        /// </summary>
        public bool IsEmptyCol(int colIndex)
        {
            for (int ri = 0; ri < NRows(); ri++)
            {
                if (NotEmpty(ri, colIndex))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Column counterpart of IsFullRow: true when there are no rows, false for an out-of-range
        /// column once there is a row.
        /// </summary>
        public bool IsFullCol(int colIndex)
        {
            for (int ri = 0; ri < NRows(); ri++)
            {
                if (IsEmpty(ri, colIndex))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsFullMatrix()
        {
            // The cell count check is needed because EmptyCount is 0 for a matrix without cells,
            // which would otherwise report it as full.
            return NCells() > 0 && EmptyCount() == 0;
        }
        
        /// <summary>
        /// Area of an inclusive range, for example rows 2..4 and columns 0..1 give 3 * 2 = 6; an
        /// inverted range gives zero or a negative side.
        /// </summary>
        private static int CellCount(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            int nRows = toRowIndex - fromRowIndex + 1;
            int nCols = toColIndex - fromColIndex + 1;
            return nRows * nCols;
        }
        
        /// <summary>
        /// Returns a fraction from 0 to 1, not a value scaled by 100; for example 3 of 12 gives
        /// 0.25. A total of zero or less gives -1.
        /// </summary>
        private static double CalcPercent(int nItems, int nTotal)
        {
            return nTotal > 0 ? ((double)nItems / nTotal) : -1;
        }

        /// <summary>
        /// The denominator is the area of the requested range, not of the matrix, so cells outside
        /// the matrix count as empty: range 0..1 by 0..1 over a 1x1 matrix with one non-empty cell
        /// gives 3 of 4, or 0.75.
        /// </summary>
        public double EmptyPercent(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            var nEmpty = EmptyCount(fromRowIndex, toRowIndex, fromColIndex, toColIndex);
            var nAll = CellCount(fromRowIndex, toRowIndex, fromColIndex, toColIndex);
            return CalcPercent(nEmpty, nAll);
        }

        public double EmptyPercent()
        {
            // With no matrix the range is 0..-1 by 0..-1, CellCount gives 0 * 0 = 0, and the
            // result is -1.
            return EmptyPercent(0, NRows() - 1, 0, NCols() - 1);
        }

        /// <summary>
        /// Cells outside the matrix add to the total but never to the not-empty count, so they pull
        /// the fraction down.
        /// </summary>
        public double NotEmptyPercent(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            var nEmpty = NotEmptyCount(fromRowIndex, toRowIndex, fromColIndex, toColIndex);
            var nAll = CellCount(fromRowIndex, toRowIndex, fromColIndex, toColIndex);
            return CalcPercent(nEmpty, nAll);
        }

        public double NotEmptyPercent()
        {
            return NotEmptyPercent(0, NRows() - 1, 0, NCols() - 1);
        }

        /// <summary>
        /// Returns 0 for any cell that is not a string, as well as for an empty string.
        /// </summary>
        public int StrLength(int rowIndex, int colIndex)
        {
            var stringValue = Cell(rowIndex, colIndex) as string;
            return stringValue == null ? 0 : stringValue.Length;
        }

        /// <summary>
        /// The comparison is ordinal and ignores case; any non-string cell gives false.
        /// </summary>
        public bool StrStartsWith(int rowIndex, int colIndex, string s)
        {
            var stringValue = Cell(rowIndex, colIndex) as string;
            return stringValue != null && stringValue.StartsWith(s, StringComparison.OrdinalIgnoreCase);
        }

        public bool StrEndsWith(int rowIndex, int colIndex, string s)
        {
            var stringValue = Cell(rowIndex, colIndex) as string;
            return stringValue != null && stringValue.EndsWith(s, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Found anywhere in the string, ignoring case, for example "Abc" contains "BC".
        /// </summary>
        public bool StrContains(int rowIndex, int colIndex, string s)
        {
            var stringValue = Cell(rowIndex, colIndex) as string;
            return stringValue != null && stringValue.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Every cell of the inclusive range must hold a boxed DateTime; a null or out-of-range
        /// cell fails, and an inverted range checks nothing and returns true.
        /// </summary>
        public bool AreDateTime(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    if (!(Cell(ri, ci) is DateTime))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses DateTime.ToString() without a format, so the text follows the current culture;
        /// non-DateTime cells give null.
        /// </summary>
        public string DateTimeToString(int rowIndex, int colIndex)
        {
            var objValue = Cell(rowIndex, colIndex);
            return objValue is DateTime
                ? ((DateTime)objValue).ToString()
                : null;
        }

        /// <summary>
        /// Searches the same culture-dependent text that DateTimeToString produces, so whether a
        /// fragment matches can change with the thread culture.
        /// </summary>
        public bool DateTimeContains(int rowIndex, int colIndex, string s)
        {
            var objValue = Cell(rowIndex, colIndex);
            return objValue is DateTime
                ? ((DateTime)objValue).ToString().IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0
                : false;
        }

        /// <summary>
        /// The check is on the boxed runtime type, so a cell holding the double 1.0 or a long
        /// fails.
        /// </summary>
        public bool AreInt(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    if (!(Cell(ri, ci) is int))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Likewise strict: a cell holding the int 1 is not a double.
        /// </summary>
        public bool AreDouble(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    if (!(Cell(ri, ci) is double))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails on the first cell that is null, not a string, or the zero-length string; an
        /// inverted range returns true.
        /// </summary>
        public bool AreNotEmptyStrings(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    var stringValue = Cell(ri, ci) as string;
                    if (stringValue == null || string.IsNullOrEmpty(stringValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the string inequality operator, so unlike StrStartsWith this match is ordinal and
        /// case-sensitive: "abc" does not equal "ABC".
        /// </summary>
        public bool AreNotEmptyStringsEqual(
            int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex, string stringValue)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    var sv = Cell(ri, ci) as string;
                    if (sv == null || string.IsNullOrEmpty(sv) || sv != stringValue)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when every cell is a boxed double that differs from doubleValue; int cells
        /// fail. A NaN cell counts as different from any value, since NaN never compares equal.
        /// </summary>
        public bool AreDoubleNotEqual(int fromRowIndex, int toRowIndex, int fromColIndex, int toColIndex, double doubleValue)
        {
            for (int ri = fromRowIndex; ri <= toRowIndex; ri++)
            {
                for (int ci = fromColIndex; ci <= toColIndex; ci++)
                {
                    var objValue = Cell(ri, ci);
                    if (objValue == null || !(objValue is double) || (double)objValue == doubleValue)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Truncates toward zero, without rounding, to precision decimals and compares. With
        /// precision 2, 1.239 and 1.231 both become 1.23 and are equal, while 1.239 and 1.25 are
        /// not. Precision 0 compares whole parts, and -0.5 and 0.4 both become zero and match.
        /// </summary>
        public bool AreDoublesEqualWithPrecision(double doubleValue1, double doubleValue2, int precision)
        {
            var scale = Math.Pow(10, precision);
            var truncated1 = Math.Truncate(doubleValue1 * scale) / scale;
            var truncated2 = Math.Truncate(doubleValue2 * scale) / scale;
            return truncated1 == truncated2;
        }

        /// <summary>
        /// Two nulls in a column count as equal; otherwise both cells must be non-null and equal by
        /// Equals. A boxed int 1 and a double 1.0 therefore differ. Row indices outside the matrix
        /// read as all nulls, so two such rows compare equal.
        /// </summary>
        public bool AreTwoRowsEqual(int rowIndex1, int rowIndex2)
        {
            for (int ci = 0; ci <= NCols()-1; ci++)
            {
                var objValue1 = Cell(rowIndex1, ci);
                var objValue2 = Cell(rowIndex2, ci);
                if (objValue1 != null || objValue2 != null)
                {
                    if (objValue1 == null || objValue2 == null)
                    {
                        return false;
                    }
                    if (!objValue1.Equals(objValue2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Column version of AreTwoRowsEqual, with the same null and type rules.
        /// </summary>
        public bool AreTwoColsEqual(int colIndex1, int colIndex2)
        {
            for (int ri = 0; ri <= NRows()-1; ri++)
            {
                var objValue1 = Cell(ri, colIndex1);
                var objValue2 = Cell(ri, colIndex2);
                if (objValue1 != null || objValue2 != null)
                {
                    if (objValue1 == null || objValue2 == null)
                    {
                        return false;
                    }
                    if (!objValue1.Equals(objValue2))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only a boxed int can match; a cell holding 5.0 as a double never equals 5.
        /// </summary>
        public bool IsIntEqual(int rowIndex, int colIndex, int intValue)
        {
            var objValue = Cell(rowIndex, colIndex);
            if (objValue is int)
            {
                int v = (int)objValue;
                return v == intValue;
            }
            return false;
        }
        
        /// <summary>
        /// Setting a matrix drops any scalar, which keeps at most one of the two fields non-null.
        /// </summary>
        public ICoreMatrixView ResultMatrix
        {
            get { return myMatrix; }
            set
            {
                myMatrix = value;
                myScalar = null;
            }
        }
        
        /// <summary>
        /// Setting a scalar drops the matrix, so every matrix query then answers as for 0 rows and
        /// 0 columns.
        /// </summary>
        public object ResultScalar
        {
            get { return myScalar; }
            set
            {
                myMatrix = null;
                myScalar = value;
            }
        }

        /// <summary>
        /// One shared instance that starts with neither matrix nor scalar; because the setters
        /// change its fields, every user of Instance sees whatever result was last assigned to it.
        /// </summary>
        public static ExpFunctionFactory_SvcResult Instance = new ExpFunctionFactory_SvcResult(null);

        /// <summary>
        /// Accepts only parameters whose ValueType is exactly int or double, widening an int to
        /// double. It relies on ObjValue being a boxed value of that type, since the unboxing cast
        /// throws otherwise. For any other type it outputs NaN and returns false.
        /// </summary>
        private static bool getNumber(IExpValue value, out double dblValue)
        {
            if (value.ValueType == typeof(int))
            {
                int intValue = (int)value.ObjValue;
                dblValue = intValue;
                return true;
            }
            if (value.ValueType == typeof(double))
            {
                double doubleValue = (double)value.ObjValue;
                dblValue = doubleValue;
                return true;
            }
            dblValue = double.NaN;
            return false;
        }
        
        /// <summary>
        /// Succeeds on the declared type alone, so strValue is null if ObjValue does not actually
        /// hold a string.
        /// </summary>
        private static bool getString(IExpValue value, out string strValue)
        {
            if (value.ValueType == typeof(string))
            {
                strValue = value.ObjValue as string;
                return true;
            }
            strValue = null;
            return false;
        }

        private static ExpNodeError ConstructError(string errorText)
        {
            return new ExpNodeError(errorText);
        }

        private static IExpValue ConstructValue(StrView fnName, bool value)
        {
            return new ExpConstBool(fnName, value);
        }

        /// <summary>
        /// An int is widened to double because ExpConstNumber holds a double, so counts such as
        /// NRows reach the expression as ordinary numbers.
        /// </summary>
        private static IExpValue ConstructValue(StrView fnName, int value)
        {
            return new ExpConstNumber(fnName, (double)value);
        }

        private static IExpValue ConstructValue(StrView fnName, double value)
        {
            return new ExpConstNumber(fnName, value);
        }

        private static IExpValue ConstructValue(StrView fnName, string value)
        {
            return new ExpConstString(fnName, value);
        }

        /// <summary>
        /// Used for results whose static type is object, such as Cell and Value. The overload is
        /// picked at compile time from the called method's return type, so a string from
        /// DateTimeToString goes to the string overload even when it is null.
        /// </summary>
        private static IExpValue ConstructValue(StrView fnName, object value)
        {
            return ExpConst.Resolve(fnName, value);
        }
        
        /// <summary>
        /// Branches are tested in order and the first name that matches wins. Numeric parameters
        /// are cut to int by truncation toward zero, so a row argument of 2.9 means row 2 and -0.5
        /// means row 0. Failures in parameter count or type return the helper's error node, and a
        /// name that matches nothing returns an error naming the function.
        /// </summary>
        public IExpValue Construct(StrView fnName, IExpValue[] pList)
        {
            // IsNull, NotNull, NRows, NCols, NCells and Value never look at pList, so any extra
            // parameters are silently ignored.
            if (fnName.IsEqualTo("IsNull", true))
            {
                return ConstructValue(fnName, IsNull());
            }
            if (fnName.IsEqualTo("NotNull", true))
            {
                return ConstructValue(fnName, NotNull());
            }
            if (fnName.IsEqualTo("NRows", true))
            {
                return ConstructValue(fnName, NRows());
            }
            if (fnName.IsEqualTo("NCols", true))
            {
                return ConstructValue(fnName, NCols());
            }
            if (fnName.IsEqualTo("NCells", true))
            {
                return ConstructValue(fnName, NCells());
            }
            if (fnName.IsEqualTo("Value", true))
            {
                return ConstructValue(fnName, Value());
            }
            // Expects exactly two numbers, the row and then the column.
            if (fnName.IsEqualTo("Cell", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, Cell(p0, p1));
            }
            if (fnName.IsEqualTo("IsEmpty", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsEmpty(p0, p1));
            }            
            if (fnName.IsEqualTo("NotEmpty", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, NotEmpty(p0, p1));
            }
            // Zero parameters mean the whole matrix; otherwise exactly four numbers are needed, in
            // the order fromRow, toRow, fromCol, toCol.
            if (fnName.IsEqualTo("EmptyCount", true))
            {
                if (isNoParams(pList))
                {
                    return ConstructValue(fnName, EmptyCount());
                }
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, EmptyCount(p0, p1, p2, p3));
            }            
            if (fnName.IsEqualTo("NotEmptyCount", true))
            {
                if (isNoParams(pList))
                {
                    return ConstructValue(fnName, NotEmptyCount());
                }
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, NotEmptyCount(p0, p1, p2, p3));
            }
            // The answer is the fraction from CalcPercent, so -1 reaches the expression when the
            // range holds no cells.
            if (fnName.IsEqualTo("EmptyPercent", true))
            {
                if (isNoParams(pList))
                {
                    return ConstructValue(fnName, EmptyPercent());
                }
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, EmptyPercent(p0, p1, p2, p3));
            }            
            if (fnName.IsEqualTo("NotEmptyPercent", true))
            {
                if (isNoParams(pList))
                {
                    return ConstructValue(fnName, NotEmptyPercent());
                }
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, NotEmptyPercent(p0, p1, p2, p3));
            }
            // Expects one number, the row index.
            if (fnName.IsEqualTo("IsEmptyRow", true))
            {
                int p;
                ExpNodeError error;
                if (!resolve1IntParam(pList, out p, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsEmptyRow(p));
            }
            if (fnName.IsEqualTo("IsFullRow", true))
            {
                int p;
                ExpNodeError error;
                if (!resolve1IntParam(pList, out p, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsFullRow(p));
            }
            if (fnName.IsEqualTo("IsEmptyCol", true))
            {
                int p;
                ExpNodeError error;
                if (!resolve1IntParam(pList, out p, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsEmptyCol(p));
            }
            if (fnName.IsEqualTo("IsFullCol", true))
            {
                int p;
                ExpNodeError error;
                if (!resolve1IntParam(pList, out p, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsFullCol(p));
            }
            // Unlike the other parameterless names, this branch rejects any parameter with an
            // error.
            if (fnName.IsEqualTo("IsFullMatrix", true))
            {
                if (!isNoParams(pList))
                {
                    return new ExpNodeError(string.Format("Unexpected parameter in {0} call", fnName));
                }
                return ConstructValue(fnName, IsFullMatrix());
            }
            // The expression name StrLen maps to StrLength; it expects a row and a column.
            if (fnName.IsEqualTo("StrLen", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, StrLength(p0, p1));
            }
            // Expects a row, a column and then a string; a third parameter that is a number is
            // rejected.
            if (fnName.IsEqualTo("StartsWith", true))
            {
                int p0, p1;
                string s2;
                ExpNodeError error;
                if (!resolve2Int1StrParams(pList, out p0, out p1, out s2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, StrStartsWith(p0, p1, s2));
            }
            if (fnName.IsEqualTo("EndsWith", true))
            {
                int p0, p1;
                string s2;
                ExpNodeError error;
                if (!resolve2Int1StrParams(pList, out p0, out p1, out s2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, StrEndsWith(p0, p1, s2));
            }
            if (fnName.IsEqualTo("Contains", true))
            {
                int p0, p1;
                string s2;
                ExpNodeError error;
                if (!resolve2Int1StrParams(pList, out p0, out p1, out s2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, StrContains(p0, p1, s2));
            }            
            // Needs all four range bounds; there is no parameterless whole-matrix form here as
            // there is for EmptyCount.
            if (fnName.IsEqualTo("AreDateTime", true))
            {
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreDateTime(p0, p1, p2, p3));
            }
            if (fnName.IsEqualTo("DateTimeToString", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, DateTimeToString(p0, p1));
            }
            if (fnName.IsEqualTo("DateTimeContains", true))
            {
                int p0, p1;
                string s2;
                ExpNodeError error;
                if (!resolve2Int1StrParams(pList, out p0, out p1, out s2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, DateTimeContains(p0, p1, s2));
            }            
            if (fnName.IsEqualTo("AreInt", true))
            {
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreInt(p0, p1, p2, p3));
            }
            if (fnName.IsEqualTo("AreDouble", true))
            {
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreDouble(p0, p1, p2, p3));
            }
            if (fnName.IsEqualTo("AreNotEmptyStrings", true))
            {
                int p0, p1, p2, p3;
                ExpNodeError error;
                if (!resolve4IntParams(pList, out p0, out p1, out p2, out p3, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreNotEmptyStrings(p0, p1, p2, p3));
            }
            // Four range numbers followed by the string every cell must equal.
            if (fnName.IsEqualTo("AreNotEmptyStringsEqual", true))
            {
                int p0, p1, p2, p3;
                string s4;
                ExpNodeError error;
                if (!resolve4Int1StrParams(pList, out p0, out p1, out p2, out p3, out s4, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreNotEmptyStringsEqual(p0, p1, p2, p3, s4));
            }
            // Four range numbers followed by the value every cell must differ from; that fifth
            // number is kept as a double, not truncated.
            if (fnName.IsEqualTo("AreDoubleNotEqual", true))
            {
                int p0, p1, p2, p3;
                double d4;
                ExpNodeError error;
                if (!resolve4Int1DoubleParams(pList, out p0, out p1, out p2, out p3, out d4, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreDoubleNotEqual(p0, p1, p2, p3, d4));
            }
            // The two values to compare stay doubles, while the third parameter, the number of
            // decimals, is truncated to an int.
            if (fnName.IsEqualTo("AreDoublesEqualWithPrecision", true))
            {
                double d0, d1;
                int p2;
                ExpNodeError error;
                if (!resolve2Double1IntParams(pList, out d0, out d1, out p2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreDoublesEqualWithPrecision(d0, d1, p2));
            }
            if (fnName.IsEqualTo("AreTwoRowsEqual", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreTwoRowsEqual(p0, p1));
            }
            if (fnName.IsEqualTo("AreTwoColsEqual", true))
            {
                int p0, p1;
                ExpNodeError error;
                if (!resolve2IntParams(pList, out p0, out p1, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, AreTwoColsEqual(p0, p1));
            }
            // All three parameters are truncated, so a comparison value of 5.7 is tested as 5.
            if (fnName.IsEqualTo("IsIntEqual", true))
            {
                int p0, p1, p2;
                ExpNodeError error;
                if (!resolve3IntParams(pList, out p0, out p1, out p2, out error))
                {
                    return error;
                }
                return ConstructValue(fnName, IsIntEqual(p0, p1, p2));
            }

            return ConstructError(string.Format("Function {0} not defined", fnName));
        }

        /// <summary>
        /// Parses either a single integer n, read as the range n..n, or two integers joined by '-',
        /// with blanks allowed around each part, for example "2 - 5" gives 2..5. The transaction is
        /// committed only when a full range has been read.
        /// </summary>
        private struct IntRange
        {
            public int From;
            public int To;
            public bool Read(StrReader rd)
            {
                using (StrReaderTransaction t = rd.Begin())
                {
                    rd.SkipBlanks();
                    // If no integer can be read, return without committing.
                    if (!rd.Integer.ReadValue(out From))
                    {
                        return false;
                    }
                    rd.SkipBlanks();
                    var hasDash = rd.Skip('-', false);
                    // Without a dash the range holds one index, so To copies From.
                    if (!hasDash)
                    {
                        To = From;
                        t.Commit();
                        return true;
                    }
                    rd.SkipBlanks();
                    // A dash not followed by an integer fails without committing.
                    if (!rd.Integer.ReadValue(out To))
                    {
                        return false;
                    }
                    t.Commit();
                    return true;
                }
            }
        }
        
        /// <summary>
        /// Parses "rows,cols", each side an IntRange, for example "0-2, 1" gives rows 0..2 and
        /// column 1..1. Blanks before the comma are skipped here; blanks after it are skipped by
        /// the column range's own reader.
        /// </summary>
        private struct MatrixRange
        {
            private IntRange RowRange;
            private IntRange ColRange;
            public bool Read(StrReader rd)
            {
                if (!RowRange.Read(rd))
                {
                    return false;
                }
                rd.SkipBlanks();
                if (!rd.Skip(',', false))
                {
                    return false;
                }
                if (!ColRange.Read(rd))
                {
                    return false;
                }
                return true;
            }
        }

        private static bool isNoParams(IExpValue[] pList)
        {
            return pList.Length == 0;
        }

        /// <summary>
        /// The count is checked before any type, and every out parameter is given a value on every
        /// path because C# requires it. On failure p stays 0 and error says which check failed.
        /// </summary>
        private static bool resolve1IntParam(IExpValue[] pList, out int p, out ExpNodeError error)
        {
            p = 0;
            if( pList.Length != 1)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First Cell parameter is not a number");
                return false;
            }
            p = (int)dbl0;
            error = null;
            return true;
        }        
        
        /// <summary>
        /// Both values are converted only after both pass the type check, so on any failure p0 and
        /// p1 both stay 0.
        /// </summary>
        private static bool resolve2IntParams(IExpValue[] pList, out int p0, out int p1, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            if( pList.Length != 2)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First Cell parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second Cell parameter is not a number");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            error = null;
            return true;
        }

        /// <summary>
        /// Same pattern with three numbers; the third is returned as i2.
        /// </summary>
        private static bool resolve3IntParams(IExpValue[] pList, out int p0, out int p1,out int i2, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            i2 = 0;
            if( pList.Length != 3)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            double dbl2;
            if (!getNumber(pList[2], out dbl2))
            {
                error = ConstructError("Third parameter is not a number");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            i2 = (int)dbl2;
            error = null;
            return true;
        }
        
        /// <summary>
        /// Checks the parameters in order and reports the first one that is not a number.
        /// </summary>
        private static bool resolve4IntParams(IExpValue[] pList, out int p0, out int p1, out int p2, out int p3, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            if( pList.Length != 4)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            double dbl2;
            if (!getNumber(pList[2], out dbl2))
            {
                error = ConstructError("Third parameter is not a number");
                return false;
            }
            double dbl3;
            if (!getNumber(pList[3], out dbl3))
            {
                error = ConstructError("Fourth parameter is not a number");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            p2 = (int)dbl2;
            p3 = (int)dbl3;
            error = null;
            return true;
        }

        /// <summary>
        /// The string comes from getString, so it may be null if the value declares string but
        /// holds something else.
        /// </summary>
        private static bool resolve2Int1StrParams(
            IExpValue[] pList, out int p0, out int p1, out string s2, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            s2 = null;
            if( pList.Length != 3)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            string string2;
            if (!getString(pList[2], out string2))
            {
                error = ConstructError("Third parameter is not a string");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            s2 = string2;
            error = null;
            return true;
        }

        /// <summary>
        /// Needs exactly five parameters, four numbers and then a string, in that order.
        /// </summary>
        private static bool resolve4Int1StrParams(
            IExpValue[] pList, out int p0, out int p1, out int p2, out int p3, out string s4, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            s4 = null;
            if( pList.Length != 5)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            double dbl2;
            if (!getNumber(pList[2], out dbl2))
            {
                error = ConstructError("Third parameter is not a number");
                return false;
            }
            double dbl3;
            if (!getNumber(pList[3], out dbl3))
            {
                error = ConstructError("Fourth parameter is not a number");
                return false;
            }
            string string4;
            if (!getString(pList[4], out string4))
            {
                error = ConstructError("Fifth parameter is not a string");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            p2 = (int)dbl2;
            p3 = (int)dbl3;
            s4 = string4;
            error = null;
            return true;
        }
        
        /// <summary>
        /// The fifth number is passed through as a double, while the first four are truncated to
        /// ints.
        /// </summary>
        private static bool resolve4Int1DoubleParams(
            IExpValue[] pList, out int p0, out int p1, out int p2, out int p3, out double d4, out ExpNodeError error)
        {
            p0 = 0;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            d4 = 0;
            if( pList.Length != 5)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            double dbl2;
            if (!getNumber(pList[2], out dbl2))
            {
                error = ConstructError("Third parameter is not a number");
                return false;
            }
            double dbl3;
            if (!getNumber(pList[3], out dbl3))
            {
                error = ConstructError("Fourth parameter is not a number");
                return false;
            }
            double double4;
            if (!getNumber(pList[4], out double4))
            {
                error = ConstructError("Fifth parameter is not a number");
                return false;
            }
            p0 = (int)dbl0;
            p1 = (int)dbl1;
            p2 = (int)dbl2;
            p3 = (int)dbl3;
            d4 = double4;
            error = null;
            return true;
        }
        
        /// <summary>
        /// The first two numbers keep their fractional parts; only the third is truncated, so 2.9
        /// gives a precision of 2.
        /// </summary>
        private static bool resolve2Double1IntParams(
            IExpValue[] pList, out double p0, out double p1, out int p2, out ExpNodeError error)
        {
            p0 = 0.0;
            p1 = 0.0;
            p2 = 0;
            if( pList.Length != 3)
            {
                error = ConstructError("Wrong number of parameters");
                return false;
            }
            double dbl0;
            if (!getNumber(pList[0], out dbl0))
            {
                error = ConstructError("First parameter is not a number");
                return false;
            }
            double dbl1;
            if (!getNumber(pList[1], out dbl1))
            {
                error = ConstructError("Second parameter is not a number");
                return false;
            }
            double dbl2;
            if (!getNumber(pList[2], out dbl2))
            {
                error = ConstructError("Third parameter is not a number");
                return false;
            }
            p0 = dbl0;
            p1 = dbl1;
            p2 = (int)dbl2;
            error = null;
            return true;
        }
    }
}
