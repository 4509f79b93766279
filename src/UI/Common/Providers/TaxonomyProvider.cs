using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Common;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace UI.Common.Providers
{
    /// <summary>One child of a taxonomy node.</summary>
    public class TaxonomyChild
    {
        public string myName;
        public string myPath;
        public bool myHasChildren;
    }

    /// <summary>The children the taxonomy service gave for a path.</summary>
    public class TaxonomyResult
    {
        public string myPath;
        public List<TaxonomyChild> myChildren = new List<TaxonomyChild>();
    }

    /// <summary>Asks the taxonomy service for the children of a path; TaxonomyReady follows with myTaxonomyResult filled.</summary>
    public class TaxonomyProvider : IDisposable
    {
        private SymbolTaxonomyService myService;

        public TaxonomyResult myTaxonomyResult = new TaxonomyResult();

        public event EventHandler TaxonomyReady;

        public void GetChildren(string path)
        {
            myTaxonomyResult = new TaxonomyResult { myPath = path };
            using (var taxonomyParams = new XLSymbolTaxonomyParams())
            {
                taxonomyParams.Path.Set(path);
                myService?.Deinit();
                myService = myService ?? new SymbolTaxonomyService();
                myService.Init(taxonomyParams, OnStatusChanged);
            }
        }

        private void OnStatusChanged(INodeSvcT<XLSymbolTaxonomyParamsView, TFlatListView<TSymbolTaxonomy, TSymbolTaxonomyView>> service)
        {
            if (!service.IsError)
            {
                foreach (var row in service.RpView.AsEnumerable())
                {
                    myTaxonomyResult.myChildren.Add(new TaxonomyChild
                    {
                        myName = row.Name.Value,
                        myPath = row.Path.Value,
                        myHasChildren = row.HasChildren.Value
                    });
                }
            }
            TaxonomyReady?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            myService?.Deinit();
            myService = null;
        }
    }
}
