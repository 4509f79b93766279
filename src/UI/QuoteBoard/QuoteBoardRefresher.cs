/*
 * Keeps quote-board services bound to Excel cells and writes their results back to the sheet,
 * through a single lazily created instance. Add reads or takes a position, replaces any board
 * already at that cell, writes the empty layout and starts a CScreenTableService whose status
 * callback returns to LiveQuoteBoard_StatusChanged. On each callback the board's parameters are
 * read back from the sheet: a changed view restarts the service, live boards rewrite their data,
 * and snapshot or stopped boards get one final write before their service is deinitialised. The
 * private cache classes save formulas in columns the writer does not own and put them back after
 * each write.
 */
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using UI.Common.Controls;
using UI.Core;
using XL.Common;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Services;
namespace UI.QuoteBoard
{
    public class QuoteBoardRefresher:IDisposable
    {
        /// <summary>
        /// Checked on every status change; while true, live boards take the final-write path that
        /// deinitialises their service instead of refreshing.
        /// </summary>
        public bool IsStoped { get;   set; }
        /// <summary>
        /// Set by the first Add call that finds it null or empty; later definitions are ignored
        /// until then.
        /// </summary>
        IDictionary<string,IFieldInfo> _fieldDefinitions;
        /// <summary>
        /// Progress window closed by the first snapshot or stopped completion, then cleared.
        /// </summary>
        ProgressWindow _view;
        static QuoteBoardRefresher instance;

        /// <summary>
        /// Created on first access without locking, so concurrent first calls could each build an
        /// instance.
        /// </summary>
        public static QuoteBoardRefresher Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QuoteBoardRefresher();
                }
                return instance;
            }
        }
        /// <summary>
        /// Live boards only, keyed by service ID; snapshot boards are never registered here.
        /// </summary>
        readonly Dictionary<uint, XLPosition> _allQuoteBoards = new Dictionary<uint, XLPosition>();
        /// <summary>
        /// One-shot callbacks run and removed when a board reaches the final-write path.
        /// </summary>
        readonly Dictionary<uint, Action> _allQuoteBoardsforRefresh = new Dictionary<uint, Action>();
        private QuoteBoardRefresher()
        {

        }

        /// <summary>
        /// Returns false with null parameters when not running inside the Excel process; otherwise
        /// QuoteBoardXL decides from the sheet at the given position.
        /// </summary>
        public bool Read(out XLCScreenTableParams qbParams, XLPosition position = null)
        {
            
            if (Helpers.IsInExcelProcess())
            {
                using (var xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    return new QuoteBoardXL(xlContextFactory).Read(position, out qbParams);
                }
            }
            else
            {
                qbParams = null;
                return false ; 
            }


        }

        /// <summary>
        /// Returns the new service ID as an int, or -1 if any step throws.
        /// </summary>
        public int Add(XLCScreenTableParams qbParams, IDictionary<string,IFieldInfo> fieldDefinitions, XLPosition position = null , Action refreshDone = null)
        {
            try
            {
                if (_fieldDefinitions == null || _fieldDefinitions.Count == 0)
                {
                    _fieldDefinitions = fieldDefinitions;
                }
                // A null position falls back to the active cell, which is itself null outside
                // Excel.
                if (position == null)
                {
                    position = GetActiveCell();
                }
                if (position != null)
                {
                    // FirstOrDefault yields the default pair (key 0, null value) when no board
                    // sits at this cell, sheet and workbook, which the check below tests for.
                    var oldQbId = _allQuoteBoards.FirstOrDefault(x=> x.Value.Cell == position.Cell &&
                                                                 x.Value.Worksheet== position.Worksheet && 
                                                                 x.Value.Workbook == position.Workbook);

                    // An existing board at the same cell is stopped and forgotten so the new one
                    // replaces it rather than both writing there.
                    if (!oldQbId.Equals(default(KeyValuePair<uint, XLPosition>)))
                    {
                        QuoteBoardServiceDeInit(oldQbId.Key);
                        _allQuoteBoards.Remove(oldQbId.Key);
                    }
                }
                // Live boards get their layout written with no data before the service starts;
                // snapshots are written only when the result arrives.
                if (!qbParams.Base.IsSnapshot.Value)
                {
                    Write(position, qbParams.GetView(), null);
                }
                var qb = new CScreenTableService(qbParams, LiveQuoteBoard_StatusChanged);

                if (!qbParams.Base.IsSnapshot.Value)
                {
                    _allQuoteBoards.Add(qb.ID, position);
                }
                if (refreshDone != null)
                {
                    _allQuoteBoardsforRefresh.Add(qb.ID, refreshDone);
                }
                return (Int32)qb.ID;
            }
            catch (Exception )
            {
                return -1;
            }
        }

        public void AttachView(ProgressWindow view)
        {
            _view = view;
        }

        public void DeAttachView()
        {
            _view = null;
        }

        /// <summary>
        /// Returns null when there is no data. For each blank, "Empty", "User Defined" or unknown
        /// field at column iCol, saves the formulas of a block anchored at GetMovedBy(1, iCol+1)
        /// from the board's cell, values.Count tall and one wide. Example: three data rows and an
        /// unknown field at iCol 0 give a 3-by-1 block anchored at GetMovedBy(1, 1).
        /// </summary>
        private XLEasyCache getUnknownFieldsCache(XLCScreenTableParamsView rqView, XLPosition position, IList<IList<object>> values)
        {
            if (values == null)
            {
                return null;
            }
            XLEasyCache cache = new XLEasyCache();
            XLEasyCell startCell = XLEasyCell.SafeGetFor(position);
            uint nCols = rqView.FieldList.Count;
            for (uint iCol = 0; iCol < nCols; iCol++)
            {
                string field = rqView.FieldList.GetStringAt(iCol);
                // Needs _fieldDefinitions set by a previous Add; a null dictionary would throw
                // here.
                bool isKnownField = _fieldDefinitions.ContainsKey(field);
                bool isSpace = string.IsNullOrEmpty(field) || string.Equals(field, "Empty", StringComparison.InvariantCultureIgnoreCase);
                bool isUDF = string.Equals("User Defined",field,StringComparison.InvariantCultureIgnoreCase);

                if (isSpace || isUDF || !isKnownField)
                {
                    cache.AddFormulas(
                        new XLEasyBlock(
                            startCell.GetMovedBy(1 ,(int)(iCol+1)),
                            values.Count,1));
                }
            }
            return cache;
        }

        /// <summary>
        /// Callback from every board service; any exception is swallowed, so a failing update
        /// leaves the sheet as it was.
        /// </summary>
        private void LiveQuoteBoard_StatusChanged(INodeSvcT<XLCScreenTableParamsView, TVarMatrixView> service)
        {
            try
            {
                uint svcId = service.ID;
                XLCScreenTableParamsView rqView = service.RqView;
                // Reads the parameters currently stored at the board's cell to see whether they
                // still match what the service was started with.
                if(_allQuoteBoards.TryGetValue(svcId, out XLPosition pos)&& Read(out XLCScreenTableParams p,pos)){
                    // A differing view means the sheet now describes another request, so the
                    // service is restarted at the same position; the refresh callback is not
                    // carried over.
                    if (!p.GetView().Equals(rqView))
                    {
                        QuoteBoardServiceDeInit(svcId);
                        _allQuoteBoards.Remove(svcId);
                        Add(p, _fieldDefinitions, pos, null);

                        return;
                    }
                    // Parameters are released only on this path; the restart path hands them to
                    // Add.
                    p.Release();
                }
                // Copies the reply matrix row by row into plain objects for the writer and the
                // unknown-field cache.
                var dt = new List<IList<Object>>();
                var rp = service.RpView;
                for (uint r = 0; r < rp.NRows; r++)
                {
                    var row = new List<Object>();
                    for (uint c = 0; c < rp.NCols; c++)
                    {
                        row.Add(rp.Get(r, c).GetObjValue());
                    }
                    dt.Add(row);
                }
                if (!rqView.Base.IsSnapshot.Value && !IsStoped)
                {
                   
                    if (_allQuoteBoards.ContainsKey(service.ID))
                    {
                        XLCScreenTableParams qbParams = null;
                        // Reading fails once the board can no longer be found in the sheet, which
                        // ends the service and drops the registration.
                        var canReadParams = Read(out qbParams, _allQuoteBoards[service.ID]);
                        if (!canReadParams)
                        {
                            QuoteBoardServiceDeInit(service.ID);
                            _allQuoteBoards.Remove(service.ID);
                        }
                        else
                        {

                            Write(_allQuoteBoards[service.ID], rqView, dt);
                        }
                        // Released whether or not the write happened; the null check covers a
                        // failed read.
                        qbParams?.Release();
                    }
                    else
                    {
                        // A callback for a board that is no longer registered only stops its
                        // service.
                        QuoteBoardServiceDeInit(service.ID);
                    }

                }
                else
                {

                    // The target position is built from the request only when cell, worksheet and
                    // workbook are all non-blank; otherwise Write receives null.
                    XLPosition position = null;
                    if (!string.IsNullOrWhiteSpace(rqView.CellAddress.Value))
                    {
                        if (!string.IsNullOrWhiteSpace(rqView.Worksheet.Value))
                        {
                            if (!string.IsNullOrWhiteSpace(rqView.WorkbookName.Value))
                            {
                                position = new XLPosition
                                {
                                    Cell = rqView.CellAddress.Value,
                                    Worksheet = rqView.Worksheet.Value,
                                    Workbook = rqView.WorkbookName.Value,
                                };
                            }
                        }
                    }
                    // Final write, then the service is stopped so no further callbacks arrive for
                    // it.
                    Write(position, rqView, dt);
                    QuoteBoardServiceDeInit(service.ID);
                    if (_view != null)
                    {
                        try
                        {
                            // Invoke runs Close on the window's own dispatcher thread, since this
                            // callback may arrive on another thread.
                            _view.Dispatcher.Invoke(() =>
                            {
                                _view.Close();
                            });
                        }
                        catch (Exception)
                        {
                            // ignored
                        }

                        _view = null;
                    }
                    // The completion callback runs once, then is removed so a later callback with
                    // the same ID does not repeat it.
                    if (_allQuoteBoardsforRefresh.ContainsKey(svcId))
                    {
                        _allQuoteBoardsforRefresh[svcId]();
                        _allQuoteBoardsforRefresh.Remove(svcId);
                    }
                }
            }
            catch (Exception )
            {
                //ignored
            }
        }

        /// <summary>
        /// Does nothing when the node manager has no service with this ID, so repeated calls are
        /// harmless.
        /// </summary>
        public void QuoteBoardServiceDeInit(uint svcId)
        {
            var node = NodeSvcManager.Instance.Find((svcId));
            if(node != null)
            {
                node.Deinit();
            }
        }

        /// <summary>
        /// Does nothing outside the Excel process.
        /// </summary>
        private void Write(XLPosition wrPosition, XLCScreenTableParamsView qbParams, IList<IList<object>> dt)
        {
            if (Helpers.IsInExcelProcess())
            {
                using (var xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    var wr = new QuoteBoardXL(xlContextFactory);
                    // Formulas in unowned columns are captured before the board is written, so
                    // restoring them afterwards overwrites what the writer put there.
                    XLEasyCache unknownFieldsCache = getUnknownFieldsCache(qbParams, wrPosition, dt);
                    wr.Write(wrPosition, qbParams,_fieldDefinitions, dt);
                    unknownFieldsCache?.Write();
                }
            }
        }

        /// <summary>
        /// Returns null outside the Excel process, which leaves Add with no position.
        /// </summary>
        private XLPosition GetActiveCell()
        {
            if (Helpers.IsInExcelProcess())
            {
                using (var xlContextFactory = new XLContextFactory(XLLink.Application))
                {
                    return new QuoteBoardXL(xlContextFactory).GetActiveCell();
                }

            }
            else
            {
                return null ;
            }
            
        }
       



        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Stops every registered live board once; the dictionaries are not cleared and the
        /// singleton is not reset.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                foreach (var item in _allQuoteBoards)
                {
                    QuoteBoardServiceDeInit(item.Key);
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Holds either the formulas or the Value2 data of one block; reading one kind clears the
        /// other.
        /// </summary>
        private class XLEasyCacheBlock
        {
            XLEasyBlock myBlock;
            ICoreMatrixView myFormulas;
            ICoreMatrixView myValues2;
            public XLEasyCacheBlock(XLEasyBlock blk)
            {
                myBlock = new XLEasyBlock(blk);
                myFormulas = null;
                myValues2 = null;
            }

            /// <summary>
            /// Leaves both captures null, so Write does nothing until a Read method is called.
            /// </summary>
            public XLEasyCacheBlock(XLEasyCell cellFrom, int nRows, int nCols)
            {
                myBlock = new XLEasyBlock(cellFrom, nRows, nCols);
            }


            public XLEasyBlock Block
            {
                get
                {
                    return myBlock;
                }
            }

            /// <summary>
            /// Prefers formulas when both could be set, matching the order used by Write.
            /// </summary>
            public ICoreMatrixView Data
            {
                get
                {
                    return myFormulas ?? myValues2;
                }
            }

            public void ReadFormulas()
            {
                myFormulas = myBlock.Formulas;
                myValues2 = null;
            }

            public void ReadValues2()
            {
                myValues2 = myBlock.Values2;
                myFormulas = null;
            }

            /// <summary>
            /// Pushes the captured content back to the same block; formulas win over Value2.
            /// </summary>
            public void Write()
            {
                if (myFormulas != null)
                {
                    myBlock.Formulas = myFormulas;
                }
                else if (myValues2 != null)
                {
                    myBlock.Values2 = myValues2;
                }
            }
        }
        /// <summary>
        /// Ordered list of captured blocks restored together by Write.
        /// </summary>
        private class XLEasyCache
        {
            List<XLEasyCacheBlock> myItems = new List<XLEasyCacheBlock>();


            public void Clear()
            {
                myItems.Clear();
            }

            public void AddFormulas(XLEasyBlock blk)
            {
                var cacheItem = new XLEasyCacheBlock(blk);
                cacheItem.ReadFormulas();
                myItems.Add(cacheItem);
            }

            public void AddValues2(XLEasyBlock blk)
            {
                var cacheItem = new XLEasyCacheBlock(blk);
                cacheItem.ReadValues2();
                myItems.Add(cacheItem);
            }

            /// <summary>
            /// Restores blocks in the order they were added, so a later block overlapping an
            /// earlier one wins.
            /// </summary>
            public void Write()
            {
                foreach (var i in myItems)
                {
                    i.Write();
                }
            }

        }
        
    }
}
