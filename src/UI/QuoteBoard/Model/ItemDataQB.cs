using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace UI.QuoteBoard.Model
{
    /// <summary>
    /// A node of the quote board's underlying tree: a folder (no UnderlyingID) or an instrument.
    /// Checking a node checks everything below it; a folder shows null when only part of it is
    /// checked. Paths are the names below the synthetic root, joined with "|".
    /// </summary>
    public class ItemDataQB : INotifyPropertyChanged
    {
        private bool? _isChecked = false;

        public ItemDataQB(int? underlyingId, string name)
        {
            UnderlyingID = underlyingId;
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int? UnderlyingID { get; }

        public string Name { get; }

        public List<ItemDataQB> Children { get; } = new List<ItemDataQB>();

        public ItemDataQB Parent { get; private set; }

        public bool IsInitiallySelected { get; set; }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>Links every node below this one to its parent.</summary>
        public void Initialize()
        {
            foreach (ItemDataQB child in Children)
            {
                child.Parent = this;
                child.Initialize();
            }
        }

        /// <summary>The names from the top folder (below the root) down to this node.</summary>
        public List<string> GetListPath()
        {
            var path = new List<string>();
            for (ItemDataQB node = this; node != null && node.Parent != null; node = node.Parent)
            {
                path.Insert(0, node.Name);
            }
            return path;
        }

        /// <summary>The folder's path in upper case, ending with "|" ("ALL|" for the All folder).</summary>
        public string GetFolderPath()
        {
            return string.Join("|", GetListPath()).ToUpper() + "|";
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked)
                return;
            _isChecked = value;

            if (updateChildren && _isChecked.HasValue)
            {
                foreach (ItemDataQB child in Children)
                {
                    child.SetIsChecked(_isChecked, true, false);
                }
            }

            if (updateParent)
            {
                Parent?.VerifyCheckState();
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
        }

        private void VerifyCheckState()
        {
            bool? state = null;
            if (Children.Count > 0)
            {
                bool? first = Children[0].IsChecked;
                state = Children.All(c => c.IsChecked == first) ? first : null;
            }
            SetIsChecked(state, false, true);
        }
    }
}
