using System;
using System.Collections.Concurrent;
using Microsoft.Office.Interop.Excel;

namespace DradaVo.ConnectionManager.Launcher.Excel
{
    /// <summary>
    /// Caches wrappers by position and by name, so repeated lookups return the same instance and
    /// disposal reaches all of them.
    /// </summary>
    internal sealed class DisposableWorkbooks : IDisposable
    {
        #region рЯФС Fields

        private readonly object _comExcelRef;
        /// <summary>
        /// The two caches are separate. One workbook looked up both by index and by name gets two
        /// wrappers.
        /// </summary>
        private readonly ConcurrentDictionary<int, DisposableWorkbook> _workbooks = new ConcurrentDictionary<int, DisposableWorkbook>();
        private readonly ConcurrentDictionary<string, DisposableWorkbook> _associativeWorkbooks = new ConcurrentDictionary<string, DisposableWorkbook>();

        private volatile bool _disposedValue;


        #endregion

        /// <summary>
        /// Defines the current instance of the workbooks collection.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Workbooks"/>.
        /// </remarks>
        private Microsoft.Office.Interop.Excel.Workbooks Workbooks => _comExcelRef as Microsoft.Office.Interop.Excel.Workbooks;

        #region рЯУП Properties

        public DisposableWorkbook this[int i]
        {
            // Excel collections are 1-based, so index 1 is the first workbook. Entries are never
            // refreshed: after workbooks close or move, an index keeps returning the wrapper made
            // first. If the COM lookup throws, nothing is cached. In a race, the update delegate
            // keeps the first stored wrapper, so both callers receive that same instance.
            get =>
                _workbooks.TryGetValue(i, out DisposableWorkbook oldWorkbook)
                    ? oldWorkbook
                    : Workbooks is Workbooks workbooks
                        ? _workbooks.AddOrUpdate(i, index => new DisposableWorkbook(workbooks[index]), (_, oldValue) => oldValue)
                        : null;
        }

        public DisposableWorkbook this[string name]
        {
            // A null or empty name returns null without touching COM. Keys use the default
            // case-sensitive comparer, so "Book1" and "book1" are cached separately.
            get =>
                !string.IsNullOrEmpty(name)
                    ? _associativeWorkbooks.TryGetValue(name, out DisposableWorkbook wb)
                        ? wb
                        : Workbooks is Workbooks workbooks
                            ? _associativeWorkbooks.AddOrUpdate(name, key => new DisposableWorkbook(workbooks[key]), (_, oldValue) => oldValue)
                            : null
                    : null;
        }

        /// <summary>
        /// Zero when there is no workbooks collection.
        /// </summary>
        public int Count => Workbooks?.Count ?? 0;


        #endregion

        #region рЯПЧпЄП Constructor
        /// <summary>
        /// Defines the workbooks collection instance.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Workbooks"/>.
        /// </remarks>
        public DisposableWorkbooks(object workbooks)
        {
            _comExcelRef = workbooks;
        }
        #endregion

        #region вЩїпЄП Destructor

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Disposes every wrapper handed out by either indexer.
                foreach (var workbook in _workbooks.Values)
                {
                    workbook?.Dispose();
                }

                foreach (var workbook in _associativeWorkbooks.Values)
                {
                    workbook?.Dispose();
                }

                _disposedValue = true;
            }
        }


        /// <summary>
        /// Finalizer that will be called when the garbage collector gets called.
        /// </summary>
        ~DisposableWorkbooks() => Dispose(disposing: false);

        /// <summary>
        /// Dispose all allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
