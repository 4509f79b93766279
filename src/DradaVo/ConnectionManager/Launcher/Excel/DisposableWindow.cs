using System;
using Microsoft.Office.Interop.Excel;

namespace DradaVo.ConnectionManager.Launcher.Excel
{
    /// <summary>
    /// Wraps a window reference passed in as a plain object. Members do nothing or return null when
    /// the reference is not an Excel Window.
    /// </summary>
    internal sealed class DisposableWindow : IDisposable
    {
        #region рЯФС Fields

        private readonly object _comExcelRef;
        private volatile DisposableApplication _application;

        private volatile bool _disposedValue;

        #endregion

        /// <summary>
        /// Defines the current instance of the <see cref="Microsoft.Office.Interop.Excel.Window"/> initialized by MS Excel.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Window"/>.
        /// </remarks>
        private Microsoft.Office.Interop.Excel.Window Window => _comExcelRef as Microsoft.Office.Interop.Excel.Window;

        #region рЯУП Properties

        /// <summary>
        /// True only for a null reference. A non-null object of another type reports false here,
        /// yet every member still ignores it.
        /// </summary>
        public bool IsNull => _comExcelRef == null;

        /// <summary>
        /// Sets the window state (maximized, minimized, normal).
        /// </summary>
        public XlWindowState WindowState { set
            {
                // Write-only. Without a window the assignment is dropped silently.
                if (Window is Microsoft.Office.Interop.Excel.Window window)
                {
                    window.WindowState = value;
                }
            } 
        }

        /// <summary>
        /// Retrieves the Application object that corresponds to the specified Window object. Read-only Application object.
        /// </summary>
        public DisposableApplication Application
        {
            get
            {
                // The application wrapper is created once, cached and owned by this window, which
                // disposes it. If there is no window, null is returned and creation is tried again
                // on the next read.
                if (_application is null)
                {
                    if (Window is Microsoft.Office.Interop.Excel.Window window)
                    {
                        _application = new DisposableApplication(window.Application);
                    }
                }

                return _application;
            }
        }

        #endregion

        #region рЯПЧпЄП Constructor
        /// <summary>
        /// Defines the current instance of the <see cref="Microsoft.Office.Interop.Excel.Window"/> initialized by MS Excel.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Window"/>.
        /// </remarks>
        public DisposableWindow(object window)
        {
            _comExcelRef = window;
        }
        #endregion

        #region вЩїпЄП Destructor

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Only an application that was actually read is disposed. No other wrapper is
                // held.
                _application?.Dispose();

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer that will be called when the garbage collector gets called.
        /// </summary>
        ~DisposableWindow() => Dispose(disposing: false);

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
