using System.ComponentModel;

namespace UI.Common.Data
{
    /// <summary>
    /// One entry (symbol or field) of an item container. Name may end in a units-of-measure tag,
    /// "Field[USD/BBL]"; GetItemName gives the name without it.
    /// </summary>
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string _name;
        private bool _isSelected;

        public ItemViewModel(int id, string name)
        {
            Id = id;
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; }

        public string Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; OnPropertyChanged(nameof(Name)); } }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (_isSelected != value) { _isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        }

        public string EvalFlavor { get; set; }

        public bool UnitConvertible { get; set; }

        public bool ForexConvertible { get; set; }

        public string GetItemName()
        {
            int index = Name?.IndexOf('[') ?? -1;
            return index > 0 ? Name.Substring(0, index) : Name;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
