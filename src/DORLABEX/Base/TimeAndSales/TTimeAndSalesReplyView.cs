/*
 * Reads a time-and-sales reply from shared memory. The reply is a variable array whose slot 0
 * holds a table set keyed by DateTime and whose slot 1 holds a property record. Callers pass the
 * requested symbol list and, in the same order, each symbol's field list; these decide which
 * columns are read and in what order. GetDataMatrix fills a whole object matrix through
 * ObjMatrixBuilder, while GetRowData reads one row into an array. An optional leading column shows
 * each row key as UTC time, local time or spreadsheet formula text.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.TimeAndSales
{
    public struct TTimeAndSalesReplyView
    {
        #region public properties
        public TTimeAndSalesReplyView(FlatPtr ptr) : this()
        {
            myResult = new TVarArrayView(ptr);
        }

        public TTimeAndSalesReplyView(FlatHandle h)
        {
            myResult = new TVarArrayView(h);
        }

        public FlatPtr FlatPtr => myResult.FlatPtr;

        public FlatHandle FlatHandle => myResult.FlatHandle;

        public bool IsNull => myResult.IsNull;

        public int RowCount => (int)Data.RowCount;
        
        /// <summary>
        /// Counts one column per requested field across all symbols, plus one when timeOption is
        /// not NoTime. For example, two symbols with 3 and 2 fields and a time option give 6.
        /// </summary>
        public static int CalcColumnCount(ETimeOption timeOption, TStringArrayView symbolList, TFlatListView<TStringArray, TStringArrayView> symbolFieldsList)
        {
            uint tColumnCount = 0;
            if (timeOption != ETimeOption.NoTime)
                tColumnCount++;
            for (uint symbolIndex = 0; symbolIndex < symbolFieldsList.Count; ++symbolIndex)
            {
                var fields = symbolFieldsList.GetViewAt(symbolIndex);
                tColumnCount += fields.Count;
            }

            return (int) tColumnCount;
        }

        private static object applyTimeOption(ETimeOption timeOption, object value)
        {
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                switch (timeOption)
                {
                    case ETimeOption.PrependLocalTime:
                        return dt.ToLocalTime();
                    case ETimeOption.PrependLocalXLFormula:
                        return getXLTimeFormula(dt.ToLocalTime());
                    case ETimeOption.PrependUtcXLFormula:
                        return getXLTimeFormula(dt);
                    default:
                        break;
                }
            }
            return value;
        }

        private static string getXLTimeFormula(DateTime dt)
        {
            // Each part is zero-padded, so year 7 becomes 0007 and month 3 becomes 03. Seconds are
            // kept and fractions of a second are dropped.
            String tY = dt.Year.ToString().PadLeft(4, '0');
            String tM = dt.Month.ToString().PadLeft(2, '0');
            String tD = dt.Day.ToString().PadLeft(2, '0');
            String tH = dt.Hour.ToString().PadLeft(2, '0');
            String tMi = dt.Minute.ToString().PadLeft(2, '0');
            String tS = dt.Second.ToString().PadLeft(2, '0');
            return "=SUM(DATE(" + tY + "," + tM + "," + tD + "),TIME(" + tH + "," + tMi + "," + tS + "))";
        }

        /// <summary>
        /// ReverseOrder mirrors the rows and NullValue replaces null cells. TimeOption both adds
        /// the leading key column and selects how DateTime values are converted.
        /// </summary>
        public struct TOptions
        {
            public bool ReverseOrder;
            public ETimeOption TimeOption;
            public object NullValue;
            public bool HasTimeColumn => TimeOption != ETimeOption.NoTime;
        }

        public object[,] GetDataMatrix(TOptions options, TStringArrayView symbolList, TFlatListView<TStringArray, TStringArrayView> symbolFieldsList)
        {
            var nRows = RowCount;
            // Data column count without the time column, which is added once below only when
            // requested.
            var nCols0 = CalcColumnCount(ETimeOption.NoTime, symbolList, symbolFieldsList);
            var tTimeColumn = options.HasTimeColumn;
            var nCols = tTimeColumn ? nCols0 + 1 : nCols0;
            // The time-option modifier applies to every non-null cell, not just the key column, so
            // DateTime field values are converted the same way. NoTime and PrependUtcTime leave
            // all values unchanged.
            var result = new ObjMatrixBuilder(options.ReverseOrder, options.NullValue, TimeOptionModifier.GetModifier(options.TimeOption));
            result.SetSize(nRows, nCols);
            var ptr = Data.Keys;
            var cLast = (uint) 0;
            // With a time column, column 0 holds the row keys and the data columns start at 1.
            if (tTimeColumn)
            {
                for (uint rIndex = 0; rIndex < ptr.Count; ++rIndex)
                    result.SetCell(rIndex, cLast, ptr.GetAt(rIndex));
                cLast += 1;
            }
            for (uint sIndex = 0; sIndex < symbolList.Count; ++sIndex)
            {
                var symbol = symbolList.GetStringAt(sIndex);
                var table = Data.GetTable(symbol);
                var fields = symbolFieldsList.GetViewAt(sIndex);
                // cLast advances by one per field, so the columns follow the request order, symbol
                // by symbol.
                for (uint fIndex = 0; fIndex < fields.Count; ++fIndex)
                {
                    var fName = fields.GetStringAt(fIndex);
                    var c = table.Columns.Get(fName);
                    for (uint rIndex = 0; rIndex < ptr.Count; ++rIndex)
                    {
                        var tTime = ptr.GetAt(rIndex);
                        // Cells are looked up by the row's key time rather than by position, so
                        // each column lines up with the shared key list.
                        var tVarValue = c.Map.GetValueVarView(tTime);
                        var tValue = tVarValue.ToValueObject(false, false);
                        result.SetCell(rIndex, cLast, tValue);
                    }
                    ++cLast;
                }
            }
            return result.GetResult();
        }

        public bool GetRowData(ETimeOption timeOption, uint rowIndex, TStringArrayView symbolList, 
            TFlatListView<TStringArray, TStringArrayView> symbolFieldsList, object[] rowData)
        {
            return getRowData(timeOption, rowIndex, 
                symbolList, symbolFieldsList, rowData);
        }

        /// <summary>
        /// Sizes the array with CalcColumnCount and returns null when rowIndex is past the last
        /// row.
        /// </summary>
        public object[] GetRowData(ETimeOption timeOption, uint rowIndex, TStringArrayView symbolList, 
            TFlatListView<TStringArray, TStringArrayView> symbolFieldsList)
        {
            var rowData = new object[CalcColumnCount(timeOption, symbolList, symbolFieldsList)];
            if (!GetRowData(timeOption, rowIndex, symbolList, symbolFieldsList, rowData))
                return null;
            return rowData;
        }
        #endregion
        #region internal properties

        /// <summary>
        /// Creates a new view over slot 0 on every access.
        /// </summary>
        public TDataTableSetView<DateTime, DateTime, DateTime> Data => 
            new TDataTableSetView<DateTime, DateTime, DateTime>(myResult.GetHandleAt(0));

        public TVarRecordView Properties => new TVarRecordView(myResult.GetHandleAt(1));

        #endregion
        #region internal methods
        public TDataTableSetReader<DateTime, DateTime, DateTime> GetDataReader()
        {
            return Data.GetReader();
        }
        #endregion
        #region private methods

        private bool getRowData(ETimeOption timeOption, uint rowIndex, TStringArrayView symbolList, 
            TFlatListView<TStringArray, TStringArrayView> symbolFieldsList, object[] rowData)
        {
            // An out-of-range row returns false before anything is written to rowData.
            if (rowIndex >= Data.RowCount)
                return false;
            uint tFromColIndex = 0;
            // The time column is written only for the four Prepend options. With NoTime, the
            // fields start at index 0.
            switch (timeOption)
            {
                case ETimeOption.PrependUtcTime:
                    rowData[tFromColIndex++] = Data.Keys.GetAt(rowIndex);
                    break;
                case ETimeOption.PrependLocalTime:
                    rowData[tFromColIndex++] = Data.Keys.GetAt(rowIndex).ToLocalTime();
                    break;
                case ETimeOption.PrependUtcXLFormula:
                    rowData[tFromColIndex++] = getXLTimeFormula(Data.Keys.GetAt(rowIndex));
                    break;
                case ETimeOption.PrependLocalXLFormula:
                    rowData[tFromColIndex++] = getXLTimeFormula(Data.Keys.GetAt(rowIndex).ToLocalTime());
                    break;
                default:
                    break;
            }
            for (uint symbolIndex = 0; symbolIndex < symbolList.Count; ++symbolIndex)
            {
                var symbol = symbolList.GetStringViewAt(symbolIndex);
                var fieldList = symbolFieldsList.GetViewAt(symbolIndex);
                // tFromColIndex is passed by ref, so each symbol's fields continue where the
                // previous symbol's fields stopped.
                appendToRowData(rowIndex, symbol, fieldList, ref tFromColIndex, rowData);
            }
            return true;
        }

        private bool appendToRowData(uint rowIndex, TStringView symbol, 
            TStringArrayView fieldList, ref uint fromColIndex, object[] rowData)
        {
            if (rowIndex >= Data.RowCount)
                return false;
            var tSymbol = symbol.GetString();
            for (uint fieldIndex = 0; fieldIndex < fieldList.Count; ++fieldIndex)
            {
                var field = fieldList.GetStringAt(fieldIndex);
                // Reads the cell by row position, whereas GetDataMatrix reads it by key time.
                var tView = Data.GetCellVarViewAt(rowIndex, tSymbol, field);
                rowData[fromColIndex++] = tView.ToValueObject(false, false);
            }
            return true;
        }

        private object getCellValueObject(uint rowIndex, string symbol, string field)
        {
            var view = Data.GetCellVarViewAt(rowIndex, symbol, field);
            return view.ToValueObject(false, false);
        }
        #endregion
        #region private types
        /// <summary>
        /// Chooses whether and how a row's key time is shown: as UTC, as local time, or as formula
        /// text in UTC or local time. NoTime adds no column.
        /// </summary>
        public enum ETimeOption
        {
            NoTime = 0, PrependUtcTime = 1, PrependLocalTime = 2, PrependUtcXLFormula = 3, PrependLocalXLFormula = 4
        }

        /// <summary>
        /// Maps a time option to a function applied to cell values. Values other than DateTime pass
        /// through unchanged.
        /// </summary>
        private static class TimeOptionModifier
        {
            public static System.Func<object, object> GetModifier(ETimeOption timeOption)
            {
                switch (timeOption)
                {
                    case ETimeOption.PrependLocalTime:
                        return LocalTime;
                    case ETimeOption.PrependLocalXLFormula:
                        return LocalTimeFormula;
                    case ETimeOption.PrependUtcXLFormula:
                        return UtcTimeFormula;
                    default:
                        return None;
                }
            }

            public static object None(object value)
            {
                return value;
            }

            public static object LocalTime(object value)
            {
                if (value is DateTime)
                {
                    return ((DateTime)value).ToLocalTime();
                }
                return value;
            }

            public static object LocalTimeFormula(object value)
            {
                if (value is DateTime)
                {
                    return GetXLTimeFormula(((DateTime) value).ToLocalTime());
                }
                return value;
            }

            public static object UtcTimeFormula(object value)
            {
                if (value is DateTime)
                {
                    DateTime dt = (DateTime)value;
                    return GetXLTimeFormula(dt);
                }
                return value;
            }

            public static string GetXLTimeFormula(DateTime dt)
            {
                String tY = dt.Year.ToString().PadLeft(4, '0');
                String tM = dt.Month.ToString().PadLeft(2, '0');
                String tD = dt.Day.ToString().PadLeft(2, '0');
                String tH = dt.Hour.ToString().PadLeft(2, '0');
                String tMi = dt.Minute.ToString().PadLeft(2, '0');
                String tS = dt.Second.ToString().PadLeft(2, '0');
                return "=SUM(DATE(" + tY + "," + tM + "," + tD + "),TIME(" + tH + "," + tMi + "," + tS + "))";
            }
        }

        #endregion
        #region members
        private TVarArrayView myResult;
        #endregion
    }
}
