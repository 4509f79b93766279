/*
 * Wraps a single Excel interop Range COM object so callers can locate, move, resize, read and
 * format cells without handling the COM reference directly. Static factories get ranges from the
 * application (active cell, selection, used ranges) through XLLink. The many Set overloads turn A1
 * addresses, row/column numbers and the XLEasy cell and block types into a string or Range, and
 * all of them end in Set(Range). That one method owns the rule for the single field: the
 * previously wrapped COM object is released before a new one is stored, so a wrapper holds at most
 * one reference, and callers must call Release or Dispose when done. Most data and formatting
 * members pass straight through to the wrapped Range and need a non-empty wrapper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using CU;
using XL.Common.Interfaces;

namespace XL.Common
{
    public class XLLinkRange : IDisposable
    {
        /// <summary>
        /// Excel COM объект
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range myComRange;

        public static Microsoft.Office.Interop.Excel.Application Application => XLLink.Application;

        /// <summary>
        /// Активная ячейка
        /// </summary>
        /// <returns></returns>
        public static XLLinkRange GetActiveCell()
        {
            // Without an application the fallback resolves "A1" through Application?.get_Range, so
            // it yields an empty wrapper whenever Application is null.
            if (!XLLink.HasApplication)
                return getDefaultActiveCell();
            return getXLActiveCell();
        }
        
        /// <summary>
        /// Выделенная область
        /// </summary>
        /// <returns></returns>
        public static XLLinkRange GetSelection()
        {
            // The selection is not always cells (for example a chart or shape); the "as" cast then
            // gives null and the result is an empty wrapper rather than an exception.
            return new XLLinkRange(Application?.Selection as Microsoft.Office.Interop.Excel.Range);
        }

        /// <summary>
        /// Используемый диапазон ячеек
        /// </summary>
        /// <returns></returns>
        public static XLLinkRange GetUsedRange()
        {
            return new XLLinkRange(XLLink.GetUsedRange());
        }

        /// <summary>
        /// Массив занятых диапазонов
        /// </summary>
        /// <returns></returns>
        public static XLLinkRange[] GetUsedRangeArray()
        {
            XLLink.GetWorksheetNameArray();
            List<XLLinkRange> resultList = new List<XLLinkRange>();
            // A null result from XLLink gives an empty array, not null, so callers can iterate
            // without a check.
            Microsoft.Office.Interop.Excel.Range[] usedRanges = XLLink.GetUsedRangeArray();
            if (usedRanges != null)
            {
                foreach (Microsoft.Office.Interop.Excel.Range rng in usedRanges)
                    resultList.Add(new XLLinkRange(rng));
            }
            return resultList.ToArray();
        }
        
        /// <summary>
        /// Восстановление формул для всех занятых ячеек
        /// </summary>
        public static void RecreateWorkbookFormulas()
        {
            XLLinkRange[] arrayOfXLRanges = GetUsedRangeArray();
            // Every range is rewritten first and all are released in a second pass afterwards, so
            // each wrapper stays live for the whole rewrite.
            foreach (XLLinkRange rng in arrayOfXLRanges)
                rng.RecreateFormulas();
            foreach (XLLinkRange rng in arrayOfXLRanges)
                rng.Release();
        }

        /// <summary>
        /// Активная ячейка
        /// </summary>
        /// <returns></returns>
        private static XLLinkRange getXLActiveCell()
        {         
            return new XLLinkRange(XLLink.Application?.ActiveCell);
        }

        private static XLLinkRange getDefaultActiveCell()
        {
            return new XLLinkRange("A1");
        }

        /// <summary>
        /// Пустая обертка (используется для создания массивов накопителей и
        /// отладки на файлах
        /// </summary>
        public XLLinkRange()
        {
            myComRange = null;
        }

        /// <summary>
        /// The copy does not share other's field: it looks the range up again from other's A1
        /// address. An empty source gives an empty copy.
        /// </summary>
        public XLLinkRange(XLLinkRange other)
        {
            if (other.IsNull)
            {
                myComRange = null;
            }
            else
            {
                Set(other.Address);
            }
        }
        /// <summary>
        /// Обертка для Excel-диапазона
        /// </summary>
        /// <param name="comRange"></param>
        public XLLinkRange(Microsoft.Office.Interop.Excel.Range comRange)
        {
            Set(comRange);
        }

        /// <summary>
        /// Обертка для Excel-диапазона
        /// </summary>
        /// <param name="strCellAddr"></param>
        public XLLinkRange(string strCellAddr)
        {
            Set(strCellAddr);
        }

        /// <summary>
        /// Диапазон ячеек
        /// </summary>
        /// <param name="strCellFrom"></param>
        /// <param name="strCellTo"></param>
        public XLLinkRange(string strCellFrom, string strCellTo)
        {
            Set(strCellFrom, strCellTo);
        }

        public XLLinkRange(XLEasyLocalCell cell)
        {
            Set(cell);
        }

        public XLLinkRange(XLEasyLocalBlock block)
        {
            Set(block);
        }

        public XLLinkRange(XLEasyCell cell)
        {
            Set(cell); 
        }

        public XLLinkRange(XLEasyBlock block)
        {
            Set(block);
        }

        /// <summary>
        /// Makes the wrapper usable in a using block; it does the same as Release.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

        public XLLinkRange Clone()
        {
            return new XLLinkRange(this);
        }
        /// <summary>
        /// Освобождение optional-ресурсов
        /// </summary>
        public void Release()
        {
            if(myComRange != null)
            {
                // Decrements the runtime-callable wrapper's reference count. Clearing the field
                // afterwards makes a second Release a no-op and makes IsNull true.
                Marshal.ReleaseComObject(myComRange);
                myComRange = null;
            }
        }

        public void Set(Microsoft.Office.Interop.Excel.Range comRange)
        {
            // Setting the same reference again must not release it, or the wrapper would keep a
            // COM object it had just freed.
            if (comRange == myComRange)
                return;
            Release();
            myComRange = comRange;
        }
        public void Set(string strCellAddr)
        {
            Set(Application?.get_Range(strCellAddr));
        }

        public void Set(string strCellFrom, string strCellTo)
        {
            // Excel's two-argument get_Range returns the rectangle spanning both corners, for
            // example "A1" and "C3" give A1:C3.
            Set(Application?.get_Range(strCellFrom, strCellTo));
        }

        public void Set(IXLPosition cellPosition)
        {
            Set(XLLink.GetRange(cellPosition));
        }

        public void Set(XLEasyLocalCell cell)
        {
            Set(cell.ToStringA1());
        }
        /// <summary>
        /// Builds a local cell from the numbers and then goes through its A1 text, so the numbers
        /// follow XLEasyLocalCell's indexing.
        /// </summary>
        public void Set(int rowIndex, int colIndex)
        {
            Set(new XLEasyLocalCell(rowIndex, colIndex));
        }
        public void Set(XLEasyLocalBlock blk)
        {
            Set(blk.ToStringA1());
        }
        /// <summary>
        /// Same path as the two-number overload, but with a block size added; the block's A1 text
        /// is resolved through Application.
        /// </summary>
        public void Set(int rowIndex, int colIndex, int rowCount, int colCount)
        {
            Set(new XLEasyLocalBlock(rowIndex, colIndex, rowCount, colCount));
        }
        public void Set(XLEasyCell cellPath)
        {
            Set(cellPath.ToStringA1());
        }

        public void Set(XLEasyBlock blk)
        {
            Set(blk.ToStringA1());
        }

        /// <summary>
        /// Проверка, что обертка пуста
        /// </summary>
        public bool IsNull => myComRange == null;

        public bool NotNull => myComRange != null;

        /// <summary>
        /// Zero for an empty wrapper; otherwise Excel's Count of every cell, for example 40 for
        /// A1:D10.
        /// </summary>
        public int CellCount
        {
            get
            {
                if (myComRange == null)
                    return 0;
                return myComRange.Count;                
            }
        }

        /// <summary>
        /// True если обертка пуста или это пустой диапазон
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Differs from IsNull by also being true for a wrapped range whose Count is zero.
                return (myComRange == null) || myComRange.Count == 0;
            }
        }

        public bool IsSingleCell
        {
            get
            {
                return CellCount == 1;
            }
        }

        /// <summary>
        /// Обертываемый Excel Range
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range ComRange  => myComRange;

        /// <summary>
        /// Parses the A1 address text of the wrapped range, so it needs a non-null range; the other
        /// Easy* properties build their positions from the row and column getters below.
        /// </summary>
        public XLEasySheet EasySheet => XLEasySheet.Parse((StrReader)myComRange.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1));
        public XLEasyLocalCell EasyLocalCell => new XLEasyLocalCell(GetRowIndex(), GetColumnIndex());
        public XLEasyLocalBlock EasyLocalBlock => new XLEasyLocalBlock(GetRowIndex(), GetColumnIndex(), GetRowCount(), GetColumnCount());
        public XLEasyCell EasyCell => new XLEasyCell(EasyLocalCell, EasySheet);
        public XLEasyBlock EasyBlock => new XLEasyBlock(GetRowIndex(), GetColumnIndex(), GetRowCount(), GetColumnCount(), EasySheet);

        /// <summary>
        /// Адрес ячейки (A1)
        /// </summary>
        public string Address => IsNull ? "" : myComRange.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1);

        /// <summary>
        /// Адрес в формате A1 для одиночных ячеек,
        /// адрес диаппазона A1:B10 для блоков
        /// Пустая строка для всех остальных случаев.
        /// </summary>
        public override string ToString()
        {
            // A1:D10 has CellCount 40, so it goes past the single-cell case and is formatted
            // through EasyBlock; a wrapper around B2 alone takes the EasyCell branch.
            if (IsEmpty)
                return string.Empty;
            if (IsSingleCell)
                return EasyCell.ToStringA1();
            return EasyBlock.ToStringA1();
        }

        /// <summary>
        /// Индекс колонки первой ячейки (от 1)
        /// </summary>
        /// <returns></returns>
        public int GetColumnIndex()
        {
            // -1 marks an empty wrapper; the Easy* properties and MoveTo would pass this value on
            // unchanged.
            if(myComRange == null) 
                return -1;
            return myComRange.Column;
        }

        /// <summary>
        /// Индекс строки первой ячейки (от 1)
        /// </summary>
        /// <returns></returns>
        public int GetRowIndex()
        {
            if (myComRange == null)
                return -1;
            return myComRange.Row;
        }

        /// <summary>
        /// Количество колонок
        /// </summary>
        /// <returns></returns>
        public int GetColumnCount()
        {
            if (myComRange == null)
                return 0;
            // The Columns collection is its own COM object and is released right after its Count
            // is read, so the count does not keep an extra reference alive.
            Microsoft.Office.Interop.Excel.Range colrange = myComRange.Columns;
            int colCount = colrange.Count;
            XLLink.Release(colrange);
            return colCount;
        }

        /// <summary>
        /// Количество строк
        /// </summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            if (myComRange == null)
                return 0;
            // Same pattern as GetColumnCount: the temporary Rows object is released once its count
            // is read.
            Microsoft.Office.Interop.Excel.Range rowrange = myComRange.Rows;
            int rowCount = rowrange.Count;
            XLLink.Release(rowrange);
            return rowCount;
        }

        public void MoveBy(int rowOffset, int colOffset)
        {
            // Offset returns a new Range, and Set releases the old one, so the wrapper moves
            // instead of piling up references. It needs a non-null range.
            Set(myComRange.Offset[rowOffset, colOffset]);
        }

        public void MoveTo(int rowIndex, int colIndex)
        {
            // Turns an absolute position into offsets: from row 3, column 2, MoveTo(5, 1) gives
            // offsets 2 and -1.
            int rowOfs = rowIndex - GetRowIndex();
            int colOfs = colIndex - GetColumnIndex();
            MoveBy(rowOfs, colOfs);
        }

        public void Resize(int rowCount, int colCount)
        {
            // Excel keeps the top-left cell and changes only the size; the old Range is released
            // through Set.
            Set(myComRange.Resize[rowCount, colCount]);
        }

        public XLLinkRange GetColumns()
        {
            // The returned wrapper owns the Columns object and must be released by the caller; an
            // empty source gives an empty wrapper.
            return new XLLinkRange(myComRange?.Columns);
        }

        public XLLinkRange GetRows()
        {
            return new XLLinkRange(myComRange?.Rows);
        }

        /// <summary>
        /// Unlike GetColumnCount, this reads Count directly and needs a non-null range.
        /// </summary>
        public int ColumnCount => myComRange.Columns.Count;

        public int RowCount => myComRange.Rows.Count;


        public object Formula
        {
            set
            {
                myComRange.Formula = value;
            }
            get
            {
                return myComRange.Formula;
            }
        }

        public object FormulaArray
        {
            set
            {
                myComRange.FormulaArray = value;
            }
            get
            {
                return myComRange.FormulaArray;
            }
        }

        public object Value
        {
            set
            {
                myComRange.Value = value;
            }
            get
            {
                return myComRange.Value;
            }
        }

        public object Value2
        {
            set
            {
                myComRange.Value2 = value;
            }
            get
            {
                return myComRange.Value2;
            }
        }

        public object NumberFormat
        {
            set
            {
                // Only this setter ignores an empty wrapper; its getter and the other pass-through
                // properties need a wrapped range.
                if (myComRange != null)
                {
                    myComRange.NumberFormat = value;
                }
            }
            get
            {
                return myComRange.NumberFormat;
            }
        }

        public object HorizontalAlignment
        {
            set
            {
                myComRange.HorizontalAlignment = value;
            }
            get
            {
                return myComRange.HorizontalAlignment;
            }
        }

        public object VerticalAlignment
        {
            set
            {
                myComRange.VerticalAlignment = value;
            }
            get
            {
                return myComRange.VerticalAlignment;
            }
        }

        public Microsoft.Office.Interop.Excel.Font Font => myComRange.Font;

        public void SetBold(bool value)
        {
            // Any failure is swallowed, including the NullReferenceException that Font raises on
            // an empty wrapper, so bold is simply left unchanged.
            try
            {
                Font.Bold = value;
            }
            catch(System.Exception)
            { }
        }

        public void AutoFill(XLLinkRange dst, XlAutoFillType fillType)
        {
            myComRange.AutoFill(dst.ComRange, fillType);
        }

        public void AutoFit()
        {
            myComRange.AutoFit();
        }

        /// <summary>
        /// Объединение ячеек
        /// </summary>
        public void Merge()
        {
            // Missing.Value leaves Excel's Across argument at its default, so the whole range
            // becomes one merged cell.
            myComRange.Merge(Missing.Value);
        }

        /// <summary>
        /// Разделение ячеек
        /// </summary>
        public void UnMerge()
        {
            myComRange.UnMerge();
        }

        public void Clear()
        {
            myComRange.Clear();
        }

        /// <summary>
        /// Очистка форматов
        /// </summary>
        public void ClearFormats()
        {
            myComRange.ClearFormats();
        }

        public void Calculate()
        {
            myComRange.Calculate();
        }


        /// <summary>
        /// Builds an nRows by nCols matrix of constant formulas from the 0-based loop indices, for
        /// example row 1, column 2 holds "=1+2".
        /// </summary>
        private static object[,] CreateTestFormulas(int nRows, int nCols)
        {
            XLEasyMatrixBuilder bld = new XLEasyMatrixBuilder();
            for(int i=0;i< nRows; i++)
            {
                for(int j=0;j< nCols; j++)
                {
                    bld.SetCell(i, j, $"={i}+{j}");
                }
            }
            return bld.GetData(null).Matrix;
        }

        /// <summary>
        /// Пересоздание ранее созданных формул
        /// Если ячейка содержит
        /// любое
        /// не-константное значение, ссылающееся
        /// на другую ячейку, то при очередном обновлении документа
        /// это значение будет заново вычислено только если заново создать
        /// эту формулу.
        /// </summary>
        public void RecreateFormulas()
        {
            if (myComRange == null)
                return;
            // For a multi-cell range Excel returns every cell's formula as an array and takes it
            // back the same way, so each cell is re-entered in place with its own formula.
            object formula = myComRange.Formula;
            myComRange.Formula = formula;
        }

        /// <summary>
        /// Тестирование
        /// </summary>
        internal static void UnitTest()
        {
            XLLinkRange rng2 = new XLLinkRange("A1:D10");
            // One value assigned to a multi-cell range is written to every cell, here the current
            // date and time in all 40 cells of A1:D10.
            rng2.Formula = DateTime.Now;

            rng2.ComRange.ClearFormats();

            XLLinkRange rng3 = rng2.Clone();

            // Shrinks the clone to the first column of the block (A1:A10) and leaves rng2
            // unchanged.
            rng3.Resize(rng2.GetRowCount(), 1);
            rng3.NumberFormat = "mm/dd/yyyy";

            XLLinkRange rng4 = rng3.Clone();
            // Each further clone is shifted one column right, so columns A, B and C get three
            // different formats for the same stored date.
            rng4.MoveBy(0, 1);
            rng4.NumberFormat = "0.0000";

            XLLinkRange rng5 = rng4.Clone();
            rng5.MoveBy(0, 1);
            rng5.NumberFormat = "yyyy-mm-dd";

            object val = rng2.NumberFormat;
            
        }
    }
}
