using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UI.Common.Data
{
    /// <summary>
    /// The entries of an item container in display order, each with an Id unique in this list, and
    /// their selection.
    /// </summary>
    public class ItemListViewModel
    {
        private readonly ObservableCollection<ItemViewModel> items = new ObservableCollection<ItemViewModel>();
        private int nextId;

        public int Count => items.Count;

        public ObservableCollection<ItemViewModel> GetAll() => items;

        public IList<string> GetAllNames() => items.Select(i => i.Name).ToList();

        public ItemViewModel Get(int id) => items.FirstOrDefault(i => i.Id == id);

        public int IndexOf(ItemViewModel item) => items.IndexOf(item);

        public IList<ItemViewModel> GetSelected() => items.Where(i => i.IsSelected).ToList();

        public IList<string> GetSelectedNames() => items.Where(i => i.IsSelected).Select(i => i.Name).ToList();

        public void Clear() => items.Clear();

        public void AddRange(IList<string> names)
        {
            InsertRange(items.Count, names);
        }

        public void InsertRange(int index, IList<string> names)
        {
            if (names == null) return;
            index = Math.Max(0, Math.Min(index, items.Count));
            foreach (string name in names)
            {
                items.Insert(index++, new ItemViewModel(nextId++, name));
            }
        }

        public void Remove(ItemViewModel item) => items.Remove(item);

        public void RemoveRange(IList<ItemViewModel> toRemove)
        {
            foreach (ItemViewModel item in toRemove.ToList())
            {
                items.Remove(item);
            }
        }

        public void SelectAll(bool selected)
        {
            foreach (ItemViewModel item in items)
            {
                item.IsSelected = selected;
            }
        }

        /// <summary>Sets the selection of the items between two positions, both included, in either order.</summary>
        public void Select(bool selected, int from, int to)
        {
            if (from > to) { int t = from; from = to; to = t; }
            for (int i = Math.Max(0, from); i <= to && i < items.Count; i++)
            {
                items[i].IsSelected = selected;
            }
        }

        /// <summary>Moves the selected items, in their order, to the target's position.</summary>
        public void MoveSelected(ItemViewModel target)
        {
            if (target == null || target.IsSelected) return;
            List<ItemViewModel> selected = items.Where(i => i.IsSelected).ToList();
            int targetIndex = items.IndexOf(target);
            bool after = selected.Count > 0 && items.IndexOf(selected[0]) < targetIndex;
            foreach (ItemViewModel item in selected)
            {
                items.Remove(item);
            }
            int index = items.IndexOf(target) + (after ? 1 : 0);
            foreach (ItemViewModel item in selected)
            {
                items.Insert(index++, item);
            }
        }
    }
}
