using System;
using Microsoft.Office.Interop.Excel;

namespace DradaVo.ConnectionManager.Launcher.Excel
{
    /// <summary>
    /// Wraps a workbook reference passed in as a plain object. Name and Activate return null or
    /// false when it is not an Excel Workbook.
    /// </summary>
    internal sealed class DisposableWorkbook : IDisposable
    {
        #region рЯФС Fields

        private readonly object _comExcelRef;

        private volatile bool _disposedValue;

        #endregion

        /// <summary>
        /// Defines the current instance of the <see cref="Microsoft.Office.Interop.Excel.Workbook"/> initialized by MS Excel.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Workbook"/>.
        /// </remarks>
        private Microsoft.Office.Interop.Excel.Workbook Workbook => _comExcelRef as Microsoft.Office.Interop.Excel.Workbook;

        #region рЯУП Properties

        /// <summary>
        /// Null when the reference is null or is not a Workbook.
        /// </summary>
        public string Name => Workbook?.Name;

        #endregion

        #region рЯПЧпЄП Constructor
        /// <summary>
        /// Defines the workbook instance.
        /// </summary>
        /// <remarks>
        /// The _comExcelRef object is modifiable. However, if the COM Excel chain includes any nested objects,
        /// these objects will remain concealed in the internals of the <see cref="Microsoft.Office.Interop.Excel.Workbook"/>.
        /// </remarks>
        public DisposableWorkbook(object workbook)
        {
            _comExcelRef = workbook;
        }
        #endregion

        #region рЯФ® Methods

        /// <summary>
        /// True once Activate has been called. False when there is no workbook. Exceptions thrown
        /// by the call are passed on to the caller.
        /// </summary>
        public bool Activate()
        {
            if (Workbook is Microsoft.Office.Interop.Excel.Workbook workbook)
            {
                workbook?.Activate();
                return true;
            }

            return false;
        }

        #endregion

        #region вЩїпЄП Destructor

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Disposal only sets the flag. This wrapper holds nothing else, and later calls
                // are no-ops.
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer that will be called when the garbage collector gets called.
        /// </summary>
        ~DisposableWorkbook() => Dispose(disposing: false);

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
