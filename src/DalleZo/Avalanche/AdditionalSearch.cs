/*
 * Declares a symbol search component: a designator, a title, string hits, an entry control, a
 * kit-prefix switch, multi-search and symbol-type filter settings, and a call that starts the
 * search.
 */
using System.Windows.Forms;
namespace DalleZo.Avalanche
{
    public interface AdditionalSearch
    {
        string Designator { get; }
        string Title { get; }
        string[] Hits { get; }
        bool AppendKitPrefix { set; }
        void SetMulti(bool multiSearch);
        void SetSymbolTypeFilter(SymbolType stFilter);
        Control SearchEntryControl { get; }
        void InitiateSymbolSearch();
    }
}
