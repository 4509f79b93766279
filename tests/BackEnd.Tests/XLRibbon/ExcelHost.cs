using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using XL.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace BackEnd.Tests.XLRibbon
{
    /// <summary>
    /// The host's part in the Excel jobs: an Excel application with one workbook of one sheet, its cells
    /// kept in memory (what is written to a cell: a value, or a formula's "=..." text). Members that the
    /// paths under test do not touch throw, so a new call shows up at once.
    /// </summary>
    internal class ExcelHost
    {
        public readonly Dictionary<(int Row, int Col), object> Cells = new Dictionary<(int, int), object>();
        public readonly List<CellAddressRange> Merged = new List<CellAddressRange>();
        public readonly List<string> Calls = new List<string>();
        public CellAddress ActiveCell = new CellAddress(1, 1);
        public readonly Excel.Application Application;
        private readonly Excel.Workbook myBook;
        private readonly Excel.Worksheet mySheet;

        public ExcelHost()
        {
            Application = Com<Excel.Application>.Make(applicationCall);
            mySheet = Com<Excel.Worksheet>.Make(sheetCall);
            myBook = Com<Excel.Workbook>.Make((m, a) =>
                m == "get_Name" ? "Book1" : m == "get_ActiveSheet" ? mySheet : m == "get_Application" ? (object)Application : unknown(m));
        }

        /// <summary>
        /// Makes the test process count as Excel's (both checks read the process name once) until the
        /// result is disposed: the writers then commit their blocks to this host's cells.
        /// </summary>
        public static IDisposable ActAsExcelProcess()
        {
            var flags = new[]
            {
                typeof(XL.Common.Helpers).GetField("ourIsInExcelProcess", BindingFlags.Static | BindingFlags.NonPublic),
                typeof(CU.Core.CoreXLUtil).GetField("ourIsInExcelProcess", BindingFlags.Static | BindingFlags.NonPublic),
            };
            var old = flags.Select(f => f.GetValue(null)).ToArray();
            foreach (var f in flags)
                f.SetValue(null, true);
            return new Restore(() =>
            {
                for (int i = 0; i < flags.Length; i++)
                    flags[i].SetValue(null, old[i]);
            });
        }

        private class Restore : IDisposable
        {
            private readonly Action myAction;
            public Restore(Action action) { myAction = action; }
            public void Dispose() => myAction();
        }

        public object this[string cell] => Cells.TryGetValue(key(new CellAddress(cell)), out var v) ? v : null;

        private static (int, int) key(CellAddress a) => (a.RowIndex, a.ColumnIndex);

        private object applicationCall(string m, object[] a)
        {
            Calls.Add(m);
            switch (m)
            {
                case "get_ActiveWorkbook": return myBook;
                case "get_ActiveSheet": return mySheet;
                case "get_ActiveCell": return range(new CellAddressRange(ActiveCell, ActiveCell));
                case "get_International": return Com<Excel.IndexedProperty<object>>.Make((n, b) => international((Excel.XlApplicationInternational)b[0]));
                case "get_Interactive": return true;
                case "set_Interactive": return null;
                default: return unknown(m);
            }
        }

        /// <summary>Excel's regional settings, as an English (US) Excel gives them.</summary>
        private static object international(Excel.XlApplicationInternational item)
        {
            switch (item)
            {
                case Excel.XlApplicationInternational.xlDateSeparator: return "/";
                case Excel.XlApplicationInternational.xlTimeSeparator: return ":";
                case Excel.XlApplicationInternational.xlYearCode: return "y";
                case Excel.XlApplicationInternational.xlMonthCode: return "m";
                case Excel.XlApplicationInternational.xlDayCode: return "d";
                case Excel.XlApplicationInternational.xlHourCode: return "h";
                case Excel.XlApplicationInternational.xlMinuteCode: return "m";
                default: return "s";
            }
        }

        private object sheetCall(string m, object[] a)
        {
            switch (m)
            {
                case "get_Name": return "Sheet1";
                case "get_Range": return range(a[1] == null ? new CellAddressRange((string)a[0]) : new CellAddressRange((string)a[0], (string)a[1]));
                case "get_UsedRange":
                    return range(new CellAddressRange(new CellAddress(1, 1), new CellAddress(Math.Max(1, Cells.Keys.Max(k => k.Row)), Math.Max(1, Cells.Keys.Max(k => k.Col)))));
                case "Evaluate": return evaluate((string)a[0]);
                default: return unknown(m);
            }
        }

        /// <summary>Excel's Evaluate of an argument text: a quoted text, a number, or a reference.</summary>
        private object evaluate(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d))
                return d;
            var r = new CellAddressRange(text);
            return r.IsValid ? range(r) : (object)(-2146826259); // #NAME?
        }

        private Excel.Range range(CellAddressRange r)
        {
            Excel.Range self = null;
            self = Com<Excel.Range>.Make((m, a) =>
            {
                switch (m)
                {
                    case "get_Row": return r.From.RowIndex;
                    case "get_Column": return r.From.ColumnIndex;
                    case "get_Count": return r.RowSpan * r.ColSpan;
                    case "get_Rows": return range(new CellAddressRange(r.From, new CellAddress(r.To.RowIndex, r.From.ColumnIndex)));
                    case "get_Columns": return range(new CellAddressRange(r.From, new CellAddress(r.From.RowIndex, r.To.ColumnIndex)));
                    case "get_Address": return r.Address;
                    case "get_Formula":
                    case "get_Value2":
                    case "get_Value": return read(r);
                    case "set_Formula":
                    case "set_Value2":
                    case "set_Value": write(r, a[0]); return null;
                    case "get_MergeCells": return Merged.Any(x => x.From.Address == r.From.Address && x.To.Address == r.To.Address);
                    case "get_MergeArea": return range(Merged.FirstOrDefault(x => inside(x, r.From)) ?? new CellAddressRange(r.From, r.From));
                    case "Merge": Merged.RemoveAll(x => inside(r, x.From)); Merged.Add(r); return null;
                    case "UnMerge": Merged.RemoveAll(x => inside(r, x.From)); return null;
                    case "Clear": foreach (var k in Cells.Keys.Where(k => inside(r, new CellAddress(k.Row, k.Col))).ToList()) Cells.Remove(k); return null;
                    case "Calculate": Calls.Add("Calculate " + r.Address); return null;
                    case "GetEnumerator": return cells(r).Select(c => range(new CellAddressRange(c, c))).ToList().GetEnumerator();
                    case "get_Font": return Com<Excel.Font>.Make((n, b) => null);
                    case "get_NumberFormat":
                    case "get_NumberFormatLocal": return "General";
                    default:
                        // Formats (number format, alignment) are kept by Excel, not by this host.
                        if (m.StartsWith("set_") || m == "AutoFit" || m == "ClearFormats")
                            return null;
                        return unknown(m);
                }
            });
            return self;
        }

        private static bool inside(CellAddressRange r, CellAddress c) =>
            c.RowIndex >= r.From.RowIndex && c.RowIndex <= r.To.RowIndex && c.ColumnIndex >= r.From.ColumnIndex && c.ColumnIndex <= r.To.ColumnIndex;

        private static IEnumerable<CellAddress> cells(CellAddressRange r)
        {
            for (int i = r.From.RowIndex; i <= r.To.RowIndex; i++)
                for (int j = r.From.ColumnIndex; j <= r.To.ColumnIndex; j++)
                    yield return new CellAddress(i, j);
        }

        /// <summary>A single cell gives its content; a block gives Excel's 1-based array.</summary>
        private object read(CellAddressRange r)
        {
            if (r.RowSpan == 1 && r.ColSpan == 1)
                return this[r.From.Address];
            var a = (object[,])Array.CreateInstance(typeof(object), new[] { r.RowSpan, r.ColSpan }, new[] { 1, 1 });
            foreach (var c in cells(r))
                a[c.RowIndex - r.From.RowIndex + 1, c.ColumnIndex - r.From.ColumnIndex + 1] = this[c.Address];
            return a;
        }

        private void write(CellAddressRange r, object value)
        {
            foreach (var c in cells(r))
            {
                var v = value is object[,] a ? a[c.RowIndex - r.From.RowIndex + a.GetLowerBound(0), c.ColumnIndex - r.From.ColumnIndex + a.GetLowerBound(1)] : value;
                if (v == null || v as string == "")
                    Cells.Remove(key(c));
                else
                    Cells[key(c)] = v;
            }
        }

        private static object unknown(string member) => throw new NotSupportedException("The Excel host does not know " + member);

        /// <summary>An Excel COM object: each call goes to the host's handler by member name.</summary>
        private class Com<T> : RealProxy
        {
            private readonly Func<string, object[], object> myCall;

            private Com(Func<string, object[], object> call) : base(typeof(T)) { myCall = call; }

            public static T Make(Func<string, object[], object> call) => (T)new Com<T>(call).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    return new ReturnMessage(myCall(call.MethodName, call.InArgs), null, 0, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
            }
        }
    }
}
