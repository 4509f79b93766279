/*
 * Private demo routines that drive XLLink and XLLinkRange against the live Excel application: they
 * write formulas to the active cell, the selection and fixed ranges, evaluate expressions, and
 * fill a block with values. Execute is the only public entry that runs any of them, and it calls
 * only deleteAndRestoreFormula, which calls XLLinkRange.RecreateWorkbookFormulas. Every routine
 * needs XLLink to hold an application first.
 */
using CU.Core;
using CU.Core.Test;
using DORLABEX.Base;

namespace XL.Common
{
    public class XLLinkUnitTest
    {
        private static void setActiveCellFormula(string formula)
        {
            XLLink.ActiveCell.Formula = formula;
        }

        private static void setActiveCellFormulas(XLEasyMatrix formulas)
        {
            XLLink.GetActiveCellRange().Formula = formulas.Matrix;
        }

        private static string getActiveCellFormula()
        {
            return XLLink.ActiveCell.Formula;
        }

        private static void setSelectionFormula(string formula)
        {
            XLLink.GetSelectionRange().Formula = formula;
        }

        private static XLEasyMatrix getSelectionFormulas()
        {
            // Selection.GetFormula gives null on any failure, and that null is what reaches
            // XLEasyMatrix.
            return new XLEasyMatrix(XLLink.Selection.GetFormula());
        }

        private static void setSelectionFormulas(XLEasyMatrix formulas)
        {
            XLLink.GetSelectionRange().Formula = formulas.Matrix;
        }

        private static void setFormula(string strRange, string strFormula)
        {
            var range = XLLink.GetRange(strRange);
        }

        private static void demoSetFormulas()
        {
            XLEasyMatrixBuilder matrixBuilder = new XLEasyMatrixBuilder();
            // Builder cells are zero-based; these two set diagonal cells before the data is
            // written into the current selection and read back.
            matrixBuilder.SetCell(0, 0, "=0+0");
            matrixBuilder.SetCell(2, 2, "=2+2");
            setSelectionFormulas(matrixBuilder.GetData());

            var xlMatrix = getSelectionFormulas();
        }

        private static void demoSetFormula()
        {
            string range = "A1:B5";
            string formula = "=2+3";
            // One formula string written to A1:B5 goes into all ten cells of that block on the
            // active sheet.
            XLLink.WriteFormula(XLLink.GetRange(range), formula);
        }

        private static void demoEvaluate()
        {
            string[] strings = { "2+3", "TODAY()-5", "EDATE(EDATE(TODAY(), 5), 5)", "A1", "A1:C3" };

            var objects = new object[strings.Length];
            for (int i = 0; i < strings.Length; i++)
                objects[i] = XLLink.Evaluate(strings[i]);

            // The whole string array is passed as the single name argument to
            // Application.Evaluate.
            var strings2 = XLLink.Evaluate(strings);
        }

        private static void demoSetValues()
        {
            string cellAddress = "A1";
            var values = new CU.Core.CoreMatrix<object>();
            // Fills 5 rows by 4 columns with r + c; for example, row 2, column 3 holds 5.
            for (int r = 0; r < 5; ++r)
                for (int c = 0; c < 4; ++c)
                    values.SetCell(r, c, r + c);

            // The block is anchored at A1 and sized from the matrix's row and column counts, so
            // its shape matches the data being written.
            XLLinkRange range = new XLLinkRange(new XLEasyBlock(new XLEasyCell(cellAddress), values.NRows, values.NCols));
            range.Value = values.GetXLValue();
        }

        private static void deleteAndRestoreFormula()
        {
            XLLinkRange.RecreateWorkbookFormulas();
        }

        public static void Log(string s)
        {
        }

        /// <summary>
        /// A using statement accepts a null resource and skips Dispose, so callers can wrap code in
        /// this block even though nothing is returned.
        /// </summary>
        public static System.IDisposable GetLogBlock()
        {
            return null;
        }

        public static void Execute()
        {
            deleteAndRestoreFormula();
        }
    }
}
