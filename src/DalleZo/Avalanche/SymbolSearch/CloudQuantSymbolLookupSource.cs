using System.Collections.Generic;
using System.Linq;

using com.dallezo.jmafkit.marketcenter.liberator;
using com.dallezo.jmafkit.marketcenter.liberator.objects;
using com.dallezo.jmaf.tuple;

using CommonUtility;


namespace DalleZo.Avalanche.SymbolSearch
{
    /// <summary>
    /// Lazily created singleton that caches symbols from cloud datasets and fetches each dataset
    /// only once until ClearSourceResult.
    /// </summary>
    public class CloudQuantSymbolLookupSource
    {
        private static CloudQuantSymbolLookupSource ourInstance;
        private readonly List<Dictionary<ActiveField,object>> myResult;
        // List of dataset that were not loaded with symbol
        private readonly HashSet<string> mySymbolsNotFetchedForDataSets;

        private CloudQuantSymbolLookupSource()
        {
            myResult = new List<Dictionary<ActiveField, object>>();
            // by default no symbol have been fetched 
            mySymbolsNotFetchedForDataSets = new HashSet<string>(LiberatorService.Instance.GetDatasetNames());
        }

        public static CloudQuantSymbolLookupSource Instance
        {
            get
            {
                // Lazy creation has no locking, so first use from two threads could build two
                // instances.
                if (ourInstance == null)
                {
                    ourInstance = new CloudQuantSymbolLookupSource();
                }

                return ourInstance;
            }
        }

        public bool Enabled => LiberatorService.Enabled;

        public HashSet<string> Categories
        {
            get
            {
                if (!LiberatorService.Enabled)
                {
                    return new HashSet<string>();
                }

                return new HashSet<string>(LiberatorService.Instance.GetDatasetTitles());
            }
        }

        public SymbolLookupResponse Search(string value, HashSet<string> filter)
        {
            if (!LiberatorService.Enabled)
            {
                return new SymbolLookupResponse(new List<SymbolLookupRecord>(), new Dictionary<string, int>());
            }

            var cqSymbolField = StandardActiveFields.GetActiveFieldForName("cloud_quant_symbol");
            var cqDatasetField = StandardActiveFields.GetActiveFieldForName("cloud_quant_dataset");

            // Without both standard fields no row can be read, so an empty response is returned.
            if (cqSymbolField == null || cqDatasetField == null)
            {
                return new SymbolLookupResponse(new List<SymbolLookupRecord>(), new Dictionary<string, int>());
            }
            
            // Create a map of InternalName-Title of each dataset
            var cqInternalNameToFilterTitle = new Dictionary<string, string>();
            foreach (var cqInternalName in LiberatorService.Instance.GetDatasetNames())
            {
                cqInternalNameToFilterTitle[cqInternalName] = LiberatorService.Instance.GetCQDataSetByName(cqInternalName).Title;
            }
            
            // by default consider all categories as not queried
            var symbolsWithoutCategory = new HashSet<string>(cqInternalNameToFilterTitle.Keys);
            // no filtering, always take the queried dataset then update the not queried for next query
            if (filter.Count == 0)
            {
                // With no filter, every remaining dataset is loaded including inactive symbols,
                // and then all count as fetched.
                myResult.AddRange(LiberatorService.Instance.DataSetsLoader.LoadSymbolsFor(mySymbolsNotFetchedForDataSets, allRemaining: true));
                mySymbolsNotFetchedForDataSets.Clear();
            }
            else if (mySymbolsNotFetchedForDataSets.Count > 0)
            {
                // With a filter, only unfetched datasets whose title is in the filter are loaded;
                // the rest stay pending for a later query.
                var notFetchedDataSets = new HashSet<string>(mySymbolsNotFetchedForDataSets.Where(x => filter.Contains(cqInternalNameToFilterTitle[x])));
                if (notFetchedDataSets.Count != 0)
                {
                    myResult.AddRange(LiberatorService.Instance.DataSetsLoader.LoadSymbolsFor(notFetchedDataSets, false));
                    mySymbolsNotFetchedForDataSets.RemoveWhere(x => notFetchedDataSets.Contains(x));
                }
            }

            var records = new List<SymbolLookupRecord>();
            var groupingValues = new Dictionary<string, int>();

            // The query is upper-cased and matched as a substring of the upper-cased symbol; an
            // empty query matches everything.
            value = value.ToUpper();
            foreach (var cqSymbol in myResult)
            {
                // get the symbol from CQ and the display name for filters
                var symbol = (string)cqSymbol[cqSymbolField];
                var cqDataset = (string) cqSymbol[cqDatasetField];
                var cqDatasetDisplayName = DictionaryUtility.SafeGet<string, string>(cqInternalNameToFilterTitle, cqDataset);

                // exclude symbols that do not have a valid category
                if (string.IsNullOrEmpty(cqDatasetDisplayName))
                {
                    continue;
                }

                var ds = LiberatorService.Instance.GetCQDataSetByName(cqDataset);
                // This runs before filtering, so any dataset with cached rows counts as loaded
                // even when the filter then drops its rows.
                symbolsWithoutCategory.Remove(cqDataset);

                // filter out symbols which do not match the filters, if there are filters
                if (filter.Count > 0 && !filter.Contains(cqDatasetDisplayName))
                {
                    continue;
                }

                // filter out out symbols which do not match the query, if there is a query
                if (!string.IsNullOrEmpty(value) && !symbol.ToUpper().Contains(value))
                {
                    continue;
                }

                // count categories
                if(groupingValues.ContainsKey(cqDatasetDisplayName))
                {
                    groupingValues[cqDatasetDisplayName]++;
                }
                else
                {
                    groupingValues[cqDatasetDisplayName] = 1;
                }

                // The record shows the dataset's group as its type, the title as its exchange and
                // the description as its name, and it is always enabled.
                records.Add(new SymbolLookupRecord(ds.ServerToCloudQuantSymbolName(symbol), ds.Group, ds.Title, ds.Description, true));
            }
            // if some datasets have not been updated with their symbol, update the symboldatsetloaded
            if (symbolsWithoutCategory.Count >0 )
            {
                // Datasets with no cached rows are put back on the pending list so the next search
                // tries them again.
                mySymbolsNotFetchedForDataSets.UnionWith(symbolsWithoutCategory);
            }

            return new SymbolLookupResponse(records, groupingValues);
        }

        /// <summary>
        /// Drops all cached rows and marks every dataset as unfetched again.
        /// </summary>
        public virtual void ClearSourceResult()
        {
            myResult.Clear();
            // clear the symbols and create entries for clean up
            mySymbolsNotFetchedForDataSets.Clear();
            foreach (var dataset in LiberatorService.Instance.GetDatasetNames())
            {
                mySymbolsNotFetchedForDataSets.Add(dataset);
            }
        }
    }
    
}
