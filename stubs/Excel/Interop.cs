// Stand-in for Microsoft.Office.Interop.Excel (the Excel primary interop assembly; Excel is the host, no
// registry serves it). Only the types and members the back end calls, beyond those src/Microsoft/Office/Interop/Excel/ declares
// themselves (Workbooks, Window, XlWindowState, IRtdServer, IRTDUpdateEvent). Excel implements these
// interfaces at run time; the GUIDs are Excel's own. Members whose type is one of the declarations in the
// back end (Workbooks, Window, XlWindowState) are typed dynamic here, as this assembly cannot name those.
// C# source cannot declare COM indexed properties, so those (Range[...], International[...], Offset[...],
// Resize[...]) are properties returning an IndexedProperty.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>A COM indexed property: <c>owner.Name[index1, index2]</c>.</summary>
    public interface IndexedProperty<TValue>
    {
        TValue this[object Index1, object Index2 = null] { get; }
    }

    [ComImport, Guid("000208D5-0000-0000-C000-000000000046")]
    public interface Application
    {
        Range ActiveCell { get; }
        Workbook ActiveWorkbook { get; }
        /// <summary>Excel's Window (declared in the back end).</summary>
        dynamic ActiveWindow { get; }
        /// <summary>Excel's Workbooks (declared in the back end).</summary>
        dynamic Workbooks { get; }
        /// <summary>Excel's XlWindowState (declared in the back end).</summary>
        dynamic WindowState { get; set; }
        object Selection { get; }
        object ActiveSheet { get; }
        IndexedProperty<Range> Range { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        IndexedProperty<object> International { get; }
        RTD RTD { get; }
        XlCalculation Calculation { get; set; }
        XlCutCopyMode CutCopyMode { get; set; }
        bool ScreenUpdating { get; set; }
        bool EnableEvents { get; set; }
        bool DisplayStatusBar { get; set; }
        bool PrintCommunication { get; set; }
        bool Interactive { get; set; }
        int Hwnd { get; }
        void Calculate();
        object Evaluate(object Name);
        object InputBox(string Prompt, object Title, object Default, object Left, object Top, object HelpFile, object HelpContextID, object Type);
    }

    [ComImport, Guid("000208DA-0000-0000-C000-000000000046")]
    public interface Workbook
    {
        Application Application { get; }
        string Name { get; }
        object ActiveSheet { get; }
        Sheets Worksheets { get; }
        void Activate();
    }

    [ComImport, Guid("000208D8-0000-0000-C000-000000000046")]
    public interface Worksheet
    {
        string Name { get; }
        Range UsedRange { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        object Evaluate(object Name);
    }

    [ComImport, Guid("000208D7-0000-0000-C000-000000000046")]
    public interface Sheets : IEnumerable
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    [ComImport, Guid("000208B1-0000-0000-C000-000000000046")]
    public interface Worksheets : IEnumerable
    {
        object this[object Index] { get; }
    }

    [ComImport, Guid("00020846-0000-0000-C000-000000000046")]
    public interface Range : IEnumerable
    {
        int Row { get; }
        int Column { get; }
        int Count { get; }
        Range Rows { get; }
        Range Columns { get; }
        Areas Areas { get; }
        Range MergeArea { get; }
        object MergeCells { get; set; }
        Font Font { get; }
        object Formula { get; set; }
        object FormulaArray { get; set; }
        object Value { get; set; }
        object Value2 { get; set; }
        object NumberFormat { get; set; }
        object NumberFormatLocal { get; set; }
        object HorizontalAlignment { get; set; }
        object VerticalAlignment { get; set; }
        IndexedProperty<Range> Offset { get; }
        IndexedProperty<Range> Resize { get; }
        string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle);
        object AutoFill(Range Destination, XlAutoFillType Type = XlAutoFillType.xlFillDefault);
        object AutoFit();
        object Calculate();
        object Clear();
        object ClearFormats();
        void Merge(object Across = null);
        void UnMerge();
        Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat);
        Range FindNext(object After);
    }

    [ComImport, Guid("00024430-0000-0000-C000-000000000046")]
    public interface Areas : IEnumerable
    {
    }

    [ComImport, Guid("0002084D-0000-0000-C000-000000000046")]
    public interface Font
    {
        object Bold { get; set; }
        object Italic { get; set; }
        object Underline { get; set; }
    }

    [ComImport, Guid("000244A5-0000-0000-C000-000000000046")]
    public interface RTD
    {
        int ThrottleInterval { get; set; }
    }

    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135,
        xlCalculationSemiautomatic = 2
    }

    public enum XlCutCopyMode
    {
        xlCopy = 1,
        xlCut = 2
    }

    public enum XlAutoFillType
    {
        xlFillDefault = 0,
        xlFillCopy = 1,
        xlFillSeries = 2
    }

    public enum XlReferenceStyle
    {
        xlA1 = 1,
        xlR1C1 = -4150
    }

    public enum XlHAlign
    {
        xlHAlignGeneral = 1,
        xlHAlignLeft = -4131,
        xlHAlignCenter = -4108,
        xlHAlignRight = -4152
    }

    public enum XlVAlign
    {
        xlVAlignTop = -4160,
        xlVAlignCenter = -4108,
        xlVAlignBottom = -4107
    }

    public enum XlUnderlineStyle
    {
        xlUnderlineStyleNone = -4142,
        xlUnderlineStyleSingle = 2,
        xlUnderlineStyleDouble = -4119
    }

    public enum XlApplicationInternational
    {
        xlDateSeparator = 17,
        xlTimeSeparator = 18,
        xlYearCode = 19,
        xlMonthCode = 20,
        xlDayCode = 21,
        xlHourCode = 22,
        xlMinuteCode = 23,
        xlSecondCode = 24
    }

    public enum XlFindLookIn
    {
        xlFormulas = -4123,
        xlValues = -4163
    }

    public enum XlLookAt
    {
        xlWhole = 1,
        xlPart = 2
    }

    public enum XlSearchOrder
    {
        xlByRows = 1,
        xlByColumns = 2
    }

    public enum XlSearchDirection
    {
        xlNext = 1,
        xlPrevious = 2
    }
}
