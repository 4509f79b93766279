/*
 * Holds DisposableWindow wrappers as a list and, when disposed or finalized, disposes each one,
 * which also disposes any application wrapper that window has created.
 */
using System;
using System.Collections.Generic;

namespace DradaVo.ConnectionManager.Launcher.Excel
{
    internal sealed class DisposableWindows : List<DisposableWindow>, IDisposable
    {
        #region 🔑 Fields

        /// <summary>
        /// Set after the first cleanup, so any later Dispose or finalizer call does nothing.
        /// </summary>
        private volatile bool _disposedValue;

        #endregion

        public DisposableWindows() { }

        #region вЩїпЄП Destructor

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                foreach (var window in this)
                {
                    // The list accepts null entries, so they are skipped.
                    window?.Dispose();
                }

                // Emptied after disposal so the list holds no disposed wrappers.
                Clear();

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer that will be called when the garbage collector gets called.
        /// </summary>
        ~DisposableWindows() => Dispose(disposing: false);

        /// <summary>
        /// Dispose all allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
