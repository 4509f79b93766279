using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UI.ConnectionSettings.Common
{
    /// <summary>Base of the settings models: raises PropertyChanged for the calling property.</summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
