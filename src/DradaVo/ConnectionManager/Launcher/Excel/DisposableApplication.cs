using System;
using System.Collections.Concurrent;
using Microsoft.Office.Interop.Excel;

namespace DradaVo.ConnectionManager.Launcher.Excel
{
    /// <summary>
    /// Wraps an application reference passed in as a plain object. Every member treats a reference
    /// that is not an Excel Application like null: it returns null or the default value, or does
    /// nothing, rather than throwing.
    /// </summary>
    internal sealed class DisposableApplication : IDisposable
    {
        #region рЯФС Fields

        private readonly object _comExcelRef;
        /// <summary>
        /// The wrapper is created on first access only. This lets Dispose tell whether one exists.
        /// </summary>
        private readonly Lazy<DisposableWorkbooks> _workbooks;

        /// <summary>
        /// Holds the windows handed out by ActiveWindow, so they are disposed on the next read or
        /// together with this instance.
        /// </summary>
        private readonly ConcurrentQueue<DisposableWindow> _activeWindows = new ConcurrentQueue<DisposableWindow>();

        private volatile bool _disposedValue;

        #endregion

        #region рЯФ® Methods

        /// <summary>
        /// Defines the locked application instance as the current instance of the <see cref="Microsoft.Office.Interop.Excel.Application"/> initialized by MS Excel.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Application"/>.
        /// </remarks>
        private Microsoft.Office.Interop.Excel.Application Application => _comExcelRef as Microsoft.Office.Interop.Excel.Application;

        /// <summary>
        /// Gets the name of the active workbook.
        /// </summary>
        public string ActiveWorkbookName
        {
            get
            {
                if (Application is Microsoft.Office.Interop.Excel.Application application)
                {
                    // The workbook wrapper is only needed to read the name, so it is disposed
                    // before the name is returned.
                    using (var workbook = new DisposableWorkbook(application.ActiveWorkbook))
                    {
                        return workbook.Name;
                    }
                }

                return null;
            }
        }

        public XlWindowState WindowState
        {
            // Without an application this yields default(XlWindowState), the enum's zero value,
            // and not a state read from a window.
            get => Application?.WindowState ?? default;

            set
            {
                if (Application is Microsoft.Office.Interop.Excel.Application application)
                {
                    application.WindowState = value;
                }
            }
        }

        /// <summary>
        /// Gets the active window.
        /// </summary>
        public DisposableWindow ActiveWindow
        {
            get
            {
                if (Application is Microsoft.Office.Interop.Excel.Application application)
                {
                    // Each read disposes the windows returned by earlier reads. A caller must stop
                    // using an earlier window once ActiveWindow is read again.
                    while (!_activeWindows.IsEmpty)
                    {
                        if (_activeWindows.TryDequeue(out DisposableWindow window)) window?.Dispose();
                    }

                    var inner = new DisposableWindow(application.ActiveWindow);
                    _activeWindows.Enqueue(inner);
                    return inner;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the application workbooks.
        /// </summary>
        public DisposableWorkbooks Workbooks => _workbooks.Value;

        #region 🏗️ Constructor

        public DisposableApplication(object application)
        {
            _comExcelRef = application;
            _workbooks = new Lazy<DisposableWorkbooks>(() =>
            {
                if (Application is Microsoft.Office.Interop.Excel.Application excel)
                {
                    return new DisposableWorkbooks(excel.Workbooks);
                }

                return null;
            });
        }

        #endregion

        #region вЩїпЄП Destructor

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // IsValueCreated is checked first because reading Value on its own would create a
                // workbooks wrapper only to dispose it.
                if (_workbooks.IsValueCreated && _workbooks.Value is DisposableWorkbooks workbooks)
                {
                    workbooks.Dispose();
                }

                while (!_activeWindows.IsEmpty)
                {
                    if (_activeWindows.TryDequeue(out DisposableWindow window)) window?.Dispose();
                }

                // The flag is set after cleanup, so repeated calls do nothing.
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer that will be called when the garbage collector gets called.
        /// </summary>
        ~DisposableApplication() => Dispose(disposing: false);

        /// <summary>
        /// Dispose all allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion
    }
}
