// Stand-in for ExcelDna.Integration (the Excel-DNA add-in runtime inside the Excel host; the back end
// references the host's copy, no registry package is used). Only what the worksheet functions (RENNEZA) call:
// the registration attributes, the C API gateway XlCall, ExcelReference and the marker values Excel
// hands to functions. The C API calls go to XlCall.Host, which whoever plays Excel sets; with none set
// XlCall and ExcelReference.GetValue fail with XlCallException, as Excel-DNA does when no Excel is there.
using System;

namespace ExcelDna.Integration
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name;
        public string Description;
        public bool IsMacroType;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Description;
        public bool AllowReference;

        public ExcelArgumentAttribute(string description) { Description = description; }
    }

    /// <summary>An empty cell passed to a function.</summary>
    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();
        private ExcelEmpty() { }
    }

    /// <summary>An argument the caller left out.</summary>
    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();
        private ExcelMissing() { }
    }

    /// <summary>Excel's error values (the C API codes).</summary>
    public enum ExcelError
    {
        ExcelErrorNA = 42
    }

    public class XlCallException : Exception
    {
        public XlCallException(string message) : base(message) { }
    }

    /// <summary>A rectangle of cells on one sheet; rows and columns count from 0.</summary>
    public class ExcelReference
    {
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast, IntPtr sheetId)
        {
            RowFirst = rowFirst;
            RowLast = rowLast;
            ColumnFirst = columnFirst;
            ColumnLast = columnLast;
            SheetId = sheetId;
        }

        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public IntPtr SheetId { get; }

        /// <summary>The cells' value(s), read through the C API (xlCoerce).</summary>
        public object GetValue() => XlCall.Excel(XlCall.xlCoerce, this);
    }

    /// <summary>The Excel C API gateway (Excel4/Excel12) and the function numbers the code uses.</summary>
    public static class XlCall
    {
        public const int xlCoerce = 2 | xlSpecial;
        public const int xlSheetNm = 5 | xlSpecial;
        public const int xlfCaller = 89;
        public const int xlfTextref = 147;
        public const int xlfGetCell = 185;
        public const int xlfRtd = 379;
        public const int xlIntl = 0x2000;
        private const int xlSpecial = 0x4000;

        /// <summary>The Excel host's C API: answers a function number and its arguments.</summary>
        public static Func<int, object[], object> Host;

        /// <summary>Calls the C API function <paramref name="xlFunction"/> in the Excel host.</summary>
        public static object Excel(int xlFunction, params object[] parameters)
        {
            if (Host == null)
                throw new XlCallException("No Excel host: the C API function " + xlFunction + " cannot be called.");
            return Host(xlFunction, parameters);
        }

        /// <summary>The RTD worksheet function: =RTD(progId, server, topics...).</summary>
        public static object RTD(string progId, string server, params string[] topics)
        {
            var args = new object[2 + (topics?.Length ?? 0)];
            args[0] = progId;
            args[1] = server;
            topics?.CopyTo(args, 2);
            return Excel(xlfRtd, args);
        }
    }
}
