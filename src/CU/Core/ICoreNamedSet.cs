
/*
 * Reads a set of named items by position or by name, and adds or removes them by item, name or
 * position.
 */
namespace CU.Core {

    #region (*) ICoreNamedSet<TNamedItem>

    public interface ICoreNamedSet<TNamedItem> where TNamedItem : ICoreNamed {
        int Count { get; }
        int IndexOf(string name);
        string NameAt(int index);
        TNamedItem GetAt(int index);
        TNamedItem Get(string colName);
        bool Add(TNamedItem item);
        bool Remove(string colName);
        bool RemoveAt(int index);
        void RemoveAll();
    }
    #endregion
}
