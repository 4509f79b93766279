/*
 * Indexes CloudQuant datasets by name and by code. A collection is built from a configuration
 * dictionary, from a set of datasets, or empty. The configuration path builds one dataset per key,
 * and a dataset whose construction throws is logged and left out. Both lookups go through
 * DictionaryUtility.SafeGet. The dataset named "concordance", in any letter case, is left out by
 * the filtered views and by default iteration.
 */
using CommonUtility;
using RenviRio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmafkit.marketcenter.liberator.objects {
    public class LiberatorDataSetsCollection 
    {
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(LiberatorDataSetsCollection));
        public const string sConcordance = "concordance";
        private readonly Dictionary<string, CloudQuantDataSet> myDataSets;
        private readonly Dictionary<string, CloudQuantDataSet> myCodeToDataSet;

        /// <summary>
        /// When two datasets share a name or a code, the one met later overwrites the earlier
        /// entry. HashSet iteration order is not defined, so which one wins is not fixed.
        /// </summary>
        private LiberatorDataSetsCollection(HashSet<CloudQuantDataSet> dataSets) {
            myDataSets = new Dictionary<string, CloudQuantDataSet>();
            myCodeToDataSet = new Dictionary<string, CloudQuantDataSet>();
            foreach (var dataSet in dataSets)
            {
                myDataSets[dataSet.Name] = dataSet;
                myCodeToDataSet[dataSet.Code] = dataSet;
            }
        }

        public virtual CloudQuantDataSet GetCQDataSetByName(string name) {
            return DictionaryUtility.SafeGet(myDataSets, name);
        }

        public virtual CloudQuantDataSet GetCQDataSetByCode(string code) {
            return DictionaryUtility.SafeGet(myCodeToDataSet, code);
        }

        public virtual bool Empty {
            get {
                return myDataSets.Count == 0;
            }
        }

        public System.Collections.Generic.IEnumerable<CloudQuantDataSet> DataSets {
            get {
                return myDataSets.Values;
            }
        }

        /// <summary>
        /// Both this filter and ForEach ignore case, but this one compares ordinally and ForEach
        /// uses the current culture.
        /// </summary>
        public System.Collections.Generic.IEnumerable<CloudQuantDataSet> DataSetsWithoutConcordance {
            get {
                return myDataSets.Values.Where(ds => !ds.Name.Equals(sConcordance, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The default iteration skips the concordance dataset.
        /// </summary>
        public virtual void ForEach(Action<CloudQuantDataSet> consumer) {
            ForEach(true, consumer);
        }

        public virtual void ForEach(bool skipConcordance, Action<CloudQuantDataSet> consumer) {
            foreach (CloudQuantDataSet dataSet in myDataSets.Values) {
                if (skipConcordance && sConcordance.Equals(dataSet.Name, StringComparison.CurrentCultureIgnoreCase)) {
                    continue;
                }
                consumer(dataSet);
            }
        }

        public static LiberatorDataSetsCollection Create(Dictionary<string, object> dataSetsConfig) {
            var dataSets = new HashSet<CloudQuantDataSet>();
            // The key is used to fetch the nested JSON object and to name the dataset in the error
            // log. The collection indexes the dataset by its own Name and Code.
            foreach (string name in dataSetsConfig.Keys) {
                try {
                    dataSets.Add(CreateCQDataSet(JSONUtility.GetJSONObject(dataSetsConfig, name)));
                } catch (Exception e) {
                    sLogger.error("LiberatorDataSetsCollection.create() -> Error for data set (" + name + ") detected: " + e.Message);
                }
            }
            return new LiberatorDataSetsCollection(dataSets);
        }

        /// <summary>
        /// The given set is indexed as it is, with no configuration parsing or error logging.
        /// </summary>
        public static LiberatorDataSetsCollection Create(HashSet<CloudQuantDataSet> updatedDatasets) {
            return new LiberatorDataSetsCollection(updatedDatasets);
        }

        public static LiberatorDataSetsCollection CreateEmpty() {
            return new LiberatorDataSetsCollection(new HashSet<CloudQuantDataSet>());
        }

        private static CloudQuantDataSet CreateCQDataSet(Dictionary<string, object> dataSetConfig) {
            return new CloudQuantDataSet(dataSetConfig);
        }
    }
}
