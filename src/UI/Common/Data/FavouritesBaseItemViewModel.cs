using System.ComponentModel;

namespace UI.Common.Data
{
    /// <summary>
    /// Common part of the favourites side bar's nodes (categories and their items): the text shown,
    /// its tooltip and the tree's selection, edit and read-only state, all bindable.
    /// </summary>
    public abstract class FavouritesBaseItemViewModel : INotifyPropertyChanged
    {
        private string _text;
        private string _tooltip;
        private bool _isSelected;
        private bool _isInEditableMode;
        private bool _isReadOnly;

        protected FavouritesBaseItemViewModel(string text)
        {
            _text = text;
        }

        protected FavouritesBaseItemViewModel(FavouritesBaseItemViewModel prev)
        {
            _text = prev.Text;
            _tooltip = prev.Tooltip;
            _isReadOnly = prev.IsReadOnly;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get { return _text; }
            set { if (_text != value) { _text = value; NotifyPropertyChanged(nameof(Text)); } }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { if (_tooltip != value) { _tooltip = value; NotifyPropertyChanged(nameof(Tooltip)); } }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (_isSelected != value) { _isSelected = value; NotifyPropertyChanged(nameof(IsSelected)); } }
        }

        public bool IsInEditableMode
        {
            get { return _isInEditableMode; }
            set { if (_isInEditableMode != value) { _isInEditableMode = value; NotifyPropertyChanged(nameof(IsInEditableMode)); } }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { if (_isReadOnly != value) { _isReadOnly = value; NotifyPropertyChanged(nameof(IsReadOnly)); } }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
