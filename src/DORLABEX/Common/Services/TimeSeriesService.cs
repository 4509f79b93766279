/*
 * Defines typed node services, each passing a fixed service number to TSvcType and binding its
 * request type, request view and reply view through NodeSvcT. Most of them have a parameterless
 * constructor plus one that takes request data and a change callback, and both must use the same
 * number. The time-series table service replies with TTimeSeriesTableView. That view builds a
 * column list from the request: a leading "Timeline" column, then one "symbol separator field"
 * name per requested field. It reads each cell from the reply record by that column name and
 * exposes it all through ITableReader. TSymbolFieldIndexer joins and splits those names around a
 * single separator character.
 */
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services
{
    public class DeleteTimeSeriesFieldDFFRListService 
        : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>>
    {
        /// <summary>
        /// The enum values are the wire service ids passed to TSvcType; the parameterised
        /// constructors below use the same 25 and 18 (SvcNumbers.DeleteDefault and DeleteFavorite),
        /// so the two must change together.
        /// </summary>
        public enum SvcType : byte
        {
            DeleteDefault = 25,
            DeleteFavorite = 18,
        }

        #region Constructors
        /// <summary>
        /// The service number is the byte value of svcType cast to ushort, so any byte passed in is
        /// accepted, not only the two members.
        /// </summary>
        public DeleteTimeSeriesFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {
        }
        public DeleteTimeSeriesFieldDFFRListService(XLDeleteDefaultTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(SvcNumbers.DeleteDefault), rqData, onChanged)
        {
        } 
        public DeleteTimeSeriesFieldDFFRListService(XLDeleteFavoriteTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(SvcNumbers.DeleteFavorite), rqData, onChanged)
        {
        } 
        #endregion
    }

    public class TimeSeriesFieldListPerSymbolsService 
        : NodeSvcT<XLTimeSeriesFieldListPerSymbolsParams, XLTimeSeriesFieldListPerSymbolsParamsView, TFlatListView<TTimeSeriesFieldListPerSymbols, TTimeSeriesFieldListPerSymbolsView>>
    {
        /// <summary>
        /// Both constructors use 48 and must be changed together; the same holds for 47, 49, 66,
        /// 110 and 118 below.
        /// </summary>
        public TimeSeriesFieldListPerSymbolsService() : base(new TSvcType(48))
        {
        }

        public TimeSeriesFieldListPerSymbolsService(XLTimeSeriesFieldListPerSymbolsParams rqData, Action<INodeSvcT<XLTimeSeriesFieldListPerSymbolsParamsView, TFlatListView<TTimeSeriesFieldListPerSymbols, TTimeSeriesFieldListPerSymbolsView>>> onChanged)
            : base(new TSvcType(48), rqData, onChanged)
        {
        }
    }

    public class TimeSeriesFieldListService
        : NodeSvcT<XLTimeSeriesFieldListParams, XLTimeSeriesFieldListParamsView, TFlatListView<TField, TFieldView>>
    {
        public TimeSeriesFieldListService() : base(new TSvcType(47))
        {
        }

        public TimeSeriesFieldListService(XLTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLTimeSeriesFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged)
            : base(new TSvcType(47), rqData, onChanged)
        {
        }
    }

    public class TimeSeriesFieldTreeService
        : NodeSvcT<XLTimeSeriesFieldTreeParams, XLTimeSeriesFieldTreeParamsView, TFlatListView<TTimeSeriesFieldTree, TTimeSeriesFieldTreeView>>
    {
        public TimeSeriesFieldTreeService() : base(new TSvcType(49))
        {
        }

        public TimeSeriesFieldTreeService(XLTimeSeriesFieldTreeParams rqData, Action<INodeSvcT<XLTimeSeriesFieldTreeParamsView, TFlatListView<TTimeSeriesFieldTree, TTimeSeriesFieldTreeView>>> onChanged)
            : base(new TSvcType(49), rqData, onChanged)
        {
        }
    }

    public class TSymbolFieldIndexer
    {
        const char SeparatorChar = (char)46;

        readonly TStringIndexer myIndexer = new TStringIndexer(true);
        public int Count
        {
            get { return myIndexer.Count; }
        }
        /// <summary>
        /// Delegates to TStringIndexer, so the name must match exactly as stored, including the
        /// separator.
        /// </summary>
        public int IndexOf(string symbolAndField)
        {
            return myIndexer.IndexOf(symbolAndField);
        }
        public int IndexOf(string symbol, string field)
        {
            return myIndexer.IndexOf(Join(symbol, field));
        } 

        public bool Add(string symbolAndField)
        {
            return myIndexer.Append(symbolAndField);
        } 
        public bool Add(string symbol, string field)
        {
            return myIndexer.Append(Join(symbol, field));
        }

        public string GetAt(int index)
        {
            return myIndexer.GetItemAt(index, null);
        } 
        /// <summary>
        /// A null from GetAt, or a stored name with no separator, yields (null, null).
        /// </summary>
        public (string symbol, string field) GetSplittedAt(int index)
        {
            var symbolAndField = GetAt(index);
            if(symbolAndField == null)
            {
                return (null, null);
            }
            return Split(symbolAndField);
        } 

        /// <summary>
        /// string.Join treats a null element as empty, so Join(null, "Close") gives the separator
        /// followed by "Close".
        /// </summary>
        static string Join(string symbol, string field)
        {
            return string.Join(SeparatorChar.ToString(), symbol, field);
        } 
        static (string, string) Split(string symbolAndField)
        {
            // Cuts at the first separator only, so any later separators stay in the field part;
            // for example, "S", separator, "a", separator, "b" splits into "S" and "a", separator,
            // "b".
            var separatorIndex = symbolAndField.IndexOf(SeparatorChar);
            if(separatorIndex < 0)
            {
                return (null, null);
            }
            var symbol = symbolAndField.Substring(0, separatorIndex);
            var field = symbolAndField.Substring(separatorIndex+1);
            return (symbol, field);
        } 
    }

    public struct TTimeSeriesTableView 
        : ITableReader
    {
        public readonly XLTimeSeriesParamsView RQ;
        public readonly TFlatListView<TVarRecord, TVarRecordView> RP;
        readonly TSymbolFieldIndexer Indexer;

        /// <summary>
        /// The column index is built eagerly here, and the order of insertion becomes the column
        /// order used by every index-based accessor.
        /// </summary>
        public TTimeSeriesTableView(FlatHandle rqHandle, FlatHandle rpHandle)
        {
            RQ = new XLTimeSeriesParamsView(rqHandle);
            RP = new TFlatListView<TVarRecord, TVarRecordView>(rpHandle);
            Indexer = new TSymbolFieldIndexer();
            buildIndexer();
        }
        void buildIndexer()
        {
            // Column 0 is the row header name, then each symbol's fields in request order; for
            // example, symbols A (fields x, y) and B (field z) give Timeline, A·x, A·y, B·z, so
            // ColumnCount is 4.
            Indexer.Add(RowHeaderName);
            for(uint s=0; s<RQ.SymbolList.Count; s++)
            {
                var symbol = RQ.SymbolList.GetStringAt(s);
                // SymbolFieldsList is read in step with SymbolList, so entry s holds the fields of
                // symbol s.
                var fieldList = RQ.SymbolFieldsList.GetViewAt(s);
                for(uint f=0; f<fieldList.Count; f++)
                {
                    var field = fieldList.GetStringAt(f);
                    Indexer.Add(symbol, field);
                }
            }
        }

        const string RowHeaderName = "Timeline";
        /// <summary>
        /// The row header value is looked up like any other cell, using "Timeline" as the key in
        /// the row record.
        /// </summary>
        TVarView getRowHeaderValueAt(int rowIndex)
        {
            return getCellAt(rowIndex, 0);
        } 

        int getHeaderColumnCount()
        {
            return 1; // timeline only.
        } 
        int getColumnCount()
        {
            return Indexer.Count;
        }
        int getRowCount()
        {
            return (int)RP.Count;
        }
        bool isRowHeaderName(string colName)
        {
            // The match ignores case, unlike Indexer.IndexOf, which is used for column lookups.
            return string.Equals(RowHeaderName, colName, StringComparison.InvariantCultureIgnoreCase);
        } 
        bool isRowHeaderIndex(int colIndex)
        {
            return (colIndex == 0); // col[0] is timeline. always.
        }
        string getColNameAt(int colIndex)
        {
            return Indexer.GetAt(colIndex);
        } 
        int getIndexOfColumnName(string name)
        {
            return Indexer.IndexOf(name);
        }

        TVarRecordView getRowRecordAt(int rowIndex)
        {
            return RP.GetViewAt((uint)rowIndex);
        } 

        TVarView getCell(int rowIndex, string colName)
        {
            var rowView = getRowRecordAt(rowIndex);
            // Each row record must use the same names that the indexer holds, or the lookup finds
            // no value for that column.
            return rowView.GetValue(colName);
        }

        TVarView getCellAt(int rowIndex, int colIndex)
        {
            // Maps column index to name and then to a record value, so column 0 reads the
            // "Timeline" entry.
            var colName = Indexer.GetAt(colIndex);
            return getCell(rowIndex, colName);
        } 

        FlatType getColumnTypeAt(int colIndex)
        {
            // The type is taken from row 0 only; a None value there is reported as Double.
            var varView = getCellAt(0, colIndex);
            var type = varView.FlatType;
            return type.IsNone ? FlatType.Double : type;
        }

        #region ITableReader members.
        int ITableReader.ColumnCount => getColumnCount();
        int ITableReader.HeaderColumnCount => getHeaderColumnCount();
        int ITableReader.RowCount => getRowCount();

        TVarView ITableReader.GetCell(int rowIndex, string colName)
        {
            return getCell(rowIndex, colName);
        } 
        TVarView ITableReader.GetCellAt(int rowIndex, int colIndex)
        {
            return getCellAt(rowIndex, colIndex);
        } 
        string ITableReader.GetColumnNameAt(int colIndex)
        {
            return getColNameAt(colIndex);
        } 
        FlatType ITableReader.GetColumnTypeAt(int colIndex)
        {
            return getColumnTypeAt(colIndex);
        } 
        int ITableReader.IndexOfColumnName(string columnName)
        {
            return getIndexOfColumnName(columnName);
        } 
        #endregion
    }

    public class TimeSeriesTableService 
        : NodeSvcT<XLTimeSeriesParams, XLTimeSeriesParamsView, TTimeSeriesTableView>
    {
        public TimeSeriesTableService() : base(new TSvcType(66))
        {
        }
        public TimeSeriesTableService(XLTimeSeriesParams rqData, Action<INodeSvcT<XLTimeSeriesParamsView, TTimeSeriesTableView>> onChanged)
            : base(new TSvcType(66), rqData, onChanged)
        {
        } 
    }

    public class FormulaCellValueService
        : NodeSvcT<XLFormulaCellValueParams, XLFormulaCellValueParamsView, TVarView>
    {
        public FormulaCellValueService() : base(new TSvcType(110))
        {
        }
        public FormulaCellValueService(XLFormulaCellValueParams rqData, Action<INodeSvcT<XLFormulaCellValueParamsView, TVarView>> onChanged)
            : base(new TSvcType(110), rqData, onChanged)
        {
        }
        /// <summary>
        /// Exposes the reply through the base class's RpVarView, since the reply is a single
        /// TVarView; WaterfallCellService below does the same.
        /// </summary>
        public override TVarView RpView => RpVarView;
    }

    public class WaterfallCellService
        : NodeSvcT<XLWaterfallCellParams, XLWaterfallCellParamsView, TVarView>
    {
        public WaterfallCellService() : base(new TSvcType(118))
        {
        }
        public WaterfallCellService(XLWaterfallCellParams rqData, Action<INodeSvcT<XLWaterfallCellParamsView, TVarView>> onChanged)
            : base(new TSvcType(118), rqData, onChanged)
        {
        }
        public override TVarView RpView => RpVarView;
    }
}
