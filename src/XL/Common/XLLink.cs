/*
 * Holds one shared Excel application reference and wraps COM access to its workbooks, worksheets,
 * ranges, formulas, calculation settings and Evaluate. Every static member reads the same
 * ourApplication field, which Init or AutoInit sets and AutoDeinit releases. Lookups return null,
 * false or an empty array instead of throwing when there is no application or Excel rejects the
 * call. The exception is the workbook lookup by index or name, which lets the error through.
 * Getters hand COM objects to the caller, who releases them with the Release overloads. Helpers
 * that fetch an intermediate collection release it before returning.
 */
using DORLABEX.Common;

using CU.Core;
using CU.Core.Test;
using XL.Core;

using XL.Common.Interfaces;
using XL.Common.Params;

using Excel = Microsoft.Office.Interop.Excel;
using Forms = System.Windows.Forms;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace XL.Common
{
    public class XLLink
    {
        /// <summary>
        /// This is null until Init or AutoInit runs, and again after AutoDeinit. Nearly every
        /// member null-checks it.
        /// </summary>
        private static Excel.Application ourApplication;

        /// <summary>
        /// Registers the regional date and time format getters as CommonPluginSettings callbacks.
        /// This happens on first use of XLLink, so code reading those callbacks reaches Excel
        /// through this class.
        /// </summary>
        static XLLink()
        {
            CommonPluginSettings.XLDateFormatCB = GetRegionalDateFormat;
            CommonPluginSettings.XLTimeFormatCB = GetRegionalTimeFormat;
        }

        public static Excel.Application Application
        {
            get { return ourApplication; }
        }

        public static bool HasApplication
        {
            get { return ourApplication != null; }
        }

        public static TestResultRecord ResultMatrix { get; set; }

        public static bool HasResultMatrix
        {
            get { return ResultMatrix != null; }
        }

        /// <summary>
        /// AutoDeinit later releases whatever reference is stored here, including one passed in
        /// this way.
        /// </summary>
        public static void Init(Excel.Application application)
        {
            ourApplication = application;
        }

        /// <summary>
        /// Leaves an application that is already set untouched, so repeated calls keep the first
        /// reference.
        /// </summary>
        public static void AutoInit()
        {
            if (ourApplication == null)
            {
                ourApplication = XLAppCollection.CurrentComApplication;
            }
        }

        /// <summary>
        /// Releases the RCW reference and clears the field, so HasApplication and IsInitialized
        /// report false afterwards.
        /// </summary>
        public static void AutoDeinit()
        {
            if (ourApplication != null)
            {
                ReleaseComObject(ourApplication);
                ourApplication = null;
            }
        }

        public static bool IsInitialized
        {
            get { return Application != null; }
        }

        #region ComRelease

        /// <summary>
        /// Drops one runtime-callable-wrapper reference; the returned count is the number of
        /// references still held. Nothing to release (no object, or one the host made without
        /// COM) gives 0.
        /// </summary>
        private static int ReleaseComObject(object comObject)
        {
            return comObject != null && Marshal.IsComObject(comObject) ? Marshal.ReleaseComObject(comObject) : 0;
        }

        /// <summary>
        /// Enumerates the sequence once. Null elements are passed over, because ReleaseComObject
        /// returns 0 for them.
        /// </summary>
        private static void ReleaseComObjects<T>(IEnumerable<T> comObjects)
        {
            foreach (var comObject in comObjects)
                ReleaseComObject(comObject);
        }

        /// <summary>
        /// Each typed overload forwards to ReleaseComObject and drops one wrapper reference. Once
        /// the count reaches zero the wrapper can no longer be used, so release an object only when
        /// you have finished with it.
        /// </summary>
        public static void Release(Excel.Workbooks workbooks)
        {
            ReleaseComObject(workbooks);
        }

        public static void Release(Excel.Workbook workbook)
        {
            ReleaseComObject(workbook);
        }

        public static void Release(IEnumerable<Excel.Workbook> workbooks)
        {
            ReleaseComObjects(workbooks);
        }

        public static void Release(Excel.Worksheet worksheet)
        {
            ReleaseComObject(worksheet);
        }

        public static void Release(Excel.Worksheets worksheets)
        {
            ReleaseComObject(worksheets);
        }

        public static void Release(IEnumerable<Excel.Worksheet> worksheets)
        {
            ReleaseComObjects(worksheets);
        }

        public static void Release(Excel.Range range)
        {
            ReleaseComObject(range);
        }

        public static void Release(Excel.Sheets sheets)
        {
            ReleaseComObject(sheets);
        }

        #endregion ComRelease

        #region Workbooks

        public static Excel.Workbooks GetWorkbooks()
        {
            // Reads the field into a local once, so the null check and the property access use the
            // same object.
            var application = ourApplication;
            return application?.Workbooks;
        }

        /// <summary>
        /// Excel collections are 1-based, so the loop reads items 1 to Count. Example: with three
        /// workbooks open it reads workbooks[1], [2] and [3]. With no application the count is 0,
        /// so the loop is skipped and Release(null) does nothing. The collection is released, but
        /// the workbooks it returned are left for the caller to release.
        /// </summary>
        public static Excel.Workbook[] GetWorkbookArray()
        {
            var wbList = new List<Excel.Workbook>();

            var workbooks = GetWorkbooks();
            var count = workbooks?.Count ?? 0;
            for (int i = 0; i < count; ++i)
            {
                var wb = workbooks[i + 1];
                wbList.Add(wb);
            }

            Release(workbooks);

            return wbList.ToArray();
        }

        /// <summary>
        /// Reads each name before the array is released; the order follows the collection index.
        /// </summary>
        public static string[] GetWorkbookNameArray()
        {
            List<string> names = new List<string>();

            var array = GetWorkbookArray();
            foreach (var wb in array)
            {
                names.Add(wb.Name);
            }

            Release(array);
            return names.ToArray();
        }

        public static Excel.Workbook GetActiveWorkbook()
        {
            var application = ourApplication;
            return application?.ActiveWorkbook;
        }

        /// <summary>
        /// The index object is either a 1-based int or a workbook name, and the COM indexer decides
        /// which. Unlike the worksheet lookups, a failed lookup here is not caught. The collection
        /// is released, and the workbook stays with the caller.
        /// </summary>
        private static Excel.Workbook getWorkbook(object objIndexOrName)
        {
            var workbooks = GetWorkbooks();
            var workbook = workbooks[objIndexOrName];
            Release(workbooks);
            return workbook;
        }

        public static Excel.Workbook GetWorkbook(string name)
        {
            return getWorkbook(name);
        }

        public static Excel.Workbook GetWorkbook(int index)
        {
            return getWorkbook(index);
        }

        #endregion Workbooks

        #region Worksheets

        /// <summary>
        /// Any COM failure while reading Worksheets gives null, the same as a null workbook.
        /// </summary>
        public static Excel.Sheets GetWorksheets(Excel.Workbook workbook)
        {
            try
            {
                return workbook?.Worksheets;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The active workbook is released right away; the Sheets collection is a separate
        /// reference that the caller releases.
        /// </summary>
        public static Excel.Sheets GetWorksheets()
        {
            var workbook = GetActiveWorkbook();
            var worksheets = GetWorksheets(workbook);
            Release(workbook);
            return worksheets;
        }

        public static Excel.Worksheet GetActiveWorksheet(Excel.Workbook workbook)
        {
            try
            {
                // ActiveSheet can be a chart sheet, and then the as cast gives null.
                return workbook?.ActiveSheet as Excel.Worksheet;
            }
            catch
            {
                return null;
            }
        }

        public static Excel.Worksheet GetActiveWorksheet()
        {
            var workbook = GetActiveWorkbook();
            var worksheet = GetActiveWorksheet(workbook);
            Release(workbook);
            return worksheet;
        }

        private static Excel.Sheets getWorksheet(Excel.Worksheets worksheets, object objIndexOrName)
        {
            if (worksheets == null)
                return null;

            try
            {
                return worksheets[objIndexOrName] as Excel.Sheets;
            }
            catch
            {
                return null;
            }
        }

        private static Excel.Worksheet getWorksheet(Excel.Workbook workbook, object objIndexOrName)
        {
            var worksheets = GetWorksheets(workbook);
            // GetWorksheets returns Excel.Sheets, so this call binds to the Sheets overload below.
            var worksheet = getWorksheet(worksheets, objIndexOrName);
            Release(worksheets);
            return worksheet;
        }

        /// <summary>
        /// Chart sheets, missing names, out-of-range indexes and COM errors all give null.
        /// </summary>
        private static Excel.Worksheet getWorksheet(Excel.Sheets sheets, object objIndexOrName)
        {
            if (sheets == null)
                return null;

            try
            {
                return sheets[objIndexOrName] as Excel.Worksheet;
            }
            catch
            {
                return null;
            }
        }

        private static Excel.Worksheet getWorksheet(object objIndexOrName)
        {
            // Here worksheet holds the active workbook's Sheets collection and worksheets holds
            // the sheet that was found; only the collection is released.
            var worksheet = GetWorksheets();
            var worksheets = getWorksheet(worksheet, objIndexOrName);
            Release(worksheet);
            return worksheets;
        }

        public static int GetWorksheetCount(Excel.Workbook workbook)
        {
            var worksheets = GetWorksheets(workbook);
            // With no workbook or a failed lookup the collection is null, so the count is 0 and
            // nothing is released.
            var count = worksheets?.Count ?? 0;
            Release(worksheets);
            return count;
        }

        public static int GetWorksheetCount()
        {
            var worksheets = GetWorksheets();
            var count = worksheets?.Count ?? 0;
            Release(worksheets);
            return count;
        }

        /// <summary>
        /// An int is passed boxed as an int, and Excel reads it as a 1-based position. The string
        /// overloads match by name. Example: GetWorksheet(1) gives the first sheet, while
        /// GetWorksheet("1") gives a sheet named 1.
        /// </summary>
        public static Excel.Worksheet GetWorksheet(Excel.Workbook workbook, int index)
        {
            return getWorksheet(workbook, index);
        }

        public static Excel.Worksheet GetWorksheet(int index)
        {
            return getWorksheet(index);
        }

        public static Excel.Worksheet GetWorksheet(Excel.Workbook workbook, string name)
        {
            return getWorksheet(workbook, name);
        }

        public static Excel.Worksheet GetWorksheet(string name)
        {
            return getWorksheet(name);
        }

        /// <summary>
        /// Walks the active workbook's sheets from 1 to Count and keeps only Worksheet objects. The
        /// collection is released, and the returned sheets belong to the caller.
        /// </summary>
        public static Excel.Worksheet[] GetWorksheetArray()
        {
            var result = new List<Excel.Worksheet>();

            var worksheets = GetWorksheets();
            var count = worksheets?.Count ?? 0;
            for (int i = 0; i < count; ++i)
            {
                var worksheet = worksheets[i + 1] as Excel.Worksheet;
                if (worksheet != null)
                    result.Add(worksheet);
            }

            Release(worksheets);
            return result.ToArray();
        }

        public static string[] GetWorksheetNameArray()
        {
            List<string> names = new List<string>();

            var array = GetWorksheetArray();
            foreach (var wb in array)
            {
                names.Add(wb.Name);
            }

            Release(array);
            return names.ToArray();
        }

        #endregion Worksheets

        #region Names

        public static string GetActiveWorkbookName()
        {
            var workbook = GetActiveWorkbook();
            if (workbook == null)
                return null;
            // The name is copied before the release, because the workbook can no longer be used
            // once its reference is dropped.
            var name = workbook.Name;
            Release(workbook);
            return name;
        }

        public static string GetActiveWorksheetName()
        {
            var worksheet = GetActiveWorksheet();
            if (worksheet == null)
                return null;
            var name = worksheet.Name;
            Release(worksheet);
            return name;
        }

        /// <summary>
        /// On false both out parameters stay null. Every path releases what it acquired: when the
        /// worksheet is missing, the workbook is still released.
        /// </summary>
        public static bool GetActiveWorksheetNames(out string workbookName, out string worksheetName)
        {
            workbookName = null;
            worksheetName = null;

            var workbook = GetActiveWorkbook();
            if (workbook == null)
                return false;

            var worksheet = GetActiveWorksheet(workbook);
            if (worksheet == null)
            {
                Release(workbook);
                return false;
            }

            workbookName = workbook.Name;
            worksheetName = worksheet.Name;

            Release(worksheet);
            Release(workbook);

            return true;
        }

        #endregion Names

        #region Range

        public static Excel.Range GetActiveCellRange()
        {
            var application = ourApplication;
            return application?.ActiveCell;
        }

        public static Excel.Range GetSelectionRange()
        {
            var application = ourApplication;
            return application?.Selection as Excel.Range;
        }

        public static Excel.Range GetRange(string strCellAddr)
        {
            var application = ourApplication;
            // The address string goes to Application.Range, so an address with no sheet name
            // refers to the active sheet.
            return application?.Range[strCellAddr];
        }

        public static Excel.Range GetRange(string strCellFrom, string strCellTo)
        {
            var application = ourApplication;
            // The two addresses are opposite corners. Example: A1 and C3 give the 3-by-3 block
            // A1:C3.
            return application?.Range[strCellFrom, strCellTo];
        }

        public static Excel.Range GetRange(IXLPosition cellPosition)
        {
            // A null position means the active cell. Otherwise XLEasyCell turns the position into
            // A1 text, which Application.Range resolves.
            if (cellPosition == null)
                return GetActiveCellRange();

            var cell = new XLEasyCell(cellPosition);
            return GetRange(cell.ToStringA1());
        }

        public static Excel.Range GetUsedRange(Excel.Worksheet worksheet)
        {
            if (worksheet == null)
                return null;
            return worksheet.UsedRange;
        }

        public static Excel.Range GetUsedRange()
        {
            return GetUsedRange(GetActiveWorksheet());
        }

        /// <summary>
        /// The sheets come from GetWorksheetArray. Each sheet is released once its UsedRange has
        /// been read, and the ranges are left to the caller.
        /// </summary>
        public static Excel.Range[] GetUsedRangeArray(Excel.Workbook workbook)
        {
            List<Excel.Range> result = new List<Excel.Range>();

            var worksheetArray = GetWorksheetArray();
            foreach (var worksheet in worksheetArray)
            {
                var range = worksheet.UsedRange;
                if (range != null)
                    result.Add(range);
                Release(worksheet);
            }

            return result.ToArray();
        }

        public static Excel.Range[] GetUsedRangeArray()
        {
            var workbook = GetActiveWorkbook();
            var ranges = GetUsedRangeArray(workbook);
            Release(workbook);
            return ranges;
        }

        #endregion Range

        #region Formula

        /// <summary>
        /// Range.Formula is an object: a single cell gives a string, while a multi-cell range gives
        /// a 2D array, which the as cast turns into null. A null range throws inside the try and
        /// also gives null.
        /// </summary>
        public static string ReadFormula(Excel.Range range)
        {
            try
            {
                return range.Formula as string;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Assigning one string to a multi-cell range puts the formula in every cell of it. Any
        /// failure, including a null range, returns false instead of throwing.
        /// </summary>
        public static bool WriteFormula(Excel.Range range, string formula)
        {
            try
            {
                range.Formula = formula;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The address is resolved through Application.Range, so it refers to the active sheet
        /// unless it names one.
        /// </summary>
        public static string ReadFormula(string strAddress)
        {
            return ReadFormula(GetRange(strAddress));
        }

        public static bool WriteFormula(string strAddress, string formula)
        {
            return WriteFormula(GetRange(strAddress), formula);
        }

        public static string ReadFormula(CellAddress cellAddress)
        {
            return ReadFormula(cellAddress.Address);
        }

        public static bool WriteFormula(CellAddress cellAddress, string formula)
        {
            return WriteFormula(cellAddress.Address, formula);
        }

        public static string ReadFormula(IXLPosition position)
        {
            return ReadFormula(GetRange(position));
        }

        public static bool WriteFormula(IXLPosition position, string formula)
        {
            return WriteFormula(GetRange(position), formula);
        }

        public static string ReadFormula(XLPosition position)
        {
            return ReadFormula(GetRange(position));
        }

        public static bool WriteFormula(XLPosition position, string formula)
        {
            return WriteFormula(GetRange(position), formula);
        }

        /// <summary>
        /// With no application the null range throws inside the try, so the result is null.
        /// </summary>
        public static string ReadActiveCellFormula()
        {
            try
            {
                return GetActiveCellRange().Formula as string;
            }
            catch
            {
                return null;
            }
        }

        public static bool WriteActiveCellFormula(string formula)
        {
            try
            {
                GetActiveCellRange().Formula = formula;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Formula

        #region Calculate

        /// <summary>
        /// Application.Calculate recalculates all open workbooks; without an application nothing
        /// happens.
        /// </summary>
        public static void Calculate()
        {
            var application = ourApplication;
            application?.Calculate();
        }

        /// <summary>
        /// Processes pending Windows Forms messages on the calling thread, so the UI can update
        /// during long loops.
        /// </summary>
        public static void DoEvents()
        {
            Forms.Application.DoEvents();
        }

        #endregion Calculate

        #region Pause, Freeze

        /// <summary>
        /// Switches calculation to manual and restores the previous mode on Dispose.
        /// myShouldRestore becomes true only after the switch succeeds, so Dispose undoes only a
        /// change this object made. If calculation was already manual, or the application is
        /// missing, disposing does nothing.
        /// </summary>
        private class TPauseCalculations : IDisposable
        {
            private Excel.XlCalculation myRestoreValue;

            private bool myShouldRestore;

            public TPauseCalculations()
            {
                if (ourApplication == null) return;
                try
                {
                    myRestoreValue = ourApplication.Calculation;
                    if (myRestoreValue == Excel.XlCalculation.xlCalculationManual) return;
                    ourApplication.Calculation = Excel.XlCalculation.xlCalculationManual;
                    myShouldRestore = true;
                }
                catch
                {
                    myShouldRestore = false;
                }
            }

            public void Dispose()
            {
                if (!myShouldRestore) return;
                // The flag is cleared before the write, so a second Dispose does nothing. A failed
                // restore is ignored.
                myShouldRestore = false;
                try
                {
                    ourApplication.Calculation = myRestoreValue;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Meant for a using block, for example using (XLLink.PauseCalculations()) { ... }, so the
        /// mode is restored even if the body throws.
        /// </summary>
        public static IDisposable PauseCalculations()
        {
            return new TPauseCalculations();
        }

        /// <summary>
        /// Save runs before Clear, so Restore writes back the five settings that were in force
        /// before the freeze. Restore does not check a flag, so every Dispose writes those saved
        /// values again.
        /// </summary>
        private class TFreeze : IDisposable
        {
            public TFreeze()
            {
                Save();
                Clear();
            }

            public void Dispose()
            {
                Restore();
            }

            private bool myScreenUpdating;

            private Excel.XlCalculation myCalculation;

            private bool myEnableEvents;

            private bool myDisplayStatusBar;

            private bool myPrintComunication;

            private void Save()
            {
                myScreenUpdating = ourApplication.ScreenUpdating;
                myCalculation = ourApplication.Calculation;
                myEnableEvents = ourApplication.EnableEvents;
                myDisplayStatusBar = ourApplication.DisplayStatusBar;
                myPrintComunication = ourApplication.PrintCommunication;
            }

            private void Clear()
            {
                ourApplication.ScreenUpdating = false;
                ourApplication.Calculation = Excel.XlCalculation.xlCalculationManual;
                ourApplication.EnableEvents = false;
                ourApplication.DisplayStatusBar = false;
                ourApplication.PrintCommunication = false;
            }

            private void Restore()
            {
                ourApplication.ScreenUpdating = myScreenUpdating;
                ourApplication.Calculation = myCalculation;
                ourApplication.EnableEvents = myEnableEvents;
                ourApplication.DisplayStatusBar = myDisplayStatusBar;
                ourApplication.PrintCommunication = myPrintComunication;
            }
        }

        /// <summary>
        /// Each read builds a new TFreeze and changes Excel settings at once, so every read needs a
        /// matching Dispose, typically through a using statement.
        /// </summary>
        public static IDisposable Freeze
        {
            get { return new TFreeze(); }
        }

        #endregion Pause, Freeze

        #region Selection

        public class Selection
        {
            public static Excel.Range GetRange()
            {
                var application = ourApplication;
                // The selection can be a shape or chart; the as cast then gives null.
                return application?.Selection as Excel.Range;
            }

            public static Excel.Areas GetAreas()
            {
                var application = ourApplication;
                var selection = application?.Selection as Excel.Range;
                return selection.Areas;
            }

            /// <summary>
            /// Returns the raw Formula object: a string for one cell, or a 2D array for a
            /// multi-cell selection. Any failure gives null.
            /// </summary>
            public static object GetFormula()
            {
                try
                {
                    var range = GetRange();
                    return range.Formula;
                }
                catch
                {
                    return null;
                }
            }
        }

        #endregion Selection

        #region ActiveCell

        public class ActiveCell
        {
            public static Excel.Range GetRange()
            {
                var application = ourApplication;
                return application?.ActiveCell;
            }

            public static string GetFormula()
            {
                try
                {
                    var range = GetActiveCellRange();
                    return range.Formula as string;
                }
                catch
                {
                    return null;
                }
            }

            public static bool SetFormula(string formula)
            {
                try
                {
                    var range = GetActiveCellRange();
                    range.Formula = formula;
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// The setter discards the success flag from SetFormula, so a failed write is silent.
            /// </summary>
            public static string Formula
            {
                get { return GetFormula(); }
                set { SetFormula(value); }
            }
        }

        #endregion ActiveCell

        #region Evaluate

        public static object Evaluate(object name)
        {
            var application = ourApplication;

            // Without an application the value is null, and EvaluateRange passes it through
            // unchanged.
            var value = application?.Evaluate(name);

            return EvaluateRange(value);
        }

        public static object Evaluate(Excel.Worksheet worksheet, object name)
        {
            var value = worksheet?.Evaluate(name);

            return EvaluateRange(value);
        }

        /// <summary>
        /// Unwraps Range results until the value is no longer a Range. Range.Value gives a scalar
        /// or a 2D array, so the loop normally runs once. Example: A1 gives the cell's value, A1:C3
        /// a 3-by-3 array, and 2+3 (not a Range) is returned as is.
        /// </summary>
        public static object EvaluateRange(object value)
        {
            for (; ; )
            {
                var r = value as Excel.Range;
                if (r == null) break;
                value = r.Value;
            }

            return value;
        }

        /// <summary>
        /// Evaluates and then converts with SafeConvert. Example: 2+3 evaluates to the double 5,
        /// which becomes 5 as an int, but null as a DateTime, because ChangeType throws there.
        /// </summary>
        public static object EvaluateAs(object name, Type dstType)
        {
            var objSrc = Evaluate(name);

            var resultObject = SafeConvert(objSrc, dstType);

            return resultObject;
        }

        public static object EvaluateAs(Excel.Worksheet worksheet, object name, Type dstType)
        {
            var objSrc = Evaluate(worksheet, name);

            var resultObject = SafeConvert(objSrc, dstType);

            return resultObject;
        }

        #region SafeConvert

        /// <summary>
        /// Only an exact type match skips conversion; a derived type still goes through ChangeType.
        /// Convert.ChangeType without a format provider uses the current culture. Every conversion
        /// failure, including an array result, gives null, so null does not tell a failure apart
        /// from a null input.
        /// </summary>
        public static object SafeConvert(object srcValue, Type dstType)
        {
            if (srcValue == null)
                return null;

            if (srcValue.GetType() == dstType)
                return srcValue;

            try
            {
                var result = Convert.ChangeType(srcValue, dstType);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion SafeConvert

        #region RegionalSettings

        /// <summary>
        /// Always builds the pattern in month, day, year order, whatever order the locale uses.
        /// Example: month code m, day code d, year code y and separator / give mm/dd/yyyy. The
        /// result is an empty string when there is no application, and any exception is reported
        /// through DebugUtil and also gives an empty string.
        /// </summary>
        public static string GetRegionalDateFormat()
        {
            var format = "";

            var application = Application;
            try
            {
                if (application != null)
                {
                    // Each International item that comes back null becomes an empty string, so a
                    // missing item shortens the pattern instead of throwing.
                    string DateSeparator = application.International[Excel.XlApplicationInternational.xlDateSeparator]?.ToString() ?? "";
                    string DayCode = application.International[Excel.XlApplicationInternational.xlDayCode]?.ToString() ?? "";
                    string MonthCode = application.International[Excel.XlApplicationInternational.xlMonthCode]?.ToString() ?? "";
                    string YearCode = application.International[Excel.XlApplicationInternational.xlYearCode]?.ToString() ?? "";
                    format = MonthCode + MonthCode + DateSeparator + DayCode + DayCode + DateSeparator + YearCode + YearCode + YearCode + YearCode;
                }
            }
            catch (COMException ex)
            {
                DebugUtil.ReportException(ex);
            }
            catch(Exception ex)
            {
                DebugUtil.ReportException(ex);
            }

            return format;
        }

        public static string GetRegionalTimeFormat()
        {
            var format = "";

            var application = Application;
            try
            {
                if (application != null)
                {
                    string TimeSeparator = application.International[Excel.XlApplicationInternational.xlTimeSeparator]?.ToString() ?? "";
                    string HourCode = application.International[Excel.XlApplicationInternational.xlHourCode]?.ToString() ?? "";
                    string MinuteCode = application.International[Excel.XlApplicationInternational.xlMinuteCode]?.ToString() ?? "";
                    string SecondCode = application.International[Excel.XlApplicationInternational.xlSecondCode]?.ToString() ?? "";
                    // Example: hour code h, minute code m, second code s and separator : give
                    // hh:mm:ss. The order is fixed at hour, minute, second.
                    format = HourCode + HourCode + TimeSeparator + MinuteCode + MinuteCode + TimeSeparator + SecondCode + SecondCode;
                }
            }
            catch (COMException ex)
            {
                DebugUtil.ReportException(ex);
            }
            catch (Exception ex)
            {
                DebugUtil.ReportException(ex);
            }

            return format;
        }

        #endregion RegionalSettings

        #endregion Evaluate
    }
}
