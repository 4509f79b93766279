/*
 * Exposes worksheet functions to Excel through Excel-DNA attributes, and most of them only reshape
 * their arguments and pass them to handlers on XLUdfInfo. Definition functions collect their
 * trailing arguments into an object array for an FNDef handler. Cell functions pass a DRtdCallback
 * bound to XlCall.RTD together with their scalar arguments, so the handler can make the RTD call
 * inside the current Excel call. Private helpers turn worksheet ranges into ';'-joined or
 * parent-child strings, and ICEJoinRange and ICEJoinRanges encode that text through TRemoteString.
 * The deprecated handle-based functions read a definition cell's formula with GET.CELL, parse it
 * with XLGenParser and resolve its references with TEXTREF. The remaining utilities call RTD
 * directly under the shared RTDPROGID or fire XLRefresh events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CU.ShMem;
using CommonUtility;
using CU;
using XL.Common;
using static XL.Common.XLUdfInfo;
using XL.Common.Enums;
using ExcelDna.Integration;

namespace RENNEZA
{
    /// <summary>
    /// A method carrying ExcelFunction is registered under the attribute's Name, or under the
    /// method's own name when Name is not set, as with ICEStatus and FSFormula. Several pairs of
    /// registered names reach the same handler, so a change to one method body may need the same
    /// change in its twin.
    /// </summary>
    public static class ExcelFunctions
    {
        /// <summary>
        /// Used as the ProgID, which is the first RTD argument, in both ICERTD and ICEStatus.
        /// Changing this value sends both functions to a different RTD server registration.
        /// </summary>
        private const string RTDPROGID = "IXL";
        private const string DESCRIPTION = "XL5 Time Series Table";

		/// <summary>
		/// Gets Title from List
		/// </summary>
		/// <param name="list">List containing Argument List for UDF</param>
		/// <returns>Name of the Grid</returns>
		public static string GetTitle(params Object[] list)
		{
			// Stays null unless a string argument matches. Numbers, ExcelMissing and ExcelEmpty
			// values are skipped by the type test.
			string ret = null;
			// The first match wins because of the break. For example, ("a", "Title=Bonds",
			// "Title=X") gives "Bonds". The StartsWith test is case-sensitive, so "title=Bonds" is
			// not matched.
			foreach(Object obj in list)
			{
				// Replace removes every occurrence of "Title=", not only the prefix. For example,
				// "Title=Title=X" gives "X".
				if ((obj is string) && ((string)obj).StartsWith("Title=")) { ret = ((string)obj).Replace("Title=", ""); break; }
			}
			// A null result lets callers choose their own default. TimeSeriesDef turns both null
			// and "" into "Time Series".
			return ret;
		}

        /// <summary>
        /// JoinRange
        /// </summary>
        private static string internalJoinRange(ExcelReference range)
        {
            // Builds the text in row-major order. For example, A1:B2 holding 1, 2, 3 and 4 is read
            // as A1, B1, A2, B2 and gives "1;2;3;4", subject to escaping. Blank cells add nothing,
            // so A1 "a", A2 empty and A3 "b" give "a;b", with no empty field between the values.
            StringBuilder sb = new StringBuilder();

            // Rows are the outer loop and columns the inner loop. Swapping them would change the
            // order of the joined values for any range wider than one column.
            for (int nRow = range.RowFirst; nRow <= range.RowLast; nRow++)
            {
                for (int nColumn = range.ColumnFirst; nColumn <= range.ColumnLast; nColumn++)
                {
                    // Each cell is read through its own single-cell reference, so the values come
                    // back one at a time rather than as an array.
                    object refCell = new ExcelReference(nRow, nRow, nColumn, nColumn, range.SheetId).GetValue();
                    // Empty cells are skipped here, before ToString is called. They never reach
                    // the separator logic, so no empty entry appears.
                    if (refCell is ExcelEmpty) continue;

                    // Numbers arrive as doubles, and double.ToString uses the current culture. The
                    // decimal separator in the joined text therefore follows the machine's
                    // regional settings.
                    String strVal = refCell == null ? null : refCell.ToString();
                    // Whitespace-only text is dropped as well, so a cell holding only spaces adds
                    // nothing.
                    if (!string.IsNullOrWhiteSpace(strVal))
                    {
                        // Each value is escaped on its own before its ';' is appended. The
                        // separator itself is never passed through EscapePunctuation.
                        strVal = StringUtility.EscapePunctuation(strVal);
                        sb.Append(strVal + ";");
                    }
                }
            }

            if (sb.Length > 0)
            {
                // Removes the trailing ';' that follows the last value. This only runs when at
                // least one value was appended.
                sb.Length -= 1;
            }

            // Gives an empty string when the range holds no non-blank values. That empty string is
            // still passed to TRemoteString.Encode by the join functions.
            return sb.ToString();
        }

        /// <summary>
        /// Reads the range row by row into an array of escaped values. When includeEmpty is true,
        /// empty cells stay in the array as null, so index positions still match cell positions.
        /// When it is false, they are dropped.
        /// </summary>
        private static string[] internalJoinRangeArray(ExcelReference range, bool includeEmpty)
        {
            // One slot per cell in row-major order when includeEmpty is true. This fixed
            // positioning is what internalJoinParentChildRange relies on to pair cells.
            List<string> list = new List<string>();
            for (int nRow = range.RowFirst; nRow <= range.RowLast; nRow++)
            {
                for (int nColumn = range.ColumnFirst; nColumn <= range.ColumnLast; nColumn++)
                {
                    // A fresh one-cell reference is built on the same sheet, so every cell is read
                    // individually.
                    object refCell = new ExcelReference(nRow, nRow, nColumn, nColumn, range.SheetId).GetValue();

                    if (refCell is ExcelEmpty)
                    {
                        // ExcelEmpty is turned into null so that the null-to-string step below
                        // treats an empty cell like a missing value.
                        refCell = null;
                    }

                    String strVal = refCell == null ? null : refCell.ToString();
                    // Escaping is done only for values with visible content, so null and
                    // whitespace-only entries keep their raw form in the array.
                    if (!string.IsNullOrWhiteSpace(strVal))
                    {
                        strVal = StringUtility.EscapePunctuation(strVal);
                    }

                    // A whitespace-only value is not null or empty, so it is added even when
                    // includeEmpty is false. It is added without escaping.
                    if (!String.IsNullOrEmpty(strVal) || includeEmpty)
                    {
                        list.Add(strVal);
                    }
                }
            }

            // For a 1x3 range holding "a", empty and "b", includeEmpty set to true gives ["a",
            // null, "b"], and false gives ["a", "b"].
            return list.ToArray();
        }

        /// <summary>
        /// Formats a single group as parent&lt;child|child&gt;. For example, ("A", ["x", "y"])
        /// gives "A&lt;x|y&gt;". Unlike flushParentAndChildren, it does not check for an empty
        /// list, so no children gives "A&lt;&gt;".
        /// </summary>
        private static string internalParentChildrenStr(String parent, List<string> children)
        {
            String childrenStr = string.Join("|", children);
            return parent + "<" + childrenStr + ">";
        }

        /// <summary>
        /// A group is written only when it has both a parent and at least one child. The ';'
        /// separator goes only between groups, never in front of the first one.
        /// </summary>
        private static void flushParentAndChildren(StringBuilder sb, String parent, List<string> children)
        {
            // A parent that collected no children is dropped completely. For example, parents
            // ["A", "B"] with children ["", "z"] give only "B<z>".
            if (parent == null || children.Count == 0) return;

            // Children keep the order in which they were collected, which is left to right through
            // the array.
            String childrenStr = string.Join("|", children);
            String str = parent + "<" + childrenStr + ">";

            // The builder's current length is used to tell whether a group has already been
            // written. The first group goes in bare, and each later group is preceded by ';'.
            if (sb.Length > 0)
                sb.Append(";");

            sb.Append(str);
        }

        /// <summary>
        /// Builds "parent&lt;child|child&gt;" groups joined by ';' from two parallel column lists.
        /// A non-blank parent starts a new group, and each non-blank child joins the group that is
        /// currently open. For example, parents ["A", "", "B"] and children ["x", "y", "z"] give
        /// "A&lt;x|y&gt;;B&lt;z&gt;". The shorter list is treated as blank past its end.
        /// </summary>
        private static string internalJoinParentChildArrays(string[] parentArray, string[] childArray)
        {
            int nParentColCount = parentArray.Length;
            int nChildColCount = childArray.Length;
            // The longer array sets the loop length. For example, parents of length 3 and children
            // of length 5 give 5 iterations, and parent positions 3 and 4 read as null.
            int nColCount = Math.Max(nParentColCount, nChildColCount);

            StringBuilder sb = new StringBuilder();
            String currentParent = null;
            List<string> currentChildren = new List<string>();

            // Each index is one column position shared by both arrays, so the parent and the child
            // at the same index are considered together.
            for (int nCol = 0; nCol < nColCount; nCol++)
            {
                // Blank parent cells keep the current group open, so children under them belong to
                // the nearest parent to their left.
                String parent = nCol < nParentColCount ? parentArray[nCol] : null;
                // A whitespace-only parent is treated as blank. It does not close the open group.
                if (!string.IsNullOrWhiteSpace(parent))
                {
                    // flush pair
                    flushParentAndChildren(sb, currentParent, currentChildren);

                    // set new current parent
                    // reset current array of children
                    currentParent = parent;
                    // Any children collected before the first parent are discarded here, because
                    // flushing a null parent writes nothing.
                    currentChildren.Clear();
                }

                // set current child
                String child = nCol < nChildColCount ? childArray[nCol] : null;
                // A blank child is skipped rather than stored as an empty entry, so a group never
                // contains "||".
                if (!string.IsNullOrWhiteSpace(child))
                {
                    currentChildren.Add(child);
                }
            }

            // clean-up
            flushParentAndChildren(sb, currentParent, currentChildren);

            // Gives an empty string when no parent had at least one child. For example, parents
            // ["A"] with children [""] give "".
            return sb.ToString();
        }

        /// <summary>
        /// Both ranges are read with their blanks kept, so a parent cell and a child cell in the
        /// same position get the same array index and pair up.
        /// </summary>
        private static string internalJoinParentChildRange(ExcelReference parentRange, ExcelReference childRange)
        {
            // Both ranges are flattened row-major. A one-row parent range over a one-row child
            // range of the same width therefore pairs by column. Ranges of other shapes pair by
            // flattened position.
            string[] parentArray = internalJoinRangeArray(parentRange, true);
            string[] childArray = internalJoinRangeArray(childRange, true);

            // The pairing and grouping rules are all applied in internalJoinParentChildArrays.
            return internalJoinParentChildArrays(parentArray, childArray);
        }

        /// <summary>
        /// Maps a name to its invariant upper-case form. For example, "last" gives "LAST". A null,
        /// empty or whitespace-only name is returned exactly as given.
        /// </summary>
        private static string internalFldID(string fldName)
        {
            if (string.IsNullOrWhiteSpace(fldName))
            {
                return fldName;
            }
            return fldName.ToUpperInvariant();
        }

        /// <summary>
        /// True only for an argument the user left out of the formula. A reference to an empty cell
        /// does not count.
        /// </summary>
        private static bool isMissing(Object value)
        {
            return value is ExcelMissing;
        }

        /// <summary>
        /// True only for an ExcelEmpty value, which Excel-DNA passes for a blank cell. An omitted
        /// argument arrives as ExcelMissing instead.
        /// </summary>
        private static bool isEmpty(Object value)
        {
            return value is ExcelEmpty;
        }

        /// <summary>
        /// Treats an omitted argument and an empty cell the same way.
        /// </summary>
        private static bool isNothing(Object value)
        {
            return isEmpty(value) || isMissing(value);
        }

        /// <summary>
        /// Only an omitted argument becomes null. An argument that points at an empty cell still
        /// arrives as ExcelEmpty.
        /// </summary>
        private static Object nullIfMissing(Object value)
        {
            return value is ExcelMissing ? null : value;
        }

        /// <summary>
        /// Returns the calling cell with a one-based row and column and the name of its sheet. This
        /// must be called from a worksheet formula, because the caller has to be a reference.
        /// </summary>
        public static XLEasyCell GetCallerCell()
        {
            // xlfCaller gives the range the formula sits in. For a formula entered in a single
            // cell, that range is one cell.
            ExcelReference callerUnsafe = XlCall.Excel(XlCall.xlfCaller) as ExcelReference;
            // ExcelReference indices are zero-based and XLEasyCell uses one-based indices. For
            // example, column index 0 becomes column 1, which is A.
            int callerColNum = callerUnsafe.ColumnFirst + 1;
            // For example, row index 4 becomes row 5.
            int callerRowNum = callerUnsafe.RowFirst + 1;
            // xlSheetNm is asked about the caller reference, so the name is that of the sheet
            // holding the formula, not the active sheet.
            string callerSheetName = (string)XlCall.Excel(XlCall.xlSheetNm, callerUnsafe);

            // Only RowFirst and ColumnFirst are used. A formula spread over several cells is
            // therefore identified by its top-left cell.
            return new XLEasyCell(callerRowNum, callerColNum, callerSheetName);
        }

        /// <summary>
        /// Returns the caller's A1 address. The Parse call runs on the built string before it is
        /// returned.
        /// </summary>
        private static string getCallerCellAddr()
        {
            // Follows the same steps as GetCallerCell, but wraps the sheet name in an XLEasySheet
            // through ParseNameOnly before building the A1 text.
            ExcelReference callerUnsafe = XlCall.Excel(XlCall.xlfCaller) as ExcelReference;
            int callerColNum = callerUnsafe.ColumnFirst + 1;
            int callerRowNum = callerUnsafe.RowFirst + 1;
            XLEasySheet sheet = XLEasySheet.ParseNameOnly((string)XlCall.Excel(XlCall.xlSheetNm, callerUnsafe));

            // ToStringA1 gives the text that this method returns.
            string retObj = new XLEasyCell(callerRowNum, callerColNum, sheet).ToStringA1();
            XLEasyCell.Parse((CU.StrReader)retObj);

            return retObj;
        }

        #region XlFunctions
        /// <summary>
        /// ICEEncodeString, ICEDecodeString, ICEEncodedStringCount and ICEEncodedStringAt each
        /// forward straight to TRemoteString.Encode, Decode, Count and StringAt, and return the
        /// result unchanged.
        /// </summary>
        [ExcelFunction(Name = "ICEEncodeString", Description = "Encodes remote string")]
        public static string XllEncodeString(
          [ExcelArgument("String")] string s)
        {
            // Excel-DNA converts the argument to a string before this call. The encoding rules
            // belong to TRemoteString alone.
            return TRemoteString.Encode(s);
        }

        [ExcelFunction(Name = "ICEDecodeString", Description = "Decodes remote string")]
        public static string XllDecodeString(
          [ExcelArgument("String")] string s)
        {
            return TRemoteString.Decode(s);
        }

        [ExcelFunction(Name = "ICEEncodedStringCount", Description = "Number of encoded strings")]
        public static int XllEncodedStringCount()
        {
            // Count is read as a property, and its value is returned as an integer to the cell.
            return TRemoteString.Count;
        }

        [ExcelFunction(Name = "ICEEncodedStringAt", Description = "Encoded string at index")]
        public static string XllEncodedStringAt(
          [ExcelArgument("Index")] int index)
        {
            // The index goes to StringAt without any range check at this level.
            return TRemoteString.StringAt(index);
        }

        /// <summary>
        /// A reference is joined cell by cell. Any other value is converted with ToString. Either
        /// result is then encoded as a remote string.
        /// </summary>
        [ExcelFunction(Name = "ICEJoinRange", Description = "Joins a range of cells")]
        public static string XllJoinRange([ExcelArgument("Reference", AllowReference = true)] object reference)
        {
            // With AllowReference, a range argument arrives as an ExcelReference rather than its
            // values. This lets internalJoinRange read each cell and skip the blanks.
            ExcelReference range = reference as ExcelReference;

            // A value passed in rather than a reference is used as given, without escaping.
            return TRemoteString.Encode(range != null ? internalJoinRange(range) : reference.ToString());
        }

        /// <summary>
        /// Same body as ICEJoinRange, kept under a second registered name. Both produce the same
        /// encoded text for the same input.
        /// </summary>
        [ExcelFunction(Name = "FSJoinRange", Description = "Joins a range of cells")]
        public static string FSXLJoinRange([ExcelArgument("Reference", AllowReference = true)] object reference)
        {
            ExcelReference range = reference as ExcelReference;

            // A reference is joined without blanks. Any other value goes through ToString first,
            // and both results are then encoded.
            return TRemoteString.Encode(range != null ? internalJoinRange(range) : reference.ToString());
        }

        [ExcelFunction(Name = "ICEJoinRanges", Description = "Joins a parent-child ranges of cells")]
        public static string XllJoinParentChildRanges(
          [ExcelArgument("ParentReference", AllowReference = true)] object parentReference,
          [ExcelArgument("ChildReference", AllowReference = true)] object childReference)
        {
            // Each argument is checked separately, so one reference together with one typed value
            // still counts as invalid.
            ExcelReference parentRange = parentReference as ExcelReference;
            ExcelReference childRange = childReference as ExcelReference;

            // Both arguments must be references. Otherwise the text "Invalid parameters" is
            // encoded and returned instead of a join.
            return TRemoteString.Encode(parentRange != null && childRange != null ?
              internalJoinParentChildRange(parentRange, childRange) : "Invalid parameters");
        }

        /// <summary>
        /// Forwards up to ten arguments to the RTD server under RTDPROGID, with an empty server
        /// argument. The arguments are taken in order, and the chain stops at the first omitted
        /// one. Any arguments after a gap are therefore dropped, even if they are supplied.
        /// </summary>
        [ExcelFunction(Name = "ICERTD", Description = "ICEXL RTD Helper")]
        public static object ICERTD(object p0,
                                    object p1,
                                    object p2,
                                    object p3,
                                    object p4,
                                    object p5,
                                    object p6,
                                    object p7,
                                    object p8,
                                    object p9)
        {
            // For example, ICERTD("A", "B") gives the arguments RTDPROGID, "", "A", "B".
            // ICERTD("A", , "C") stops after "A".
            var funcArgs = new List<object>();
            // The ProgID must stay first and the server second, because that is the order Excel's
            // RTD function expects.
            funcArgs.Add(RTDPROGID);
            // An empty server string makes Excel look the ProgID up on the local machine.
            funcArgs.Add("");

            // Only ExcelMissing stops the chain. An argument that points at an empty cell arrives
            // as ExcelEmpty and is still added as a topic.
            if (!(p0 is ExcelMissing))
            {
                funcArgs.Add(p0);
                if (!(p1 is ExcelMissing))
                {
                    funcArgs.Add(p1);
                    if (!(p2 is ExcelMissing))
                    {
                        funcArgs.Add(p2);
                        if (!(p3 is ExcelMissing))
                        {
                            funcArgs.Add(p3);
                            if (!(p4 is ExcelMissing))
                            {
                                funcArgs.Add(p4);
                                if (!(p5 is ExcelMissing))
                                {
                                    funcArgs.Add(p5);
                                    if (!(p6 is ExcelMissing))
                                    {
                                        funcArgs.Add(p6);
                                        if (!(p7 is ExcelMissing))
                                        {
                                            funcArgs.Add(p7);
                                            if (!(p8 is ExcelMissing))
                                            {
                                                funcArgs.Add(p8);
                                                if (!(p9 is ExcelMissing))
                                                {
                                                    funcArgs.Add(p9);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // The first two array items are the ProgID and the server, and the rest are the topic
            // strings.
            return XlCall.Excel(XlCall.xlfRtd, funcArgs.ToArray());
        }

        /// <summary>
        /// Returns the joined text without encoding it as a remote string, unlike ICEJoinRange. The
        /// letter case of the names is kept.
        /// </summary>
        [ExcelFunction(Name = "ICEFldID", Description = "Maps a field name to its unique ID")]
        public static string XllFldID([ExcelArgument("Reference", AllowReference = true)] object reference)
        {
            // A typed value is converted with ToString. For example, the number 5 gives "5". A
            // range is joined with ';', and blank cells are skipped.
            ExcelReference range = reference as ExcelReference;

            return range == null ? reference.ToString() : internalJoinRange(range);
        }

        /// <summary>
        /// Same body as ICEFldID under a second registered name. Neither calls internalFldID, so no
        /// upper-casing happens.
        /// </summary>
        [ExcelFunction(Name = "FSFldID", Description = "Maps a field name to its unique ID")]
        public static string FSXLFldID([ExcelArgument("Reference", AllowReference = true)] object reference)
        {
            ExcelReference range = reference as ExcelReference;

            return range == null ? reference.ToString() : internalJoinRange(range);
        }

        /// <summary>
        /// The formats "na" and "nz" turn blank content into #N/A. The formats "zero" and "zn" turn
        /// blank content into the text "0". All other content and formats pass through unchanged.
        /// Format names are matched without regard to case.
        /// </summary>
        [ExcelFunction(Name = "ICEFormat", Description = "Format cell's content")]
        public static object XllFormat([ExcelArgument("Content")] object content,
              [ExcelArgument("Format")] string format)
        {
            // A null format matches none of the names, because Equals with a null argument returns
            // false. The content then passes through unchanged.
            if ("na".Equals(format, StringComparison.InvariantCultureIgnoreCase) ||
                "nz".Equals(format, StringComparison.InvariantCultureIgnoreCase))
            {
                // Null content, empty content and whitespace-only content all count as blank.
                if (string.IsNullOrWhiteSpace(content == null ? null : content.ToString()))
                {
                    // ExcelErrorNA appears in the cell as #N/A. Formulas that refer to this cell
                    // therefore see an error value rather than text.
                    return ExcelError.ExcelErrorNA;
                }
            }

            // The format names are distinct, so at most one of the two branches can apply to any
            // format string.
            if ("zero".Equals(format, StringComparison.InvariantCultureIgnoreCase) ||
                "zn".Equals(format, StringComparison.InvariantCultureIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(content == null ? null : content.ToString()))
                {
                    // "0" is returned as text, not as the number zero.
                    return "0";
                }
            }

            // A numeric zero is not blank, because its text is "0". It is returned as the number.
            // For example, format "na" with content 0 gives 0.
            return content;
        }

        /// <summary>
        /// Gives the same result as ICEFormat with the format "na". For example, "   " gives #N/A
        /// and "x" gives "x".
        /// </summary>
        [ExcelFunction(Name = "ICENA", Description = "Format cell's content")]
        public static object XllNA([ExcelArgument("Content")] object content)
        {
            if (string.IsNullOrWhiteSpace(content == null ? null : content.ToString()))
            {
                return ExcelError.ExcelErrorNA;
            }

            return content;
        }

        /// <summary>
        /// Gives the same result as ICEFormat with the format "zero", so blank content comes back
        /// as the text "0".
        /// </summary>
        [ExcelFunction(Name = "ICEZERO", Description = "Format cell's content")]
        public static object XllZero([ExcelArgument("Content")] object content)
        {
            if (string.IsNullOrWhiteSpace(content == null ? null : content.ToString()))
            {
                // "0" is returned as text, so a cell showing it holds a string, not a number.
                return "0";
            }

            return content;
        }

        /// <summary>
        /// Symbols and Fields are declared, but the array given to QuoteTable.FNDef holds only
        /// dummy1 through dummy10, in their original order.
        /// </summary>
        [ExcelFunction(Name = "ICEQuotes", Description = "Quote Table Definition")]
        public static object QuoteTableDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10)
        {
            // Omitted trailing arguments are not filtered out. They reach FNDef as ExcelMissing
            // values in their slots, and the array always has ten entries.
            return XLUdfInfo.QuoteTable.FNDef.Invoke(new[] {
                                             dummy1,
                                             dummy2,
                                             dummy3,
                                             dummy4,
                                             dummy5,
                                             dummy6,
                                             dummy7,
                                             dummy8,
                                             dummy9,
                                             dummy10});
        }

        /// <summary>
        /// Each cell function builds a new DRtdCallback over XlCall.RTD on every call. Any RTD
        /// request the handler makes therefore happens while Excel is still calculating this cell.
        /// </summary>
        [ExcelFunction(Name = "ICEQuote", Description = "Quote Table Cell")]
        public static object QuoteTableCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("NullDisplay")] object nullDisplay)
        {
            // Symbol and field go through as the strings Excel-DNA converted them to.
            return XLUdfInfo.QuoteTable.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                symbol,
                                                field);
        }

        [ExcelFunction(Name = "ICEFieldSource", Description = "Quote Table Cell Source")]
        public static object QuoteTableSourceCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field)
        {
            // Uses the same argument order as ICEQuote, but the handler is FNCellSource.
            return XLUdfInfo.QuoteTable.FNCellSource.Invoke(new DRtdCallback(XlCall.RTD),
                                                      symbol,
                                                      field);
        }


        /// <summary>
        /// Returns a label rather than a grid handle. The text comes from a "Title=" argument when
        /// one is present, and no XLUdfInfo handler is called.
        /// </summary>
        [ExcelFunction(Name = "ICESeries", Description = "Time Series Definition")]
        public static object TimeSeriesDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("Aggregation")] object aggregation,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object NumberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16,
              object dummy17,
              object dummy18,
              object dummy19,
              object dummy20)
        {
            // Only the twenty trailing arguments are searched. A "Title=" string placed in
            // Symbols, Fields or the time-range arguments is ignored.
            string title = GetTitle(new[] {   dummy1,
                                              dummy2,
                                              dummy3,
                                              dummy4,
                                              dummy5,
                                              dummy6,
                                              dummy7,
                                              dummy8,
                                              dummy9,
                                              dummy10,
                                              dummy11,
                                              dummy12,
                                              dummy13,
                                              dummy14,
                                              dummy15,
                                              dummy16,
                                              dummy17,
                                              dummy18,
                                              dummy19,
                                              dummy20});
            // A definition with no title, or with an empty "Title=" argument, is labelled "Time
            // Series".
            if( string.IsNullOrEmpty( title ))
			{
				title = "Time Series";
			}
			// For example, a trailing argument "Title=Crude" makes the cell show "Crude".
			return title;
		}

        /// <summary>
        /// Only dateType is optional here. An omitted DateType becomes null through nullIfMissing,
        /// while a reference to an empty cell reaches the handler as ExcelEmpty.
        /// </summary>
        [ExcelFunction(Name = "ICETimeline", Description = "Time Series Timeline Cell")]
        public static object TimeSeriesTimelineCell(
              [ExcelArgument("Symbols")] string symbols,
              [ExcelArgument("Aggregation")] string aggregation,
              [ExcelArgument("TimeRange")] string timeRange,
              [ExcelArgument("Index")] int index,
              [ExcelArgument("DateType")] object dateType)
        {
            // Index is typed int, so Excel-DNA has already converted the cell value to an integer
            // before this call.
            return XLUdfInfo.TimeSeries.FNTimelineCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                        symbols,
                                                        aggregation,
                                                        timeRange,
                                                        index,
                                                        nullIfMissing(dateType));
        }

        /// <summary>
        /// BarTime, Index, TimeRange and DateType may each be left out. Those left out reach FNCell
        /// as null, in the order shown.
        /// </summary>
        [ExcelFunction(Name = "ICEHistory", Description = "Time Series Cell")]
        public static object TimeSeriesCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("BarTime")] object barTime,
          [ExcelArgument("Index")] object index,
          [ExcelArgument("TimeRange")] object timeRange,
          [ExcelArgument("DateType")] object dateType,
          [ExcelArgument("NullDisplay")] object nullDisplay)
        {
            // The handler must accept null in each of the four optional slots, because omitted
            // arguments are sent as null.
            return XLUdfInfo.TimeSeries.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                symbol,
                                                field,
                                                aggregation,
                                                nullIfMissing(barTime),
                                                nullIfMissing(index),
                                                nullIfMissing(timeRange),
                                                nullIfMissing(dateType));
        }

        /// <summary>
        /// Excel-DNA converts the BarTime argument, given as an Excel date serial, into a DateTime
        /// before the call. The handler never sees the raw number.
        /// </summary>
        [ExcelFunction(Name = "ICEHCT", Description = "Time Series Cell By DateTime")]
        public static object TimeSeriesCellByTime(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("BarTime")] DateTime barTime,
          [ExcelArgument("DateType")] object dateType)
        {
            // Unlike ICEHistory, bar time is required here and has a fixed type. Only dateType is
            // made nullable.
            return XLUdfInfo.TimeSeries.FNCellByDateTime.Invoke(new DRtdCallback(XlCall.RTD),
                                                          symbol,
                                                          field,
                                                          aggregation,
                                                          barTime,
                                                          nullIfMissing(dateType));
        }

        /// <summary>
        /// Addresses a bar by integer position rather than by time. The remaining arguments match
        /// ICEHCT.
        /// </summary>
        [ExcelFunction(Name = "ICEHCI", Description = "Time Series Cell By Index")]
        public static object TimeSeriesCellByIndex(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("Index")] int index,
          [ExcelArgument("DateType")] object dateType)
        {
            return XLUdfInfo.TimeSeries.FNCellByIndex.Invoke(new DRtdCallback(XlCall.RTD),
                                                       symbol,
                                                       field,
                                                       aggregation,
                                                       index,
                                                       nullIfMissing(dateType));
        }

        /// <summary>
        /// Builds an object array from the trailing arguments for MarketDepth.FNDef, and returns
        /// that handler's result unchanged.
        /// </summary>
        [ExcelFunction(Name = "ICEMarketDepth", Description = "Market Depth Definition")]
        public static object MarketDepthDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12)
        {
            return XLUdfInfo.MarketDepth.FNDef.Invoke(new[] {
                                              dummy3,
                                              dummy4,
                                              dummy5,
                                              dummy6,
                                              dummy7,
                                              dummy8,
                                              dummy9,
                                              dummy10,
                                              dummy11,
                                              dummy12,});
        }

        /// <summary>
        /// All five arguments go straight through. Row arrives as an integer already converted by
        /// Excel-DNA.
        /// </summary>
        [ExcelFunction(Name = "ICEMarketDepthCell", Description = "Market Depth Cell")]
        public static object MarketDepthCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Type")] string type,
          [ExcelArgument("Side")] string side,
          [ExcelArgument("Row")] int row)
        {
            return XLUdfInfo.MarketDepth.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                 symbol,
                                                 field,
                                                 type,
                                                 side,
                                                 row);
        }

        /// <summary>
        /// Count is declared like Symbols and Fields, and only the nine trailing arguments reach
        /// IceChat.FNDef.
        /// </summary>
        [ExcelFunction(Name = "ICEChat", Description = "Ice Chat Definition")]
        public static object IceChatDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("Count")] object count,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9)
        {
            return XLUdfInfo.IceChat.FNDef.Invoke(new[] {
                                              dummy1,
                                              dummy2,
                                              dummy3,
                                              dummy4,
                                              dummy5,
                                              dummy6,
                                              dummy7,
                                              dummy8,
                                              dummy9});
        }

        /// <summary>
        /// Symbols and Fields are typed object, so range arguments arrive as their values, possibly
        /// an object[,], rather than as references.
        /// </summary>
        [ExcelFunction(Name = "ICEChatCell",
          Description = "Ice Chat Cell")]
        public static object IceChatCell(
          [ExcelArgument("Symbols")] object symbols,
          [ExcelArgument("Fields")] object fields,
          [ExcelArgument("Count")] int count,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Index")] int index)
        {
            // ICERecognitionCell reaches the same handler after it resolves the values from a
            // definition formula.
            return XLUdfInfo.IceChat.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                             symbols,
                                             fields,
                                             count,
                                             field,
                                             index);
        }

		// Deprecated Function
        [ExcelFunction(IsMacroType = true, Name = "ICERecognitionCell", 
                       Description = "Ice Chat Cell")]
        public static object IceChatCell_Legacy(
          [ExcelArgument("Handle", AllowReference = true)] object root,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("Index")] int index)
        {
            // The handle must be a reference to a cell that holds a chat definition formula. Its
            // formula text supplies the symbols, the fields and the count.
            ExcelReference handle = root as ExcelReference;
            // The sheet name is read from the handle, so the reference texts parsed below are
            // resolved against the sheet that holds the definition.
            string sheetName = (string)XlCall.Excel(XlCall.xlSheetNm, handle);

            // Rebuilds a reference with the handle's bounds and sheet, so GET.CELL reads exactly
            // the cell or cells the handle covers.
            ExcelReference refCell = new ExcelReference(handle.RowFirst, handle.RowLast, 
                                                                        handle.ColumnFirst, handle.ColumnLast, handle.SheetId);
            // GET.CELL type 6 returns the handle cell's formula text, which the macro-type
            // registration allows the function to read.
            string strCell = (string)XlCall.Excel(XlCall.xlfGetCell + XlCall.xlIntl, 6, refCell);

            // This should never happen
            if (strCell.Trim().StartsWith("=@"))
            {
                // Removes Excel's implicit intersection operator so the parser sees a plain
                // formula. For example, "=@ICEChat(A1:A3,B1,10)" becomes "=ICEChat(A1:A3,B1,10)".
                strCell = "=" + strCell.Trim().Substring(2);
            }

            // Calls the parser with the recognition plugin type and no legacy or second plugin
            // type. The items come back in the order symbols, fields, count.
            List<string> args = XL.Common.XLGenParser.GetRootParams(EPluginType.eRecognition, strCell, ELegacyPluginType.eNone, EFsxlPluginType.eNone);
            // The parser must return at least three items: the symbols reference, the fields
            // reference and the count. With fewer, the result is an empty string.
            if (args == null || args.Count < 3)
                return string.Empty;

            // The symbols and fields reference texts are resolved on the handle's sheet in A1
            // style, then read as values.
            Object reference = (XlCall.Excel(XlCall.xlfTextref, sheetName + "!" + args[0], true) as ExcelReference).GetValue();
            // GetValue on a multi-cell reference gives an object[,], and on a single cell gives a
            // scalar. Either form is passed to the handler as it is.
            if (reference == null)
                return string.Empty;

            // Resolved in the same way as the symbols reference, on the handle's sheet.
            Object fields = (XlCall.Excel(XlCall.xlfTextref, sheetName + "!" + args[1], true) as ExcelReference).GetValue();
            if (fields == null)
                return string.Empty;

            // The count comes from the formula text as a string, so it is parsed here. For
            // example, "10" gives 10, and "ten" ends the call with an empty result.
            int count;
            // A count that does not parse as an integer gives an empty result rather than an
            // error.
            if (!Int32.TryParse(args[2], out count))
                return string.Empty;

            // From here on, the handler sees the same kinds of values that ICEChatCell would pass:
            // resolved values, an integer count and this function's own field and index.
            return XLUdfInfo.IceChat.FNCell.Invoke(new DRtdCallback(XlCall.RTD), reference, fields, count, field, index);
        }

        /// <summary>
        /// Symbols, Fields and Count are declared, and only the sixteen trailing arguments reach
        /// Waterfall.FNDef.
        /// </summary>
        [ExcelFunction(Name = "ICEWaterfall", Description = "Waterfall Definition")]
        public static object WaterfallDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("Count")] object count,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16)
        {
            return XLUdfInfo.Waterfall.FNDef.Invoke(new[] {
                                              dummy1,
                                              dummy2,
                                              dummy3,
                                              dummy4,
                                              dummy5,
                                              dummy6,
                                              dummy7,
                                              dummy8,
                                              dummy9,
                                              dummy10,
                                              dummy11,
                                              dummy12,
                                              dummy13,
                                              dummy14,
                                              dummy15,
                                              dummy16});
        }

		// Deprecated Function
        [ExcelFunction(IsMacroType = true, Name = "ICEWaterfallCell",
          Description = "Waterfall Cell")]
        public static object WaterfallCell(
              [ExcelArgument("Symbols", AllowReference = true)] object symbols,
              [ExcelArgument("Field")] string field,
              [ExcelArgument("Row")] int row,
              [ExcelArgument("PriceFilter")] string priceFilter,
              [ExcelArgument("ValueFilter")] string valueFilter,
              [ExcelArgument("SizeFilter")] string sizeFilter,
              [ExcelArgument("BrokerID")] string brokerID,
              [ExcelArgument("TypeFilter")] string typeFilter,
              [ExcelArgument("Conditions")] string conditions,
              [ExcelArgument("ConditionsLogic")] string conditionsLogic)
        {
            // A symbol given as a value rather than a reference takes the current Waterfall path
            // directly.
            if (!(symbols is ExcelReference))
                // inherit the non-legacy behavior
                return XLUdfInfo.Waterfall.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                    symbols,
                    field,
                    row,
                    priceFilter,
                    valueFilter,
                    sizeFilter,
                    brokerID,
                    typeFilter,
                    conditions,
                    conditionsLogic);

            // Reached only when symbols is an ExcelReference, because the branch above returns for
            // every other case.
            ExcelReference cellRef = symbols as ExcelReference;

            //guard against single-cell arrays in A1 form. Excel Dna does not return handles for ranges correctly.
            Object cellValue = cellRef.GetValue();
            // A multi-cell reference reads back as object[,]. Any such array takes the non-legacy
            // branch below.
            Object[,] cellArray = cellValue as object[,];
            // The legacy path is used only when the referenced cell is a single cell whose value
            // is the text "Waterfall". An array, or any other value, is passed on as a plain
            // symbol value.
            if (cellArray != null || (cellValue != null ? cellValue.ToString() : null) != "Waterfall")
                // inherit the non-legacy behavior
                return XLUdfInfo.Waterfall.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                    cellValue != null ? cellValue : cellArray,
                    field,
                    row,
                    priceFilter,
                    valueFilter,
                    sizeFilter,
                    brokerID,
                    typeFilter,
                    conditions,
                    conditionsLogic);

            // Taken from the handle cell, so the definition's reference text is later resolved on
            // that cell's sheet.
            string sheetName = (string)XlCall.Excel(XlCall.xlSheetNm, cellRef);

            // Copies the handle's bounds and sheet, so GET.CELL reads the handle cell itself.
            ExcelReference refCell = new ExcelReference(cellRef.RowFirst, cellRef.RowLast,
                                            cellRef.ColumnFirst, cellRef.ColumnLast, cellRef.SheetId);
            // GET.CELL type 6 returns the referenced cell's formula text, so the Waterfall
            // definition's arguments can be parsed back out of it. This needs the macro-type
            // registration.
            string strCell = XlCall.Excel(XlCall.xlfGetCell + XlCall.xlIntl, 6, refCell) as string;

			// This should never happen
			if (strCell.Trim().StartsWith("=@"))
			{
				strCell = "=" + strCell.Trim().Substring(2);
			}

            // Uses the two-argument parser overload with the Waterfall plugin type. Index 0 of the
            // result is the reference text, and Name=Value options start at index 3.
            List<string> args = XLGenParser.GetRootParams(EPluginType.eWaterfall, strCell);

			// A formula the parser does not accept ends the call with an empty string.
			if (args == null)
				return string.Empty;

			string[] argArray = args.ToArray();
			// Argument 0 of the definition is the underlying reference text. If it is blank, the
			// result is an empty string.
			if( string.IsNullOrWhiteSpace( argArray[0] ))
			{
				return "";
			}

			// These defaults apply when the definition has no matching Name=Value option. On this
			// path, the filter arguments given to ICEWaterfallCell itself are replaced by the
			// values parsed from the definition.
			string PriceFilter = "";
			string ValueFilter = "";
			string SizeFilter = "";
			string BrokerID = "";
			string ConditionsFilter = "";
			// ConditionsLogic defaults to OR when the definition does not set it.
			string ConditionsLogic = "OR";
            string TypeFilter = "";

			// Arguments from index 3 onward are read as Name=Value pairs. Names that are not
			// recognised are ignored, and when a name repeats, the later value wins.
			for( int nArgIdx = 3; nArgIdx < argArray.Length; nArgIdx += 1 )
			{
				// Blank items, such as those from trailing commas in the definition, are skipped.
				// Items at index 1 and 2 are never read by this loop.
				if(argArray[nArgIdx].Trim() != string.Empty )
				{
					// Surrounding double quotes are stripped before the split, so "PriceFilter=1"
					// and PriceFilter=1 parse the same way.
					string[] arrArg = argArray[nArgIdx].Trim('"').Split('=');
					// Refers that the equal symbol has extra characters that should be appended to the second argument
					if (arrArg.Length > 2)
					{
						// Only the first '=' separates the name from the value. For example,
						// "PriceFilter=a=b" gives the name PriceFilter and the value "a=b".
						arrArg = new string[] { arrArg[0], string.Join("=", arrArg.Skip(1)) }; //Concatenation of arrArg
					}
					// An item with no '=' splits into one piece and is ignored. Names must match
					// exactly and in the same case, so "pricefilter=1" sets nothing.
					if(arrArg.Length == 2 && arrArg[0] != null)
					{
						// Each check is independent rather than an else-if chain. A repeated name
						// simply overwrites the earlier value.
						if (arrArg[0] == "PriceFilter")    { PriceFilter = arrArg[1]; }
						if (arrArg[0] == "ValueFilter")    { ValueFilter = arrArg[1]; }
						if (arrArg[0] == "SizeFilter")     { SizeFilter  = arrArg[1]; }
						if (arrArg[0] == "BrokerID")       { BrokerID = arrArg[1]; }
						if (arrArg[0] == "ConditionsFilter") { ConditionsFilter = arrArg[1]; }
						if (arrArg[0] == "ConditionsLogic")  { ConditionsLogic = arrArg[1]; }
                        if (arrArg[0] == "TypeFilter")  { TypeFilter = arrArg[1]; }
					}
				}
			}

			// The reference text is resolved on the handle's own sheet in A1 style, which is what
			// TEXTREF's second argument set to true selects. The value read is the underlying
			// symbol list.
			Object underlying = (XlCall.Excel( XlCall.xlfTextref, sheetName+"!"+argArray[0], true ) as ExcelReference).GetValue();
			// A null value means the definition's reference resolved to nothing readable, and the
			// function gives an empty string.
			if(underlying == null)
				return "";

            // Commas in the conditions text are turned into ';' before it is passed to
            // ParseLongList.
            CommonUtility.WaterfallHelper.ParseLongList(ConditionsFilter.Replace(',', ';'));

            // The handler receives the values read from the definition instead of this call's
            // arguments. ConditionsFilter is passed as parsed, because the comma-to-';'
            // replacement went only to ParseLongList.
            return XLUdfInfo.Waterfall.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                              underlying,
                                              field,
                                              row,
                                              PriceFilter,
                                              ValueFilter,
                                              SizeFilter,
                                              BrokerID,
                                              TypeFilter,
                                              ConditionsFilter,
                                              ConditionsLogic);
        }

        [ExcelFunction(Name = "ICEQuoteBoard", Description = "Quote Board Definition")]
        public static object QuoteBoardDef(
              [ExcelArgument("UnderlyingFilter")] object underlyingFilter,
              [ExcelArgument("Strategy")] object strategy,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("Count")] object count,
              [ExcelArgument("SortOrder")] string sortOrder,
              [ExcelArgument("Snapshot")] string snapshot,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10)
        {
            // SortOrder and Snapshot come first in the forwarded array, ahead of the trailing
            // arguments.
            return XLUdfInfo.QuoteBoard.FNDef.Invoke(new[] {
                                          sortOrder,
                                          snapshot,
                                          dummy1,
                                          dummy2,
                                          dummy3,
                                          dummy4,
                                          dummy5,
                                          dummy6,
                                          dummy7,
                                          dummy8,
                                          dummy9,
                                          dummy10});
        }

		// Deprecated Function
        [ExcelFunction(Name = "ICEQB", Description = "Quote Board Definition")]
        public static object QuoteBoardDef_Legacy(
            [ExcelArgument("UnderlyingFilter")] object underlyingFilter,
            [ExcelArgument("Strategy")] object strategy,
            [ExcelArgument("Fields")] object fields,
            [ExcelArgument("Count")] object count,
            [ExcelArgument("SortOrder")] string sortOrder,
            [ExcelArgument("Snapshot")] string snapshot,
            object dummy1,
            object dummy2,
            object dummy3,
            object dummy4,
            object dummy5,
            object dummy6,
            object dummy7,
            object dummy8,
            object dummy9,
            object dummy10)
        {
            // ICEQB hands all of its arguments, in the same order, to QuoteBoardDef. The two names
            // therefore always give the same result.
            return QuoteBoardDef(underlyingFilter,
                                          strategy,
                                          fields,
                                          count,
                                          sortOrder,
                                          snapshot,
                                          dummy1,
                                          dummy2,
                                          dummy3,
                                          dummy4,
                                          dummy5,
                                          dummy6,
                                          dummy7,
                                          dummy8,
                                          dummy9,
                                          dummy10);
        }

        /// <summary>
        /// Symbols, Fields and the time-range arguments are declared, and only the sixteen trailing
        /// arguments reach TimeAndSales.FNDef.
        /// </summary>
        [ExcelFunction(Name = "ICETimeSales", Description = "Time And Sales Definition")]
        public static object TimeAndSalesDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object NumberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16)
        {
            // TimeSalesIDC builds the same sixteen-item array for this handler, so the two
            // functions behave alike.
            return XLUdfInfo.TimeAndSales.FNDef.Invoke(new[] {
                                           dummy1,
                                           dummy2,
                                           dummy3,
                                           dummy4,
                                           dummy5,
                                           dummy6,
                                           dummy7,
                                           dummy8,
                                           dummy9,
                                           dummy10,
                                           dummy11,
                                           dummy12,
                                           dummy13,
                                           dummy14,
                                           dummy15,
                                           dummy16});
        }

        /// <summary>
        /// Identifiers and Fields are declared, and only the ten trailing arguments reach
        /// FixedIncome.FNDef.
        /// </summary>
        [ExcelFunction(Name = "ICEPRD", Description = "Price and Reference Data Definition")]
        public static object FITableDef(
              [ExcelArgument("Identifiers")] object identifiers,
              [ExcelArgument("Fields")] object fields,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10)
        {
            return XLUdfInfo.FixedIncome.FNDef.Invoke(new[] {
                                                dummy1,
                                                dummy2,
                                                dummy3,
                                                dummy4,
                                                dummy5,
                                                dummy6,
                                                dummy7,
                                                dummy8,
                                                dummy9,
                                                dummy10});
        }

        /// <summary>
        /// Takes the one Type argument, and passes it on as a string or as null.
        /// </summary>
        [ExcelFunction(Name = "ICEPRDLIMITS", Description = "Price and Reference Data Definition")]
        public static object FILimits(
          [ExcelArgument("Type")] string outputType)
        {
            // ToString on a string returns the same text, so the check only keeps a null Type as
            // null.
            return XLUdfInfo.FixedIncome.FNLimits.Invoke(new DRtdCallback(XlCall.RTD),
                                                   outputType != null ? outputType.ToString() : null);
        }

        [ExcelFunction(Name = "ICEPRDC", Description = "Price and Reference Data Table Cell")]
        public static object FITableCell(
          [ExcelArgument("Identifier")] string identifier,
          [ExcelArgument("Field")] string field)
        {
            // The caller's A1 address is passed with every cell request, so each cell subscription
            // is keyed by the place where it sits.
            string callerCell = GetCallerCell().ToStringA1();
            // The caller address goes first, ahead of identifier and field.
            return XLUdfInfo.FixedIncome.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                 callerCell,
                                                 identifier,
                                                 field);
        }
        
        /// <summary>
        /// Unlike most definition functions here, the array holds all 22 arguments. The six named
        /// ones come first, followed by the sixteen trailing ones, in their declared order.
        /// </summary>
        [ExcelFunction(Name = "ICEExpression", Description = "Expression Builder Definition")]
        public static object ExpressionBuilderDef(
              [ExcelArgument("Descriptions")] object descriptions,
              [ExcelArgument("Formulas")] object formulas,
              [ExcelArgument("Aggregation")] object aggregation,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object numberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16)
        {
            // Omitted arguments are not filtered, so the handler gets ExcelMissing values in place
            // and the positions stay fixed.
            return XLUdfInfo.ExpressionBuilder.FNDef.Invoke(new[] {
                                            descriptions,
                                            formulas,
                                            aggregation,
                                            timeRangeFrom,
                                            timeRangeTo,
                                            numberOfBars,
                                            dummy1,
                                            dummy2,
                                            dummy3,
                                            dummy4,
                                            dummy5,
                                            dummy6,
                                            dummy7,
                                            dummy8,
                                            dummy9,
                                            dummy10,
                                            dummy11,
                                            dummy12,
                                            dummy13,
                                            dummy14,
                                            dummy15,
                                            dummy16});
        }

        /// <summary>
        /// Index is typed string here, unlike the integer indexes of the time-series cells.
        /// Excel-DNA passes a number entered in the cell as its text.
        /// </summary>
        [ExcelFunction(Name = "ICEETC", Description = "Expression Cell")]
        public static object ExpressionBuilderTimelineCell(
          [ExcelArgument("SymbolList")] string symbolList,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("TimeRange")] string timeRange,
          [ExcelArgument("Index")] string barIndex)
        {
            return XLUdfInfo.ExpressionBuilder.FNTimelineCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                                symbolList,
                                                                aggregation,
                                                                timeRange,
                                                                barIndex);
        }

        /// <summary>
        /// Time is passed as an object, so an omitted argument reaches the handler as ExcelMissing
        /// rather than null.
        /// </summary>
        [ExcelFunction(Name = "ICEFormula", Description = "Expression Cell")]
        public static object ExpressionBuilderCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("Time")] object time)
        {
            return XLUdfInfo.ExpressionBuilder.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                       symbol,
                                                       aggregation,
                                                       time);
        }

        /// <summary>
        /// Registered as macro type, and only the sixteen trailing arguments go to
        /// FormulaBuilder.FNDef.
        /// </summary>
        [ExcelFunction(Name = "ICEFormulas", Description = "Formula Builder Definition", IsMacroType = true)]
        public static object FormulaBuilderDef(
              [ExcelArgument("Descriptions")] object descriptions,
              [ExcelArgument("Formulas")] object formulas,
              [ExcelArgument("Aggregation")] object aggregation,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object NumberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16)
        {
            return XLUdfInfo.FormulaBuilder.FNDef.Invoke(new[] {
                                            dummy1,
                                            dummy2,
                                            dummy3,
                                            dummy4,
                                            dummy5,
                                            dummy6,
                                            dummy7,
                                            dummy8,
                                            dummy9,
                                            dummy10,
                                            dummy11,
                                            dummy12,
                                            dummy13,
                                            dummy14,
                                            dummy15,
                                            dummy16});
        }

		[ExcelFunction(Name = "ICEFTC", Description = "Formula Builder Timeline Cell")]
		public static object FormulaBuilderTimelineCell(
		  [ExcelArgument( "Formulas" )] string formulas,
		  [ExcelArgument( "Aggregation" )] string aggregation,
		  [ExcelArgument( "TimeRange" )] string timeRange,
		  [ExcelArgument( "Index" )] object barIndex )
		{
			// Index is an object here, so a number, a string or ExcelMissing can reach
			// FNTimelineCell.
			return XLUdfInfo.FormulaBuilder.FNTimelineCell.Invoke( new DRtdCallback( XlCall.RTD ),
				formulas,
				aggregation,
				timeRange,
					 barIndex );
		}

		[ExcelFunction(Name = "ICEFC", Description = "Formula Builder Cell")]
		public static object FormulaBuilderCell(
		  [ExcelArgument("Symbol")] string symbol,
		  [ExcelArgument("Aggregation")] string aggregation,
		  [ExcelArgument("Time")] object time)
		{
			// FSFormula calls the same handler with the same argument order, but its time argument
			// is typed String.
			return XLUdfInfo.FormulaBuilder.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                    symbol,
                                                    aggregation,
                                                    time);
		}

        /// <summary>
        /// Macro-type registration allows the sheet name of the caller to be read for the
        /// definition's anchor cell.
        /// </summary>
        [ExcelFunction(Name = "ICECurves", Description = "Forward Curves Definition", IsMacroType = true)]
        public static object ForwardCurvesDef(
              [ExcelArgument("Descriptions")] object descriptions,
              [ExcelArgument("Formulas")] object formulas,
              [ExcelArgument("Aggregation")] object aggregation,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object NumberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16,
              object dummy17,
              object dummy18,
              object dummy19)
        {
            // The snapshot check and the grid definition both receive the trailing arguments only.
            object[] args = new[]{dummy1,
                                  dummy2,
                                  dummy3,
                                  dummy4,
                                  dummy5,
                                  dummy6,
                                  dummy7,
                                  dummy8,
                                  dummy9,
                                  dummy10,
                                  dummy11,
                                  dummy12,
                                  dummy13,
                                  dummy14,
                                  dummy15,
                                  dummy16,
                                  dummy17,
                                  dummy18,
                                  dummy19};
            XLUdfInfo.IsSnapshot(args, false);
            // The definition is anchored to the formula's own cell.
            XLEasyCell XLGetCallerCell = GetCallerCell();
            // The caller cell and the argument array are passed as two separate arguments after
            // the callback. The array is not spread out.
            return XLUdfInfo.ForwardCurves.FNDef.Invoke(new DRtdCallback(XlCall.RTD),
                                                  XLGetCallerCell,
                                                  args);
        }

        [ExcelFunction(Name = "ICEFCTC", Description = "Forward Curves Cell")]
        public static object ForwardCurvesTimelineCell(
          [ExcelArgument("Symbol")] object symbol,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("TimeRange")] string timeRange,
          [ExcelArgument("Index")] object barIndex)
        {
            // isNothing is passed as a delegate, so the handler can recognise ExcelMissing and
            // ExcelEmpty values with this file's definition of "nothing".
            return XLUdfInfo.ForwardCurves.FNTimelineCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                           symbol,
                                                           aggregation,
                                                           timeRange,
                                                           barIndex,
                                                           isNothing);
        }

        [ExcelFunction(Name = "ICEFCC", Description = "Forward Curves Cell")]
        public static object ForwardCurvesCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Aggregation")] string aggregation,
          [ExcelArgument("Time")] object time)
        {
            // All three arguments go straight through. An omitted Time reaches the handler as
            // ExcelMissing.
            return XLUdfInfo.ForwardCurves.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                   symbol,
                                                   aggregation,
                                                   time);
        }

        /// <summary>
        /// Uses FNDefAnalytics. The legacy ICEIpa sends the same nine trailing arguments to FNDef
        /// instead.
        /// </summary>
        [ExcelFunction(Name = "ICEAnalytics", Description = "Bond Analytics Definition")]
        public static object BondAnalyticsDef(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Headers")] object headers,
              [ExcelArgument("Fields")] object fields,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9)
        {
            return XLUdfInfo.BondAnalytics.FNDefAnalytics.Invoke(new[] {
                                                    dummy1,
                                                    dummy2,
                                                    dummy3,
                                                    dummy4,
                                                    dummy5,
                                                    dummy6,
                                                    dummy7,
                                                    dummy8,
                                                    dummy9});
        }

		// Deprecated Function
		[ExcelFunction(Name = "ICEIpa", Description = "Bond Analytics Definition")]
        public static object BondAnalyticsDef_Legacy(
            [ExcelArgument("Symbols")] object symbols,
            [ExcelArgument("Headers")] object headers,
            [ExcelArgument("Fields")] object fields,
            object dummy1,
            object dummy2,
            object dummy3,
            object dummy4,
            object dummy5,
            object dummy6,
            object dummy7,
            object dummy8,
            object dummy9)
        {
            // Deprecated counterpart of ICEAnalytics, reaching the older BondAnalytics.FNDef
            // handler with the same nine-item array.
            return XLUdfInfo.BondAnalytics.FNDef.Invoke(new[] {
                                                    dummy1,
                                                    dummy2,
                                                    dummy3,
                                                    dummy4,
                                                    dummy5,
                                                    dummy6,
                                                    dummy7,
                                                    dummy8,
                                                    dummy9});
        }

        [ExcelFunction(Name = "ICEAnalyticsCell", Description = "Bond Analytics Cell")]
        public static object BondAnalyticsCell(
          [ExcelArgument("Field")] object field,
          [ExcelArgument("Symbol")] object symbol,
          [ExcelArgument("Date")] object date,
          [ExcelArgument("PriceType")] object priceType,
          [ExcelArgument("Price")] object price,
          [ExcelArgument("QuantityType")] object quantityType,
          [ExcelArgument("Quantity")] object quantity,
          [ExcelArgument("Calculate")] object calculate)
        {
            // Without a field and a symbol there is nothing to request, so the result is an empty
            // string.
            if (field is ExcelMissing || field is ExcelEmpty ||
                symbol is ExcelMissing || symbol is ExcelEmpty)
                return String.Empty;

            // An omitted date defaults to the current local time at the moment of calculation.
            if (date is ExcelMissing || date is ExcelEmpty)
                date = DateTime.Now;
            // Each default is set only for an ExcelMissing or ExcelEmpty value. Any other value,
            // such as 0 or an error, is kept as given.
            if (priceType is ExcelMissing || priceType is ExcelEmpty)
                priceType = "PRICE";
            if (price is ExcelMissing || price is ExcelEmpty)
                price = String.Empty;
            // Each omitted argument gets a default here: price type PRICE, quantity type M,
            // calculate Yes. An omitted price or quantity becomes an empty string.
            if (quantityType is ExcelMissing || quantityType is ExcelEmpty)
                quantityType = "M";
            if (quantity is ExcelMissing || quantity is ExcelEmpty)
                quantity = String.Empty;
            if (calculate is ExcelMissing || calculate is ExcelEmpty)
                calculate = "Yes";

            // An Excel boolean TRUE arrives as a bool, and its ToString is "True", so it turns
            // calculation on. FALSE gives "False" and turns it off.
            var calculateString = calculate.ToString();
            // Only "Yes" or "True", in any letter case, turns calculation on. For example, "1" or
            // "Y" gives false.
            var calculateBool = String.Equals("Yes", calculateString, StringComparison.InvariantCultureIgnoreCase)
                                || String.Equals("True", calculateString, StringComparison.InvariantCultureIgnoreCase);

            // A date taken from a cell usually arrives as a double serial number, while an omitted
            // date is a DateTime. The handler has to accept both types in that slot.
            return XLUdfInfo.BondAnalytics.FNCellAnalytics.Invoke(new DRtdCallback(XlCall.RTD),
                                                            symbol.ToString(),
                                                            field.ToString(),
                                                            date,
                                                            priceType.ToString(),
                                                            price,
                                                            quantityType.ToString(),
                                                            quantity,
                                                            calculateBool);
        }

        /// <summary>
        /// This has the same defaults as ICEAnalyticsCell, without the quantity arguments. It is a
        /// separate overload, and the legacy ICEIPABOND calls it.
        /// </summary>
        [ExcelFunction(Name = "ICEIpaCell", Description = "Ipa Cell")]
        public static object BondAnalyticsCell(
          [ExcelArgument("Field")] object field,
          [ExcelArgument("Symbol")] object symbol,
          [ExcelArgument("Date")] object date,
          [ExcelArgument("PriceType")] object priceType,
          [ExcelArgument("Price")] object price,
          [ExcelArgument("Calculate")] object calculate)
        {
            // Follows the same checks as the eight-argument overload. A missing field or symbol
            // gives an empty string before any RTD call.
            if (field is ExcelMissing || field is ExcelEmpty ||
                symbol is ExcelMissing || symbol is ExcelEmpty)
                return String.Empty;

            if (date is ExcelMissing || date is ExcelEmpty)
                date = DateTime.Now;
            if (priceType is ExcelMissing || priceType is ExcelEmpty)
                priceType = "PRICE";
            if (price is ExcelMissing || price is ExcelEmpty)
                price = String.Empty;
            if (calculate is ExcelMissing || calculate is ExcelEmpty)
                calculate = "Yes";

            var calculateString = calculate.ToString();
            var calculateBool = String.Equals("Yes", calculateString, StringComparison.InvariantCultureIgnoreCase)
                                || String.Equals("True", calculateString, StringComparison.InvariantCultureIgnoreCase);

            // Calls FNCell rather than FNCellAnalytics, and passes no quantity arguments.
            return XLUdfInfo.BondAnalytics.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                   symbol.ToString(),
                                                   field.ToString(),
                                                   date,
                                                   priceType.ToString(),
                                                   price,
                                                   calculateBool);
        }

		// Deprecated Function
		[ExcelFunction( Name = "ICEIPABOND", Description = "Ipa Cell" )]
		public static object BondAnalyticsCell_Legacy(
          [ExcelArgument( "Field" )] object field,
          [ExcelArgument( "Symbol" )] object symbol,
          [ExcelArgument( "Date" )] object date,
          [ExcelArgument( "PriceType" )] object priceType,
          [ExcelArgument( "Price" )] object price,
          [ExcelArgument( "Calculate" )] object calculate )
		{
			// Six arguments select the six-parameter BondAnalyticsCell overload, so ICEIPABOND
			// behaves exactly like ICEIpaCell.
			return BondAnalyticsCell( field, symbol, date, priceType, price, calculate );
		}

        /// <summary>
        /// Builds the text "date ± offset unit". For example, ("T", -3, "D") gives "T - 3D", and an
        /// offset of 0 gives "T" alone. A null date leaves the text starting with " + " or " - ".
        /// </summary>
        [ExcelFunction(Name = "ICEDateDef", Description = "Returns a Date Definition")]
        public static object ICEDateDef_Legacy(
            [ExcelArgument("Date")] String date,
            [ExcelArgument("Offset")] int offset,
            [ExcelArgument("Unit")] String unit)
        {
            // Starts empty, so a null date leaves only the offset part in the text.
            String sOffset = "";

            if (date != null)
            {
                sOffset = date;
            }

            // For example, ("T", 2, "M") gives "T + 2M". A null unit is concatenated as nothing,
            // giving "T + 2".
            if (offset > 0)
            {
                sOffset = sOffset + " + " + offset.ToString() + unit;
            }
            else if (offset < 0)
            {
                // The sign is written as " - " and the magnitude is appended separately, so the
                // text never holds "+ -3".
                sOffset = sOffset + " - " + ( -offset).ToString() + unit;
            }
            // An offset of 0 adds no offset text. For example, ("T", 0, "D") gives "T".
            return sOffset;

        }

        /// <summary>
        /// Builds "from;to;InclExcl". For example, ("T", 0, "D", "", 5, "D", "I") gives "T;5D;I".
        /// </summary>
        [ExcelFunction(Name = "ICERangeDef", Description = "Returns a Range Definition")]
        public static object ICERangeDef_Legacy(
            [ExcelArgument("Date1")] String date1,
            [ExcelArgument("Offset1")] int offset1,
            [ExcelArgument("Unit1")] String unit1,
            [ExcelArgument("Date2")] String date2,
            [ExcelArgument("Offset2")] int offset2,
            [ExcelArgument("Unit2")] String unit2,
            [ExcelArgument("InclExcl")] String incexc)
        {
            // Holds the from part, the to part and the inclusion flag, joined by ';'.
            StringBuilder sb = new StringBuilder();
            // With a date present, the from part is built by ICEDateDef. For example, ("T", -1,
            // "D") gives "T - 1D".
            if (!string.IsNullOrWhiteSpace(date1))
            {
                // The cast is sound, because ICEDateDef_Legacy returns the string it built.
                String vFrom = (String)ICEDateDef_Legacy(date1, offset1, unit1);
                sb.Append(vFrom);
            }
            else
            {
                // With no date, only the offset and the unit are written, so a zero offset still
                // appears, as in "0D".
                sb.Append(offset1.ToString());
                sb.Append(unit1);
            }

            // The separator is written whether or not either part is empty, so the result always
            // holds exactly two ';' characters.
            sb.Append(";");

            // Built in the same way as the from part. For example, date2 "T" with offset2 0 gives
            // "T".
            if (!string.IsNullOrWhiteSpace(date2))
            {
                String vTo = (String)ICEDateDef_Legacy(date2, offset2, unit2);
                sb.Append(vTo);
            }
            else
            {
                // A negative offset keeps its minus sign with no spaces. For example, -2 and "D"
                // give "-2D".
                sb.Append(offset2.ToString());
                sb.Append(unit2);
            }

            sb.Append(";");
            // A null flag appends nothing, so the text then ends with ';'. For example, ("T", 0,
            // "D", "", 5, "D", null) gives "T;5D;".
            sb.Append(incexc);

            return sb.ToString();
        }
        #endregion XlFunctions

        #region (Still)XL5 Util Functions
        /// <summary>
        /// Registered under its method name because the attribute has no Name.
        /// </summary>
        [ExcelFunction(Description = "Returns Publisher connection status")]
        public static object ICEStatus()
        {
            // Asks the RTD server for the connection status topic. The result is read as a string.
            var functionArgs = new[] { RTDPROGID, "", "*P", "CONNSTS" };
            // The "as string" cast turns any non-string RTD result into null.
            return XlCall.Excel(XlCall.xlfRtd, functionArgs) as string;
        }

		/// <summary>
		/// Carries no ExcelFunction attribute. objField is passed to XLUdfInfo.XRef exactly as
		/// received.
		/// </summary>
		public static object XRef(
			[ExcelArgument("Symbol")] string symbol, object objField )
		{
            // ICEXSymbol and ICEXDescription call this same handler with a fixed field code.
            return XLUdfInfo.XRef.Invoke(new DRtdCallback(XlCall.RTD), symbol, objField);
        }

        [ExcelFunction(Name = "ICEXSymbol", Description = "ICE Cross Reference Symbol")]
        public static object XRefSymbol(
            [ExcelArgument("Symbol")] string symbol)
        {
            // The field code passed to XRef here is "t". ICEXDescription passes "d" instead.
            return XLUdfInfo.XRef.Invoke(new DRtdCallback(XlCall.RTD), symbol, "t");
        }

        [ExcelFunction(Name = "ICEXDescription", Description = "ICE Cross Reference Description")]
        public static object XRefDescription(
            [ExcelArgument("Symbol")] string symbol)
        {
            // Differs from ICEXSymbol only in the field code passed to XRef.
            return XLUdfInfo.XRef.Invoke(new DRtdCallback(XlCall.RTD), symbol, "d");
        }

        /// <summary>
        /// OptionsIDC and ICEOptions build the same array for Options.FNDef, so the two names give
        /// the same result.
        /// </summary>
        [ExcelFunction(Name = "OptionsIDC", Description = "Options Board")]
        public static object OptionsIDC(
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16,
              object dummy17,
              object dummy18,
              object dummy19,
              object dummy20)
        {
            return XLUdfInfo.Options.FNDef.Invoke(new[] {
                                                     dummy5,
                                                     dummy6,
                                                     dummy7,
                                                     dummy8,
                                                     dummy9,
                                                     dummy10,
                                                     dummy11,
                                                     dummy12,
                                                     dummy13,
                                                     dummy14,
                                                     dummy15,
                                                     dummy16,
                                                     dummy17,
                                                     dummy18,
                                                     dummy19,
                                                     dummy20});
        }

        /// <summary>
        /// Same signature and same handler array as ICETimeSales, under a second registered name.
        /// </summary>
        [ExcelFunction(Name = "TimeSalesIDC", Description = "Time And Sales Definition")]
        public static object TimeSalesIDC(
              [ExcelArgument("Symbols")] object symbols,
              [ExcelArgument("Fields")] object fields,
              [ExcelArgument("TimeRangeFrom")] object timeRangeFrom,
              [ExcelArgument("TimeRangeTo")] object timeRangeTo,
              [ExcelArgument("NumberOfBars")] object NumberOfBars,
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16)
        {
            return XLUdfInfo.TimeAndSales.FNDef.Invoke(new[] {
                                           dummy1,
                                           dummy2,
                                           dummy3,
                                           dummy4,
                                           dummy5,
                                           dummy6,
                                           dummy7,
                                           dummy8,
                                           dummy9,
                                           dummy10,
                                           dummy11,
                                           dummy12,
                                           dummy13,
                                           dummy14,
                                           dummy15,
                                           dummy16});
        }

		/// <summary>
		/// Registered as FSFormula because the attribute has no Name. The aggregation parameter has
		/// no ExcelArgument description.
		/// </summary>
		[ExcelFunction( Description = "Returns a single Quote" )]
        public static object FSFormula([ExcelArgument("Symbol")] string symbol,
            string aggregation,
          [ExcelArgument("Time")] String dateTime)
        {
            // Uses the same handler and argument order as ICEFC.
            return XLUdfInfo.FormulaBuilder.FNCell.Invoke(new DRtdCallback(XlCall.RTD), symbol, aggregation, dateTime );
		}

        /// <summary>
        /// Same body as OptionsIDC, so changes to the array order need to be made in both places.
        /// </summary>
        [ExcelFunction(Name = "ICEOptions", Description = "Options Board")]
        public static object OptionsDef(
              object dummy1,
              object dummy2,
              object dummy3,
              object dummy4,
              object dummy5,
              object dummy6,
              object dummy7,
              object dummy8,
              object dummy9,
              object dummy10,
              object dummy11,
              object dummy12,
              object dummy13,
              object dummy14,
              object dummy15,
              object dummy16,
              object dummy17,
              object dummy18,
              object dummy19,
              object dummy20)
        {
            return XLUdfInfo.Options.FNDef.Invoke(new[] {
                                                     dummy5,
                                                     dummy6,
                                                     dummy7,
                                                     dummy8,
                                                     dummy9,
                                                     dummy10,
                                                     dummy11,
                                                     dummy12,
                                                     dummy13,
                                                     dummy14,
                                                     dummy15,
                                                     dummy16,
                                                     dummy17,
                                                     dummy18,
                                                     dummy19,
                                                     dummy20});
        }

        [ExcelFunction(Name = "ICEOptionCell", Description = "Option Cell")]
        public static object OptionCell(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("InterestRate")] object interestRate,
          [ExcelArgument("DividendRate")] object dividendRate,
          [ExcelArgument("OptionPrice")] string optionPrice,
          [ExcelArgument("UnderlyingPrice")] string underlyingPrice)
        {
            // Interest and dividend rates are objects, so numbers, text or ExcelMissing can reach
            // the handler. The two prices arrive as strings.
            return XLUdfInfo.Options.FNCell.Invoke(new DRtdCallback(XlCall.RTD),
                                             symbol,
                                             field,
                                             interestRate,
                                             dividendRate,
                                             optionPrice,
                                             underlyingPrice);
        }

        [ExcelFunction(Name = "ICEOptionStrike", Description = "Options Strike Cell")]
        public static object OptionStrikeCell(
          [ExcelArgument("OptionRoot")] string optionRoot,
          [ExcelArgument("Index")] object objIndex,
          [ExcelArgument("Type")] string type)
        {
            // objIndex is an object, so both a number and a text index reach FNStrikeCell
            // unchanged.
            return XLUdfInfo.Options.FNStrikeCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                   optionRoot,
                                                   objIndex,
                                                   type);
        }

        [ExcelFunction(Name = "ICEOptionSymbol", Description = "Options Symbol Cell")]
        public static object OptionSymbolCell(
          [ExcelArgument("OptionRoot")] string optionRoot,
          [ExcelArgument("Type")] string type,
          [ExcelArgument("CallsOrPuts")] string callsOrPuts,
          [ExcelArgument("Strike")] string strike)
        {
            // All four arguments are strings converted by Excel-DNA, and the strike is passed as
            // text.
            return XLUdfInfo.Options.FNSymbolCell.Invoke(new DRtdCallback(XlCall.RTD),
                                                   optionRoot,
                                                   type,
                                                   callsOrPuts,
                                                   strike);
        }

        [ExcelFunction(Name = "ICEOQ", Description = "Options Cell")]
        public static object OptionsCell_BetaOnly(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field)
        {
            // Uses the _BetaOnly handler. It takes only symbol and field, unlike ICEOptionCell.
            return XLUdfInfo.Options.FNCell_BetaOnly.Invoke(new DRtdCallback(XlCall.RTD),
                                                      symbol,
                                                      field
                                                      );
        }

        [ExcelFunction(Name = "ICEOQBS", Description = "Options Specific Cell")]
        public static object OptionsSpecificCell_BetaOnly(
          [ExcelArgument("Symbol")] string symbol,
          [ExcelArgument("Field")] string field,
          [ExcelArgument("InterestRate")] object interestRate,
          [ExcelArgument("DividendRate")] object dividendRate,
          [ExcelArgument("OptionPrice")] string optionPrice,
          [ExcelArgument("UnderlyingPrice")] string underlyingPrice)
        {
            // Same argument list as ICEOptionCell, but it calls FNSpecificCell_BetaOnly instead of
            // FNCell.
            return XLUdfInfo.Options.FNSpecificCell_BetaOnly.Invoke(new DRtdCallback(XlCall.RTD),
                                                              symbol,
                                                              field,
                                                              interestRate,
                                                              dividendRate,
                                                              optionPrice,
                                                              underlyingPrice);
        }

        [ExcelFunction(Name = "ICEOST", Description = "Options Strike Cell")]
        public static object OptionsStrikeCell_BetaOnly(
          [ExcelArgument("OptionRoot")] string optionRoot,
          [ExcelArgument("Index")] object objIndex,
          [ExcelArgument("Type")] string type)
        {
            // Same arguments as ICEOptionStrike, routed to the _BetaOnly strike handler.
            return XLUdfInfo.Options.FNStrikeCell_BetaOnly.Invoke(new DRtdCallback(XlCall.RTD),
                                                            optionRoot,
                                                            objIndex,
                                                            type);
        }

        [ExcelFunction(Name = "ICEOSY", Description = "Options Symbol Cell")]
        public static object OptionsSymbolCell(
          [ExcelArgument("OptionRoot")] string optionRoot,
          [ExcelArgument("Type")] string type,
          [ExcelArgument("CallsOrPuts")] string callsOrPuts,
          [ExcelArgument("Strike")] string strike)
        {
            // Same arguments as ICEOptionSymbol, routed to the _BetaOnly symbol handler.
            return XLUdfInfo.Options.FNSymbolCell_BetaOnly.Invoke(new DRtdCallback(XlCall.RTD),
                                                            optionRoot,
                                                            type,
                                                            callsOrPuts,
                                                            strike);
        }

        /// <summary>
        /// The ICE-prefixed and FSXL-prefixed refresh functions fire the same refresh events.
        /// </summary>
        [ExcelFunction(Name = "ICERefreshDocument", Description = "Refresh Document")]
        public static void RefreshDocument()
        {
            // Takes no arguments and returns nothing, and all the work happens in the XLRefresh
            // event.
            XLRefresh.FireRefreshWorkbook();
        }

        [ExcelFunction(Name = "FSXLRefreshDocument", Description = "Refresh Document")]
        public static void LegacyRefreshDocument()
        {
            XLRefresh.FireRefreshWorkbook();
        }

        [ExcelFunction(Name = "ICERefreshWorksheet", Description = "Refresh Worksheet")]
        public static void RefreshWorksheet()
        {
            // Both ICERefreshWorksheet and FSXLRefreshWorksheet fire FireRefreshWorksheet.
            XLRefresh.FireRefreshWorksheet();
        }

        [ExcelFunction(Name = "FSXLRefreshWorksheet", Description = "Refresh Worksheet")]
        public static void LegacyRefreshWorksheet()
        {
            XLRefresh.FireRefreshWorksheet();
        }

        [ExcelFunction(Name = "ICERefreshSelection", Description = "Refresh Selection")]
        public static void RefreshSelection()
        {
            // Both ICERefreshSelection and FSXLRefreshSelection fire FireRefreshSelection.
            XLRefresh.FireRefreshSelection();
        }

        [ExcelFunction(Name = "FSXLRefreshSelection", Description = "Refresh Selection")]
        public static void LegacyRefreshSelection()
        {
            XLRefresh.FireRefreshSelection();
        }

        /// <summary>
        /// Has no FSXL-named twin. Its description is the same text as the selection refresh, but
        /// it fires FireRefreshLiveQuoteBoards.
        /// </summary>
        [ExcelFunction(Name = "ICERefreshLiveQuoteBoards", Description = "Refresh Selection")]
        public static void RefreshLiveQuoteBoards()
        {
            XLRefresh.FireRefreshLiveQuoteBoards();
        }

        #endregion XL5 Util Functions
    }
}
