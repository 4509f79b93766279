using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Common
{
    /// <summary>
    /// Recalculates the cells of a scope, so the worksheet functions in it ask their RTD topics for
    /// the current values again.
    /// </summary>
    public static class XLRtdRefresh
    {
        public static void RefreshWorkbook()
        {
            foreach (var range in XLLink.GetUsedRangeArray())
                calculate(range);
        }

        public static void RefreshWorksheet() => calculate(XLLink.GetUsedRange());

        public static void RefreshSelection() => calculate(XLLink.GetSelectionRange());

        private static void calculate(Excel.Range range)
        {
            if (range == null)
                return;
            range.Calculate();
            XLLink.Release(range);
        }
    }
}
