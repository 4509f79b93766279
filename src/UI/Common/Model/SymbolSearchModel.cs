using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace UI.Common.Model
{
    /// <summary>What the advanced symbol search asks for: the pattern, the filter string and the page offset.</summary>
    public class SymbolSearchRequestData
    {
        public string Pattern { get; set; } = string.Empty;
        public string Filter { get; set; } = string.Empty;
        public int Offset { get; set; }
        public bool IsInitSearch { get; set; }
    }

    /// <summary>One symbol found by the advanced symbol search, with its check mark.</summary>
    public class SymbolSearchResult : INotifyPropertyChanged
    {
        private bool isChecked;

        public SymbolSearchResult(string symbol, string type, string exchange, string name)
        {
            Symbol = symbol;
            Type = type;
            Exchange = exchange;
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Symbol { get; }
        public string Type { get; }
        public string Exchange { get; }
        public string Name { get; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }
    }

    /// <summary>
    /// A node of the search filter tree. A taxonomy node loads its children when first expanded,
    /// through GetTaxonomyEvent (key, path). UpdateIsChecked derives each folder's check state
    /// from its children (null when mixed).
    /// </summary>
    public class SymbolTreeViewItem : INotifyPropertyChanged
    {
        private bool? isChecked = false;
        private bool isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<string, string> GetTaxonomyEvent;

        public string Key { get; set; }
        public string Label { get; set; }
        public string Path { get; set; }
        public int HitCount { get; set; }
        public bool IsTaxonomy { get; set; }
        public bool Entitled { get; set; }
        public bool HasChildren => Children.Count > 0;
        public ObservableCollection<SymbolTreeViewItem> Children { get; set; } = new ObservableCollection<SymbolTreeViewItem>();

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value.HasValue)
                {
                    foreach (SymbolTreeViewItem child in Children)
                        child.IsChecked = value;
                }
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value) return;
                isExpanded = value;
                if (value && IsTaxonomy && GetTaxonomyEvent != null)
                {
                    Action<string, string> load = GetTaxonomyEvent;
                    GetTaxonomyEvent = null;
                    load(Key, Path);
                }
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>Sets every folder's check state from its children, bottom up.</summary>
        public void UpdateIsChecked()
        {
            if (Children.Count == 0) return;
            foreach (SymbolTreeViewItem child in Children)
                child.UpdateIsChecked();
            bool? first = Children[0].IsChecked;
            isChecked = Children.All(c => c.IsChecked == first) ? first : null;
            OnPropertyChanged(nameof(IsChecked));
        }

        /// <summary>A deep copy of the tree below this node (handlers are not copied).</summary>
        public SymbolTreeViewItem Copy()
        {
            var copy = new SymbolTreeViewItem
            {
                Key = Key,
                Label = Label,
                Path = Path,
                HitCount = HitCount,
                IsTaxonomy = IsTaxonomy,
                Entitled = Entitled,
                isChecked = isChecked,
                isExpanded = isExpanded
            };
            foreach (SymbolTreeViewItem child in Children)
                copy.Children.Add(child.Copy());
            return copy;
        }

        /// <summary>Shown unless SetFilterTreeFoldersVisibility hides it.</summary>
        public System.Windows.Visibility Visibility
        {
            get { return visibility; }
            set
            {
                if (visibility == value) return;
                visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }
        private System.Windows.Visibility visibility = System.Windows.Visibility.Visible;

        /// <summary>Unticks this node and everything below it.</summary>
        public void Reset()
        {
            IsChecked = false;
            foreach (SymbolTreeViewItem child in Children)
                child.Reset();
        }

        /// <summary>This node or the first node below it (depth first) with the key, else null.</summary>
        public SymbolTreeViewItem Find(string key)
        {
            if (Key == key) return this;
            foreach (SymbolTreeViewItem child in Children)
            {
                var found = child.Find(key);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// The keys of every ticked node of the tree, depth first, bar-delimited with a bar at each end
        /// ("|F|F.EX|"); empty when nothing is ticked.
        /// </summary>
        public string GetFilter()
        {
            var keys = new List<string>();
            AddCheckedKeys(keys);
            return keys.Count == 0 ? string.Empty : "|" + string.Join("|", keys) + "|";
        }

        private void AddCheckedKeys(List<string> keys)
        {
            if (IsChecked == true && !string.IsNullOrWhiteSpace(Key))
                keys.Add(Key);
            foreach (SymbolTreeViewItem child in Children)
                child.AddCheckedKeys(keys);
        }

        /// <summary>Ticks the node of the exact-match filter.</summary>
        public void SetIsExact()
        {
            IsChecked = true;
        }

        /// <summary>
        /// Shows every folder below this node, or only those with hits (taxonomy folders, whose hits
        /// are not counted, stay shown).
        /// </summary>
        public void SetFilterTreeFoldersVisibility(bool showAllFolders)
        {
            foreach (SymbolTreeViewItem child in Children)
            {
                child.Visibility = showAllFolders || child.IsTaxonomy || child.HitCount != 0
                    ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                child.SetFilterTreeFoldersVisibility(showAllFolders);
            }
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
