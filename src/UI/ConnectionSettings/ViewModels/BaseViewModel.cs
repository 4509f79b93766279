/*
 * Base for view models that, when disposed, dispose every public property value that implements
 * IDisposable, so models held in properties go away with their view model. DisposeCommand wraps a
 * Dispose call on an IDisposable argument.
 */
using System;
using System.Windows.Input;
using UI.ConnectionSettings.Common;

namespace UI.ConnectionSettings.ViewModels
{
    public abstract class BaseViewModel : IDisposable
    {
        public ICommand DisposeCommand { get; } = new GenericCommand<IDisposable>(vm => vm.Dispose());

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // Every public property getter runs during disposal, DisposeCommand included. Null
                // values and values that are not IDisposable are skipped. A value that is also
                // held elsewhere is disposed here as well.
                if (disposing)
                {
                    // When disposing is true, dispose all property values that implement IDisposable.
                    foreach (var it in GetType().GetProperties())
                    {
                        (it.GetValue(this) as IDisposable)?.Dispose();
                    }
                }

                // Indicate that the instance has been disposed.
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
