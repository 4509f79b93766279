/*
 * Parses and formats the row and column parts of an Excel cell reference in A1 and R1C1 notation.
 * Each struct keeps a 1-based Index, a RelativeTo origin, and flags for absolute and R1C1 form.
 * The Set methods reset these fields with Clear, read from a StrReader inside a transaction that
 * is committed only on success, and check the result against the sheet limits. The ToString family
 * turns the same fields back into text, writing a relative R1C1 offset as Index minus RelativeTo.
 * Nested UnitTest classes log parse and compose results through XLLinkUnitTest.
 */
using System;
using System.Linq;
using CU;
using Ex = Microsoft.Office.Interop.Excel;

namespace XL.Common
{
    /// <summary>
    /// Index always holds the resolved 1-based row, even when the text was a relative R1C1 offset;
    /// RelativeTo is the row that R[n] offsets are measured from.
    /// </summary>
    public struct XLEasyRow
    {
        public const int MinValue = 1;
        /// <summary>
        /// IsValid accepts only Index in 1..MaxValue, so the 0 left by Clear is never valid.
        /// </summary>
        public const int MaxValue = 1048576;

        public int Index;
        public int RelativeTo;
        public bool IsAbsolute;
        public bool IsR1C1;

        public class UnitTest
        {
            /// <summary>
            /// Mixes A1, absolute and R1C1 forms, including row 0, which is read but then fails
            /// IsValid.
            /// </summary>
            private static string[] testParseSA =
            {
                "0",
                "1",
                "2",
                "222",
                "$0",
                "$1",
                "$2",
                "$222",
                "R0",
                "R1",
                "R55",
                "R1234",
                "R[0]",
                "R[1]",
                "R[55]",
                "R[1234]",
            };

            private static void testParse(string s, ref XLEasyRow ra)
            {
                // Relative R1C1 inputs resolve against row 5, so "R[55]" should give Index 60 and
                // "R[0]" Index 5.
                const int RELATIVE_TO_ROW = +5;
                var r = ra.Set(s, RELATIVE_TO_ROW);
                XLLinkUnitTest.Log(string.Format("Parse {0} => {1}", s, r));
                if (r)
                {
                    XLLinkUnitTest.Log("=> " + ra.ToInfoString());
                }
            }

            public static void Execute()
            {
                using (XLLinkUnitTest.GetLogBlock())
                {
                    // One value is reused for every input. Each Set starts with Clear, but a
                    // failed parse still leaves whatever fields were assigned before it failed.
                    var rq = new XLEasyRow();
                    foreach (var s in testParseSA) testParse(s, ref rq);
                }
            }
        }

        public XLEasyRow(int row)
        {
            Index = row;
            RelativeTo = 0;
            IsAbsolute = false;
            IsR1C1 = false;
        }

        public void Clear()
        {
            Index = 0;
            RelativeTo = 0;
            IsAbsolute = false;
            IsR1C1 = false;
        }

        public void Set(XLEasyRow other)
        {
            Index = other.Index;
            RelativeTo = other.RelativeTo;
            IsAbsolute = other.IsAbsolute;
            IsR1C1 = other.IsR1C1;
        }

        /// <summary>
        /// Reads an optional '$' and a decimal row number, for example "$222" gives Index 222 with
        /// IsAbsolute true. Any failure returns before tr.Commit(), leaving the transaction
        /// uncommitted so that Set can try R1C1 next.
        /// </summary>
        public bool SetA1(StrReader rd)
        {
            Clear();
            IsR1C1 = false;
            // begin transaction
            using (var tr = rd.Begin())
            {
                // check if absolute
                IsAbsolute = rd.Skip('$',  false);

                if (!rd.Integer.ReadValue(out Index))
                {
                    return false;
                }

                if (!IsValid) return false;

                // accept transaction
                tr.Commit();
                return true;
            }
        }

        /// <summary>
        /// Accepts "Rn" as an absolute row and "R[n]" as an offset from relativeToRow. With
        /// relativeToRow 5, "R[3]" gives Index 8 with IsAbsolute false, and "R3" gives Index 3 with
        /// IsAbsolute true.
        /// </summary>
        public bool SetR1C1(StrReader rd, int relativeToRow = 0)
        {
            Clear();
            RelativeTo = relativeToRow;
            IsR1C1 = true;

            using (var tr = rd.Begin())
            {
                if (!rd.Skip('R', true)) return false;

                // try if relative
                IsRelative = rd.Skip('[', false);

                // read value
                int x;
                // The bracket has already chosen absolute or relative, so "R[" followed by a
                // non-number fails the whole parse.
                if (!rd.Integer.ReadValue(out x))
                {
                    return false;
                }

                // get close bracket
                if (IsRelative && !rd.Skip(']', false)) return false;

                // Validity is checked on the resolved row, so an offset landing outside
                // 1..MaxValue is rejected, for example R[0] with relativeToRow 0 gives Index 0.
                var x2 = IsRelative ? RelativeTo + x : x;
                Index = x2;
                if (!IsValid) return false;
                tr.Commit();
                return true;
            }
        }

        /// <summary>
        /// Tries A1 first. An A1 row is digits with an optional '$', so it does not overlap the
        /// 'R'-prefixed forms.
        /// </summary>
        public bool Set(StrReader rd, int relativeToRow = 0)
        {
            if (SetA1(rd)) return true;
            if (SetR1C1(rd, relativeToRow)) return true;
            return false;
        }

        public bool IsValid
        {
            get { return MinValue <= Index && Index <= MaxValue; }
        }

        private static string toStringA1(int row, bool isAbsolute)
        {
            return isAbsolute ? string.Format("${0}", row) : row.ToString();
        }

        private static string toStringR1C1(int row, bool isAbsolute, int relativeToRow = 0)
        {
            // Undoes the addition in SetR1C1: Index 8 with RelativeTo 5 prints "R[3]".
            return isAbsolute ? string.Format("R{0}", row) : string.Format("R[{0}]", row - relativeToRow);
        }

        private static string toString(int row, bool isR1C1, bool isAbsolute, int relativeToRow = 0)
        {
            return isR1C1 ? toStringR1C1(row, isAbsolute, relativeToRow) : toStringA1(row, isAbsolute);
        }

        public string ToStringA1()
        {
            return toStringA1(Index, IsAbsolute);
        }

        public string ToStringR1C1()
        {
            return toStringR1C1(Index, IsAbsolute, RelativeTo);
        }

        public override string ToString()
        {
            return toString(Index, IsR1C1, IsAbsolute, RelativeTo);
        }

        public string ToInfoString()
        {
            return string.Format(
                "Row={0};IsAbsolute={1};IsR1C1={2};RelativeToRow={3};",
                Index,
                IsAbsolute,
                IsR1C1,
                RelativeTo);
        }

        /// <summary>
        /// Both properties are views over IsAbsolute and IsR1C1, so setting one flips the
        /// underlying flag and there is no extra state to keep in step.
        /// </summary>
        public bool IsRelative { get { return !IsAbsolute; } set { IsAbsolute = !value; } }

        public bool IsA1 { get { return !IsR1C1; } set { IsR1C1 = !value; } }
    }

    /// <summary>
    /// Same field meanings as XLEasyRow, but A1 text uses letters rather than digits.
    /// </summary>
    public struct XLEasyColumn
    {
        public const int MinValue = 1;
        /// <summary>
        /// 16,384 is column "XFD" in A1 letters.
        /// </summary>
        public const int MaxValue = 16384;

        public int Index;
        public int RelativeTo;
        public bool IsAbsolute;
        public bool IsR1C1;

        public class UnitTest
        {
            private static string[] testParseSA =
            {
                "A",
                "b",
                "C",
                "def",
                "$A",
                "$b",
                "$C",
                "$def",
                "C0",
                "C1",
                "C55",
                "C1234",
                "C[0]",
                "C[1]",
                "C[55]",
                "C[1234]",
            };

            private static void testParse(string s, ref XLEasyColumn ca)
            {
                const int RELATIVE_TO_COL = +5;
                var r = ca.Set(s, RELATIVE_TO_COL);
                XLLinkUnitTest.Log(string.Format("Parse {0} => {1}", s, r));
                if (r)
                {
                    XLLinkUnitTest.Log("=> " + ca.ToInfoString());
                }
            }

            private static void testCompose(int col)
            {
                var r = new XLEasyColumn(col);
                var x = r.ToStringA1();
                XLLinkUnitTest.Log(string.Format("COL({0}) => {1}", col, x));
            }

            private static void testCompose()
            {
                for (int i = 1; i < MaxValue; i++)
                {
                    testCompose(i);
                }
            }

            public static void Execute()
            {
                using (XLLinkUnitTest.GetLogBlock())
                {
                    testCompose();
                }
            }
        }

        public XLEasyColumn(int col)
        {
            Index = col;
            RelativeTo = 0;
            IsAbsolute = false;
            IsR1C1 = false;
        }

        public void Clear()
        {
            Index = 0;
            RelativeTo = 0;
            IsAbsolute = false;
            IsR1C1 = false;
        }

        public void Set(XLEasyColumn other)
        {
            Index = other.Index;
            RelativeTo = other.RelativeTo;
            IsAbsolute = other.IsAbsolute;
            IsR1C1 = other.IsR1C1;
        }

        public bool IsValid
        {
            get { return MinValue <= Index && Index <= MaxValue; }
        }

        /// <summary>
        /// colToLetters returns null for a column outside 1..MaxValue.
        /// </summary>
        private static string toStringA1(int col, bool isAbsolute)
        {
            return isAbsolute ? "$" + colToLetters(col) : colToLetters(col);
        }

        private static string toStringR1C1(int col, bool isAbsolute, int relativeToCol)
        {
            // Same offset rule as rows: Index 7 with RelativeTo 5 prints "C[2]".
            return isAbsolute ? string.Format("C{0}", col) : string.Format("C[{0}]", col - relativeToCol);
        }

        private static string toString(int col, bool isR1C1, bool isAbsolute, int relativeToCol)
        {
            return isR1C1 ? toStringR1C1(col, isAbsolute, relativeToCol) : toStringA1(col, isAbsolute);
        }

        public string ToStringA1()
        {
            return toStringA1(Index, IsAbsolute);
        }

        public string ToStringR1C1()
        {
            return toStringR1C1(Index, IsAbsolute, RelativeTo);
        }

        public override string ToString()
        {
            return toString(Index, IsR1C1, IsAbsolute, RelativeTo);
        }

        public string ToInfoString()
        {
            return string.Format(
                "Col={0};IsAbsolute={1};IsR1C1={2};RelativeToCol={3};",
                Index,
                IsAbsolute,
                IsR1C1,
                RelativeTo);
        }

        /// <summary>
        /// Reads an optional '$' and a run of letters in either case and converts them to a 1-based
        /// number. For example "$def" gives Index 2840 with IsAbsolute true.
        /// </summary>
        public bool SetA1(StrReader rd)
        {
            Clear();
            IsR1C1 = false;
            // begin transaction
            using (var tr = rd.Begin())
            {
                // check if absolute
                IsAbsolute = rd.Skip('$',  false);

                var v = rd.Letters.Read();
                if (v.IsEmpty) return false;

                // lettersToCol rejects more than four letters, and IsValid below rejects values
                // above 16384, such as "ZZZ" (18278).
                var r = lettersToCol(v.ToString(),  out  Index);
                if (!r) return false;

                if (!IsValid) return false;

                // accept transaction
                tr.Commit();
                return true;
            }

        }

        /// <summary>
        /// Mirrors XLEasyRow.SetR1C1 with a 'C' prefix. With relativeToCol 5, "C[55]" gives Index
        /// 60 and "C55" gives 55.
        /// </summary>
        public bool SetR1C1(StrReader rd, int relativeToCol = 0)
        {
            Clear();
            IsR1C1 = true ;
            RelativeTo = relativeToCol;
            using (var tr = rd.Begin())
            {
                if (!rd.Skip('C', true)) return false;

                // try if relative
                IsRelative = rd.Skip('[', false);

                // read value
                int x;
                if (!rd.Integer.ReadValue(out x))
                {
                    return false;
                }

                // get close bracket
                if (IsRelative && !rd.Skip(']', false)) return false;

                var x2 = IsRelative ? relativeToCol + x : x;
                Index = x2;
                if (!IsValid) return false;
                tr.Commit();
                return true;
            }
        }

        public bool Set(StrReader rd, int relativeToCol = 0)
        {
            // R1C1 is tried first, as A1 would read the leading "C" of "C5" as column 3.
            if (SetR1C1(rd, relativeToCol)) return true;
            if (SetA1(rd)) return true;
            return false;
        }

        /// <summary>
        /// Treats the letters as base 26 with digits A=1..Z=26 and no zero. "AB" gives 1*26+2 = 28,
        /// and "def" gives ((4*26)+5)*26+6 = 2840. The four-letter cap keeps the largest sum at
        /// 475254.
        /// </summary>
        private static bool lettersToCol(string letters, out int col)
        {
            col = 0;

            if (string.IsNullOrWhiteSpace(letters))
            {
                return false;
            }

            if (letters.Length > 4)
            {
                return false;
            }

            var r = 0;

            foreach (var x in letters)
            {
                if (!char.IsLetter(x))
                {
                    return false;
                }

                var u = char.ToUpperInvariant(x) - 'A' + 1;
                r = r * 26 + u;
            }

            col = r;

            return true;
        }

        /// <summary>
        /// Takes a zero-based index, which is one less than the lettersToCol value. Each step emits
        /// the last letter from the remainder and recurses on the quotient minus one, because the
        /// scheme has no zero digit. For index 27, DivRem gives 1 remainder 1, so the result is
        /// colIndexToLetters(0) + 'B' = "AB".
        /// </summary>
        private static string colIndexToLetters(int colIndex)
        {
            if (colIndex < 0)
            {
                return null;
            }
            if (colIndex < 26)
            {
                return ((char)('A' + colIndex)).ToString();
            }

            int q;
            var t = Math.DivRem(colIndex, 26, out q);

            return colIndexToLetters(t - 1) + (char)('A' + q);
        }

        /// <summary>
        /// Shifts the 1-based column to a zero-based index, returning null outside 1..MaxValue.
        /// </summary>
        private static string colToLetters(int col)
        {
            if (col < 1 || col > MaxValue)
            {
                return null;
            }
            return colIndexToLetters(col - 1);
        }

        public bool IsRelative { get { return !IsAbsolute; } set { IsAbsolute = !value; } }

        public bool IsA1 { get { return !IsR1C1; } set { IsR1C1 = !value; } }
    }
}
