/*
 * Helpers that work with Excel cells through XLContext. They read and write one function formula,
 * find formulas by name across all open workbooks, copy a DataTable to and from a block of cells,
 * ask the user for a range, split pasted header rows into spans and set the main window state.
 * Most helpers open and dispose their own context, so calls do not depend on one another. The cell
 * and table helpers catch every exception and report failure as false or an empty result.
 * XLUtilityTests round-trips these helpers against the open workbook at fixed cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XL.Core;
using XL.Common;
using System.Data;
using XL.Common.Params;
using XlCutCopyMode = Microsoft.Office.Interop.Excel.XlCutCopyMode;
using XlWindowState = Microsoft.Office.Interop.Excel.XlWindowState;

namespace XL.Services
{
    public static class XLUtility
    {
        /// <summary>
        /// The outputs stay null unless a non-blank formula is found. True is returned only when
        /// the parser also yields a non-blank function name.
        /// </summary>
        public static bool ReadFN(XLPosition positionInfo, out string name, out string[] fnParams)
        {
            name = null;
            fnParams = null;
            string formula;
            try
            {
                using (var context = new XLContext())
                using (var cell = context.GetCellAtOrActive(positionInfo))
                    formula = cell?.Formula?.ToString()?.Trim();
                if (!String.IsNullOrWhiteSpace(formula))
                {
                    name = XL.Common.XLGenParser.GetFuncName(formula);
                    fnParams = XL.Common.XLGenParser.GetFunctionParams(formula).ToArray();
                    return !String.IsNullOrWhiteSpace(name);
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
            // NOTE: InvalidComObjectException can be thrown here, if we log it, that can lead to tons of log files
        }
        public static bool WriteFN(XLPosition positionInfo, string name, string[] fnParams)
        {
            try
            {
                // A parameter is quoted unless it already starts and ends with a double quote. So
                // name F with params A and "B" gives =F("A","B"). A null fnParams throws inside
                // the try and yields false.
                string formula = "=" + name + "(" + string.Join(",", fnParams.Select(x => x.StartsWith("\"") && x.EndsWith("\"") ? x : $"\"{x}\"")) + ")";
                // A cell that cannot be resolved falls through to the final false.
                using (var context = new XLContext())
                using (var cell = context.GetCellAtOrActive(positionInfo))
                    if (cell != null)
                        return cell.WriteFormulas(new object[,] { { formula } });
            }
            catch (Exception ex)
            {
                return false;
            }
            // NOTE: InvalidComObjectException can be thrown here, if we log it, that can lead to tons of log files
            return false;
        }
        /// <summary>
        /// Visits every worksheet of every open workbook and collects the address of each non-null
        /// match from Search. A blank name gives an empty array. If an exception occurs partway,
        /// the positions found so far are still returned.
        /// </summary>
        public static XLPosition[] FindFNs(string name)
        {
            List<XLPosition> fnList = new List<XLPosition>();
            try
            {
                if (!String.IsNullOrWhiteSpace(name))
                    using (var context = new XLContext())
                        foreach (var w in context.Workbooks)
                        {
                            string workbookName = w.Name;
                            foreach (var ws in w?.Worksheets.Items)
                            {
                                string wsName = ws.Name;
                                foreach (var range in ws.Search(name).Where(it => it != null))
                                {
                                    string resultAdress;
                                    // Each found range is disposed as soon as its address text has
                                    // been read.
                                    using (range)
                                        resultAdress = range?.Address?.ToString();
                                    if (!String.IsNullOrWhiteSpace(resultAdress))
                                        fnList.Add(new XLPosition() { Cell = resultAdress, Workbook = workbookName, Worksheet = wsName });
                                }
                            }
                        }
            }
            catch (Exception ex)
            {
            }
            // NOTE: InvalidComObjectException can be thrown here, if we log it, that can lead to tons of log files
            return fnList.ToArray();
        }
        /// <summary>
        /// A null position falls back to a new XLPosition. A table with no rows or no columns
        /// writes nothing and returns false.
        /// </summary>
        public static bool WriteDataTable(XLPosition positionInfo, System.Data.DataTable dataTable)
        {
            if (positionInfo == null)
                positionInfo = new XLPosition();
            object[,] values;
            try
            {
                if (dataTable.Rows.Count > 0 && dataTable.Columns.Count > 0)
                {
                    values = new object[dataTable.Rows.Count, dataTable.Columns.Count];
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                        for (int j = 0; j < dataTable.Columns.Count; j++)
                            values[i, j] = dataTable.Rows[i][j];
                    using (var context = new XLContext())
                    using (var ws = context.GetWorksheetAtOrActive(positionInfo.Workbook, positionInfo.Worksheet))
                    {
                        CellAddress adr;
                        // A blank Cell anchors the write at the application's active cell.
                        if (string.IsNullOrWhiteSpace(positionInfo.Cell))
                            adr = context.ActiveApplication.ActiveCell?.Address;
                        else
                            adr = new CellAddress(positionInfo.Cell);
                        // Data starts one row below the anchor. With anchor E11 and a 2×3 table,
                        // the range spans from one row down to Rows-1 and Columns-1 beyond that,
                        // so the anchor row itself is not written.
                        adr = adr.Add(1, 0);
                        using (var range = ws.GetRange(adr, adr.Add(dataTable.Rows.Count - 1, dataTable.Columns.Count - 1)))
                            if (range != null)
                                return range.WriteValues(values);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // NOTE: InvalidComObjectException can be thrown here, if we log it, that can lead to tons of log files
            return false;
        }
        /// <summary>
        /// Finds the block size by probing along one row until a cell value is null for the width,
        /// and down one column for the height. A gap in that row or column therefore ends the block
        /// early. It then reads the range from the start cell and fills a new DataTable.
        /// </summary>
        public static bool ReadDataTable(XLPosition positionInfo, ref DataTable dataTable)
        {
            try
            {
                var start = new CellAddress(positionInfo.Cell);
                int height = 0, width = 0;

                // The caller's table is replaced before any cell is read, so on failure the ref
                // argument holds an empty or partial table.
                dataTable = new DataTable();
                using (var context = new XLContext())
                using (var ws = context.GetWorksheetAtOrActive(positionInfo.Workbook, positionInfo.Worksheet))
                {
                    while (ws.GetCell(new CellAddress(start.RowIndex + 1, start.ColumnIndex + 1 + width))?.Value != null) width++;
                    while (ws.GetCell(new CellAddress(start.RowIndex + 1 + height, start.ColumnIndex + 1)) ?.Value != null) height++;

                    using (var range = ws.GetRange(start, new CellAddress(start.RowIndex + height, start.ColumnIndex + width)))
                    {
                        Core.Interfaces.IMatrix<object> values = range.ReadValues();

                        // Columns are added without names, one for each column of the matrix that
                        // was read.
                        for (int i = 0; i < values.GetLength(1); i++)
                            dataTable.Columns.Add();

                        for (int i = 0; i < values.GetLength(0); i++)
                        {
                            // Each row is copied into its own object array because
                            // DataRowCollection.Add takes the values of one row.
                            var buf = new object[values.GetLength(1)];
                            for (int j = 0; j < values.GetLength(1); j++)
                                buf[j] = values[i, j];
                            dataTable.Rows.Add(buf);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        // NOTE: range - is only "starting" range for input box, for single cell it is "X20"
        // NOTE: If we want to specify "abosolute address" as default cell we need "X$20"
        public static string GetClearArreaOrOutputCell(string caption, string title, string inputRange = "")
        {
            using (var factory = new XLContextFactory(XLLink.Application))
            using (var context = factory.CreateXLContext())
            using (var cell = context.ActiveApplication.ShowInputBox(caption, title, inputRange, 0, 0, "", 0, 8))
            {
                context.ActiveApplication.CutCopyMode = XlCutCopyMode.xlCut; // hide "marching" ants
                using (var range = cell.AsRange())
                    if (range != null)
                        return range.Address.Address;
            }
            return string.Empty;
        }
        // NOTE: function extracts headers and ranges
        /// <summary>
        /// Function extracts headers and ranges if areSymbolHeadersMerged parameter is true. 
        /// If headers are not merged and not continuous they should be set as not empty cells. 
        /// </summary>
        /// <param name="worksheet">worksheet or sheet where pasted table is</param>
        /// <param name="rangeStartToEndAdress">range where table is pasted</param>
        /// <param name="areSymbolHeadersMerged">if true headers are merged in Excel cells</param>
        /// <returns></returns>
        public static System.Collections.Generic.IList<KeyValuePair<string, int>> GetParamsFromExcel(Worksheet worksheet, string rangeStartToEndAdress, bool areSymbolHeadersMerged = true)
        {
            var result = new System.Collections.Generic.List<KeyValuePair<string, int>>();
            var startToEndRangeAddress = new CellAddressRange(rangeStartToEndAdress);
            var headers = worksheet[startToEndRangeAddress].ToList();

            // The range is read as horizontal only when it has more columns than rows. A single
            // cell or a square range is read as vertical.
            var isStartUpperRight = startToEndRangeAddress.ColSpan > startToEndRangeAddress.RowSpan;
            var ranges = isStartUpperRight ? startToEndRangeAddress.ColSpan : startToEndRangeAddress.RowSpan;
            int current = 0;
            var cur = startToEndRangeAddress.From;

            if (areSymbolHeadersMerged)
            {
                while (current < ranges)
                {
                    var mergedRangeColumnsCount = 0;
                    var mergedRangeRowsCount = 0;
                    // In merged mode the span of each header comes from the merged area at cur,
                    // and both cur and current move forward by that span.
                    using (var mergedRange = worksheet.GetMergedArea(cur, out mergedRangeColumnsCount, out mergedRangeRowsCount))
                    {
                        result.Add(new KeyValuePair<string, int>(headers[current].ToXLString(), isStartUpperRight ? mergedRangeRowsCount : mergedRangeColumnsCount));
                        cur = isStartUpperRight ? cur.Add(0, mergedRangeRowsCount) : cur.Add(mergedRangeColumnsCount, 0);
                        current += isStartUpperRight ? mergedRangeRowsCount : mergedRangeColumnsCount;
                    }
                }
            }
            else
            {
                int startFrom = 0;
                // Non-merged mode: each non-null header closes the span of the previous one.
                // Headers [A,null,null,B,null] give (A,3) and (B,2). A one-cell range gives (A,1).
                current++; // first header should not be empty, and should not be checked, at all
                while (current < ranges)
                {
                    if(headers[current] != null)
                    {
                        result.Add(new KeyValuePair<string, int>(headers[startFrom].ToXLString(), current - startFrom));
                        startFrom = current;
                    }
                    current++;
                }
                // The last header's span runs to the end of the range, since no later header
                // closes it.
                result.Add(new KeyValuePair<string, int>(headers[startFrom].ToXLString(), current - startFrom));
            }
            return result;
        }
        /// <summary>
        /// 1 minimizes, 2 maximizes, and any other value restores the normal window state.
        /// </summary>
        public static void ChangeMainWindowState(int state)
        {
            XlWindowState xlState = XlWindowState.xlNormal;
            if (state == 1)
                xlState = XlWindowState.xlMinimized;
            if (state == 2)
                xlState = XlWindowState.xlMaximized;
            using (var rpFactory = new XL.Common.XLContextFactory(XL.Common.XLLink.Application))
            using (var context = rpFactory.CreateXLContext())
                context.ActiveApplication.ActiveWindow.WindowState = xlState;
        }
    }
    /// <summary>
    /// These checks write into the active workbook at fixed cells, overwriting whatever is there.
    /// </summary>
    public static class XLUtilityTests
    {
        /// <summary>
        /// Passes only if the parser returns the parameters without the quotes WriteFN added, in
        /// the same order and count.
        /// </summary>
        public static bool FormulasTest()
        {
            var positionInfo = new XLPosition() { Cell = "D5" };
            string name = "ICEQuotes";
            string[] fnParams = new string[] { "GOOG", "Open", "Snapshot=True" };
            XLUtility.WriteFN(positionInfo, name, fnParams);
            XLUtility.ReadFN(positionInfo, out string gotName, out string[] gotParams);
            bool passed = name == gotName && fnParams.Length == gotParams.Length;
            for (int i = 0; i < fnParams.Length; i++)
               passed = passed && fnParams[i] == gotParams[i];
            return passed;
        }
        /// <summary>
        /// Compares cells by ToString, so value types read back from the cells do not matter, but
        /// the row and column counts must match exactly.
        /// </summary>
        public static bool DataTableTest()
        {
            var positionInfo = new XLPosition() { Cell = "E11" };
            DataTable dt = new DataTable();
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Columns.Add();
            dt.Rows.Add(new string[] { "primer00", "primer01", "primer02" });
            dt.Rows.Add(new string[] { "primer10", "primer11", "primer12" });

            XLUtility.WriteDataTable(positionInfo, dt);
            DataTable readbackTable = new DataTable();
            XLUtility.ReadDataTable(positionInfo, ref readbackTable);
            bool passed = readbackTable.Rows.Count == dt.Rows.Count && readbackTable.Columns.Count == dt.Columns.Count;
            for (int i = 0; i < readbackTable.Rows.Count; i++)
                for (int j = 0; j < readbackTable.Columns.Count; j++)
                    passed = passed && readbackTable.Rows[i][j].ToString() == dt.Rows[i][j].ToString();
            return passed;
        }
        /// <summary>
        /// Any match found by the search beyond these two cells, in any open workbook, makes the
        /// count differ from 2 and the check fail.
        /// </summary>
        public static bool SearchTest()
        {
            var posInfo1 = new XLPosition() { Cell = "A1" };
            var posInfo2 = new XLPosition() { Cell = "D5" };
            string name = "ICEQuotes";
            string[] fnParams = { "GOOG", "Open", "Snapshot=True" };
            XLUtility.WriteFN(posInfo1, name, fnParams);
            XLUtility.WriteFN(posInfo2, name, fnParams);
            return XLUtility.FindFNs(name).Length == 2;
        }
    }
}
