using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UI.Core
{
    /// <summary>A list of names (symbols, fields, formulas), each with an optional tooltip; dragged between the panels.</summary>
    public interface ICoreNameList : IEnumerable<string>
    {
        int Count { get; }
        string this[int index] { get; }
        string GetToolTip(int index);
    }

    /// <summary>A named category of names, as the favourites side bars show it.</summary>
    public interface ICoreCategory
    {
        string Name { get; }
        ICoreNameList Items { get; }
    }

    public interface ICoreCategoryList : IEnumerable<ICoreCategory>
    {
        int Count { get; }
    }

    [Serializable]
    public class CoreNameList : ICoreNameList
    {
        private readonly List<string> names;
        private readonly List<string> tips;

        public CoreNameList(IEnumerable<string> names, IEnumerable<string> tips = null)
        {
            this.names = names?.ToList() ?? new List<string>();
            this.tips = tips?.ToList() ?? new List<string>();
        }

        public int Count => names.Count;

        public string this[int index] => names[index];

        /// <summary>The tooltip of the name at index, or null when it has none.</summary>
        public string GetToolTip(int index)
        {
            return index >= 0 && index < tips.Count ? tips[index] : null;
        }

        public IEnumerator<string> GetEnumerator() => names.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class CoreNameCategory : ICoreCategory
    {
        public CoreNameCategory(string name, IEnumerable<string> items, IEnumerable<string> tips = null)
        {
            Name = name;
            Items = new CoreNameList(items, tips);
        }

        public CoreNameCategory(string name, ICoreNameList items)
        {
            Name = name;
            Items = items ?? new CoreNameList(null);
        }

        public string Name { get; }

        public ICoreNameList Items { get; }
    }

    [Serializable]
    public class CoreNameCategoryList : ICoreCategoryList
    {
        private readonly List<ICoreCategory> categories;

        public CoreNameCategoryList()
        {
            categories = new List<ICoreCategory>();
        }

        public CoreNameCategoryList(IEnumerable<ICoreCategory> categories)
        {
            this.categories = categories?.ToList() ?? new List<ICoreCategory>();
        }

        public int Count => categories.Count;

        public ICoreCategory this[int index] => categories[index];

        public void Add(ICoreCategory category)
        {
            categories.Add(category);
        }

        public IEnumerator<ICoreCategory> GetEnumerator() => categories.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
