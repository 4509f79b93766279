using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using XL.Core.Interfaces;
using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Core
{
    /// <summary>
    /// Holds one Excel COM object and releases it on Dispose, so callers can scope Excel objects with
    /// using. IsNull: no object was there to wrap.
    /// </summary>
    public abstract class XLBase<T> : IDisposable where T : class
    {
        protected XLBase(T com)
        {
            Com = com;
        }

        public T Com { get; private set; }
        /// <summary>The object's name in Excel (a workbook's or a sheet's); null for others.</summary>
        public virtual string Name => null;
        public bool IsNull => Com == null;
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            if (Com != null && Marshal.IsComObject(Com))
                Marshal.ReleaseComObject(Com);
            Com = null;
        }

        protected static TWrapper Wrap<TCom, TWrapper>(object com, Func<TCom, TWrapper> wrap) where TCom : class where TWrapper : class
            => com is TCom c ? wrap(c) : null;
    }

    /// <summary>Values read from a range: Excel's 1-based array seen from 0.</summary>
    internal class XLMatrix : IMatrix<object>
    {
        private readonly object[,] myValues;

        public XLMatrix(object value)
        {
            myValues = value as object[,] ?? new object[,] { { value } };
        }

        public object this[int row, int column] => myValues[row + myValues.GetLowerBound(0), column + myValues.GetLowerBound(1)];
        public int GetLength(int dimension) => myValues.GetLength(dimension);
    }

    public class Font
    {
        private readonly Excel.Font myFont;

        public Font(Excel.Font font)
        {
            myFont = font;
        }

        public bool IsBold { get => myFont.Bold is bool b && b; set => myFont.Bold = value; }
        public bool IsItalic { get => myFont.Italic is bool b && b; set => myFont.Italic = value; }
        public Excel.XlUnderlineStyle UnderlineStyle
        {
            get => myFont.Underline is int u ? (Excel.XlUnderlineStyle)u : default;
            set => myFont.Underline = value;
        }
    }

    public class Range : XLBase<Excel.Range>
    {
        public Range(Excel.Range com) : base(com) { }

        public CellAddressRange Address => new CellAddressRange(Com.get_Address(false, false, Excel.XlReferenceStyle.xlA1));
        public object Value => Com.Value2;
        public object Formula { get => Com.Formula; set => Com.Formula = value; }
        public Font Font => new Font(Com.Font);
        public object NumberFormat { get => Com.NumberFormat; set => Com.NumberFormat = value; }
        public object NumberFormatLocal { get => Com.NumberFormatLocal; set => Com.NumberFormatLocal = value; }
        public Excel.XlHAlign HorizontalAlignment { get => (Excel.XlHAlign)Convert.ToInt32(Com.HorizontalAlignment); set => Com.HorizontalAlignment = value; }
        public Excel.XlVAlign VerticalAlignment { get => (Excel.XlVAlign)Convert.ToInt32(Com.VerticalAlignment); set => Com.VerticalAlignment = value; }
        public bool IsMerged => Com.MergeCells is bool b && b;

        public IMatrix<object> ReadValues() => new XLMatrix(Com.Value2);

        public bool WriteValues(object[,] values)
        {
            Com.Value2 = values;
            return true;
        }

        public bool WriteFormulas(object[,] formulas)
        {
            Com.Formula = formulas;
            return true;
        }

        public void Clear() => Com.Clear();
        /// <summary>Excel's Merge and UnMerge return nothing; true says the call went through.</summary>
        public bool Merge()
        {
            Com.Merge();
            return true;
        }

        public bool UnMerge()
        {
            Com.UnMerge();
            return true;
        }

        public Range Find(object what, object after, Excel.XlFindLookIn lookIn, Excel.XlLookAt lookAt, Excel.XlSearchOrder searchOrder,
            Excel.XlSearchDirection searchDirection, bool matchCase, bool matchByte, object searchFormat)
            => Wrap<Excel.Range, Range>(Com.Find(what, after is Range r ? r.Com : after, lookIn, lookAt, searchOrder, searchDirection, matchCase, matchByte, searchFormat), c => new Range(c));

        public Range FindNext(Range after) => Wrap<Excel.Range, Range>(Com.FindNext(after?.Com), c => new Range(c));

        internal IEnumerable<object> Values() => Com.Value2 is object[,] a ? a.Cast<object>() : new[] { Com.Value2 };
    }

    public class Worksheet : XLBase<Excel.Worksheet>
    {
        public Worksheet(Excel.Worksheet com) : base(com) { }

        public override string Name => Com.Name;

        /// <summary>The values of the cells in <paramref name="range"/>, row by row.</summary>
        public IEnumerable<object> this[CellAddressRange range]
        {
            get
            {
                using (var r = GetRange(range.From, range.To))
                    return r.Values().ToList();
            }
        }

        public IEnumerable<object> this[string from, string to] => this[new CellAddressRange(new CellAddress(from), new CellAddress(to))];

        public Range GetCell(CellAddress cell) => new Range(Com.get_Range(cell.Address));
        public Range GetCell(string cell) => GetCell(new CellAddress(cell));
        public Range GetRange(CellAddress from, CellAddress to) => new Range(Com.get_Range(from.Address, to.Address));
        public XLGeneric Evaluate(string expression) => new XLGeneric(Com.Evaluate(expression));

        /// <summary>
        /// The merged area holding <paramref name="cell"/> (the cell alone if it is not merged), with its size:
        /// rows first, then columns (XLUtility.GetParamsFromExcel steps across a header row by the second).
        /// </summary>
        public Range GetMergedArea(CellAddress cell, out int rowsCount, out int columnsCount)
        {
            var area = Com.get_Range(cell.Address).MergeArea;
            columnsCount = area.Columns.Count;
            rowsCount = area.Rows.Count;
            return new Range(area);
        }

        /// <summary>The cells of the used range whose formula contains <paramref name="text"/>.</summary>
        public IEnumerable<Range> Search(string text)
        {
            var used = Com.UsedRange;
            var first = used.Find(text, Type.Missing, Excel.XlFindLookIn.xlFormulas, Excel.XlLookAt.xlPart,
                Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false, false, Type.Missing);
            if (first == null)
                yield break;
            var firstAddress = first.get_Address(false, false, Excel.XlReferenceStyle.xlA1);
            var cur = first;
            do
            {
                yield return new Range(cur);
                cur = used.FindNext(cur);
            }
            while (cur != null && cur.get_Address(false, false, Excel.XlReferenceStyle.xlA1) != firstAddress);
        }
    }

    public class Worksheets : XLBase<Excel.Sheets>
    {
        public Worksheets(Excel.Sheets com) : base(com) { }

        public IEnumerable<Worksheet> Items => Com.Cast<object>().OfType<Excel.Worksheet>().Select(it => new Worksheet(it)).ToList();

        /// <summary>The sheet named <paramref name="name"/> (Excel compares names without case), or null.</summary>
        public Worksheet Find(string name) => Items.FirstOrDefault(it => string.Equals(it.Name, name, StringComparison.OrdinalIgnoreCase));

        public Worksheet this[string name] => Find(name);
    }

    public class Workbook : XLBase<Excel.Workbook>
    {
        public Workbook(Excel.Workbook com) : base(com) { }

        public override string Name => Com.Name;
        public Worksheets Worksheets => new Worksheets(Com.Worksheets);
        public Worksheet ActiveWorksheet => Wrap<Excel.Worksheet, Worksheet>(Com.ActiveSheet, c => new Worksheet(c));
        public void Activate() => Com.Activate();
    }

    public class Workbooks : IEnumerable<Workbook>
    {
        private readonly Excel.Application myApplication;

        public Workbooks(Excel.Application application)
        {
            myApplication = application;
        }

        public Workbook Find(string name) => this.FirstOrDefault(it => string.Equals(it.Name, name, StringComparison.OrdinalIgnoreCase));
        public Workbook this[string name] => Find(name);
        /// <summary>The workbook at <paramref name="index"/>, counted from 1 as Excel does.</summary>
        public Workbook this[int index] => this.Skip(index - 1).FirstOrDefault();

        public IEnumerator<Workbook> GetEnumerator()
        {
            if (myApplication == null)
                yield break;
            dynamic books = myApplication.Workbooks;
            int count = books.Count;
            for (int i = 1; i <= count; i++)
                yield return new Workbook((Excel.Workbook)books[i]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A value of unknown type from Excel: a range, a number, a text ...</summary>
    public class XLGeneric : IDisposable
    {
        public XLGeneric(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public bool IsTypeOf<T>() => Value is T;
        public T AsTypeOf<T>() => Value is T t ? t : default;
        public Range AsRange() => Value is Excel.Range r ? new Range(r) : null;
        public override string ToString() => Value?.ToString();

        public void Dispose()
        {
            if (Value != null && Marshal.IsComObject(Value))
                Marshal.ReleaseComObject(Value);
            Value = null;
        }
    }

    /// <summary>The Excel application as the blocks and writers use it.</summary>
    public class XLApplication
    {
        public XLApplication(Excel.Application com)
        {
            Com = com;
        }

        public Excel.Application Com { get; }
        public Range ActiveCell => Wrap(Com.ActiveCell);
        public Workbook ActiveWorkbook => Com.ActiveWorkbook is Excel.Workbook wb ? new Workbook(wb) : null;
        public Worksheet ActiveWorksheet => Com.ActiveSheet is Excel.Worksheet ws ? new Worksheet(ws) : null;
        /// <summary>Excel's active window (with WindowState).</summary>
        public dynamic ActiveWindow => Com.ActiveWindow;
        public XLGeneric Selection => new XLGeneric(Com.Selection);
        public Excel.XlCutCopyMode CutCopyMode { get => Com.CutCopyMode; set => Com.CutCopyMode = value; }
        public Excel.XlWindowState WindowState { get => (Excel.XlWindowState)Com.WindowState; set => Com.WindowState = value; }
        public Workbooks Workbooks => new Workbooks(Com);

        /// <summary>Excel's InputBox (Type 8 asks for a range).</summary>
        public XLGeneric ShowInputBox(string prompt, string title, object defaultValue, object left, object top, object helpFile, object helpContextID, object type)
            => new XLGeneric(Com.InputBox(prompt, title, defaultValue, left, top, helpFile, helpContextID, type));

        private static Range Wrap(Excel.Range range) => range == null ? null : new Range(range);
    }

    /// <summary>
    /// The Excel application the block writers work in: the one given, else the one XL.Common's
    /// XLLink holds.
    /// </summary>
    public class XLContext : IDisposable
    {
        private readonly Excel.Application myApplication;

        public XLContext()
        {
        }

        public XLContext(Excel.Application application)
        {
            myApplication = application;
        }

        protected Excel.Application Application => myApplication ?? XL.Common.XLLink.Application;

        public XLApplication ActiveApplication => Application == null ? null : new XLApplication(Application);

        /// <summary>
        /// Every running Excel application: those whose workbooks the running object table lists.
        /// </summary>
        public IEnumerable<XLApplication> Applications
        {
            get
            {
                var result = new List<XLApplication>();
                if (GetRunningObjectTable(0, out var rot) != 0)
                    return result;
                rot.EnumRunning(out var monikers);
                var found = new HashSet<int>();
                var one = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
                while (monikers.Next(1, one, IntPtr.Zero) == 0)
                {
                    if (rot.GetObject(one[0], out var obj) == 0 && obj is Excel.Workbook wb && wb.Application is Excel.Application app && found.Add(app.Hwnd))
                        result.Add(new XLApplication(app));
                }
                return result;
            }
        }

        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(int reserved, out System.Runtime.InteropServices.ComTypes.IRunningObjectTable rot);
        public Workbooks Workbooks => new Workbooks(Application);
        public Worksheets Worksheets => Application?.ActiveWorkbook is Excel.Workbook wb ? new Worksheets(wb.Worksheets) : null;

        /// <summary>The active worksheet.</summary>
        public Worksheet GetWorksheetAtOrActive() => ActiveApplication?.ActiveWorksheet;

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
