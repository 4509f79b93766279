using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Base;
using DORLABEX.Base.SymbolSearch;
using UI.Common.Data;
using UI.Common.Model;

namespace UI.Common.Providers
{
    /// <summary>
    /// Runs one symbol search (pattern, filter, page) on the symbol search service; SymbolSearchReady
    /// follows with SymbolSearchResult filled: the filter folders and the page of symbols.
    /// </summary>
    public class SymbolSearchProvider : IDisposable
    {
        private const int PageSize = 100;
        private SymbolSearchSvc myService;

        public SearchResult SymbolSearchResult { get; private set; } = new SearchResult();

        public event EventHandler SymbolSearchReady;

        public void Search(SearchDataRequest request)
        {
            using (var searchParams = new XLSymbolSearchParams())
            {
                searchParams.Query.Set(request.myPattern ?? string.Empty);
                searchParams.Filter.Set(request.myFilter ?? string.Empty);
                searchParams.Start.Set(request.myOffset);
                searchParams.Rows.Set(string.IsNullOrEmpty(request.myPattern) ? 0 : PageSize);
                myService?.Deinit();
                myService = myService ?? new SymbolSearchSvc();
                myService.Init(searchParams, OnStatusChanged);
            }
        }

        private void OnStatusChanged(INodeSvcT<XLSymbolSearchParamsView, TSymbolSearchView> service)
        {
            var result = new SearchResult { Root = new SymbolSearchFolder { Key = "root", Label = string.Empty } };
            if (!service.IsError)
            {
                var view = service.RpView;
                var folders = new Dictionary<string, SymbolSearchFolder>();
                foreach (var filter in view.Filters.AsEnumerable())
                {
                    string key = filter.Key.Value;
                    var folder = new SymbolSearchFolder
                    {
                        Key = key,
                        Label = filter.DisplayName.Value,
                        Path = filter.Path.Value,
                        HasChildren = filter.HasChildren.Value,
                        Level = key.Split('.').Length - 1,
                        HitCount = HitCountOf(filter.DisplayName.Value)
                    };
                    folders[key] = folder;
                    int dot = key.LastIndexOf('.');
                    if (dot > 0 && folders.TryGetValue(key.Substring(0, dot), out var parent))
                        parent.Children.Add(folder);
                    else
                        result.Root.Children.Add(folder);
                }
                foreach (var hit in view.Symbols.AsEnumerable())
                {
                    result.Symbols.Add(new SymbolSearchResult(hit.Symbol.Value, hit.Type.Value, hit.Exchange.Value, hit.Name.Value));
                }
            }
            SymbolSearchResult = result;
            SymbolSearchReady?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The number in a label such as "Futures (120)", or 0.</summary>
        private static int HitCountOf(string label)
        {
            int open = label?.LastIndexOf('(') ?? -1;
            int close = label?.LastIndexOf(')') ?? -1;
            return open >= 0 && close > open && int.TryParse(label.Substring(open + 1, close - open - 1), out int count) ? count : 0;
        }

        public void Dispose()
        {
            myService?.Deinit();
            myService = null;
        }
    }
}
