/*
 * Bindable enabled flag for a retrieve button: it starts true, and its setter raises
 * PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UI.Common.Controls
{
    public class RetrieveButtonStateViewModel : INotifyPropertyChanged
    {
        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
