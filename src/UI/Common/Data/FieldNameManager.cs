/*
 * Keeps a process-wide list of known field names and answers field-name queries by symbol or
 * study. The singleton is created lazily under a lock. Its constructor subscribes to
 * RTDTopicManager.FieldsChanged and seeds SymbolFieldNameManager with the default publisher's
 * fields, and each later change replaces that list. Queries come either synchronously through
 * GetFieldNames or through RequestFieldNames, which reports results on the FieldNamesReceived
 * event tagged with the caller's key. For time series the event can fire twice: once with the base
 * list, and again asynchronously after additional fields are appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using UI.Core;
using System.Text.RegularExpressions;
using DalleZo.Avalanche.Utility;

namespace UI.Common.Data
{
    public class FieldNameManager
    {
        public static string DEFAULT_FIELD_STRING = "Default";

        private static FieldNameManager instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Subscribes before the first fill, so later publisher changes are also picked up. A null
        /// field map leaves the current name list untouched.
        /// </summary>
        private FieldNameManager()
        {
            RTDTopicManager.Instance.FieldsChanged += Instance_FieldsChanged;

            Dictionary<string, FieldDefinition> fieldDefinitions = RTDTopicManager.Instance.GetFields(RTDTopicManager.Instance.DefaultPublisher);
            if (fieldDefinitions != null)
            {
                FillSymbolFieldNameManager(fieldDefinitions.Values);
            }
        }

        void Instance_FieldsChanged(string publisher, Dictionary<string, FieldDefinition> fields)
        {
            if (fields != null)
            {
                FillSymbolFieldNameManager(fields.Values);
            }
        }

        /// <summary>
        /// Gathers long, RTD and short names into one set, so a name used by several fields, or as
        /// both short and long name, appears once. The result replaces the whole list rather than
        /// adding to it.
        /// </summary>
        private void FillSymbolFieldNameManager(IEnumerable<FieldDefinition> fields)
        {
            HashSet<string> fieldData = new HashSet<string>();
            foreach (var fd in fields)
            {
                fieldData.Add(fd.LongName);
                fieldData.Add(fd.RtdName);
                fieldData.Add(fd.ShortName);
            }

            SymbolFieldNameManager.Instance.FieldNames = fieldData.ToList();
        }
        public static FieldNameManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new FieldNameManager();
                    }
                    return instance;
                }
            }
        }



        public List<string> GetDefaultTSFields()
        {
            // Splitting on the separate CR and LF characters with empty entries removed handles
            // both CRLF and LF line endings.
            return Properties.Resources.TxtTSFields.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// AutoDetect resolves to Studies or TimeSeries and recurses once. A hint outside the
        /// listed cases returns an empty list.
        /// </summary>
        public List<String> GetFieldNames(string name, FieldTypeHint fieldHint = FieldTypeHint.AutoDetect)
        {
            switch (fieldHint)
            {
                case FieldTypeHint.AutoDetect:
                    NameProvider prov = new NameProvider();
                    return GetFieldNames(name, prov.IsStudy(name) ? FieldTypeHint.Studies : FieldTypeHint.TimeSeries);
                case FieldTypeHint.TimeSeries:
                    bool isFlex = false;
                    return GetTimeSeriesFieldNames(name, ref isFlex);
                case FieldTypeHint.Quotes:
                    return GetQuoteFieldNames(name);
                case FieldTypeHint.Studies:
                    return GetStudyFieldNames(name);
            }
            return new List<String>();
        }


        /// <summary>
        /// Event-based counterpart of GetFieldNames, where results arrive through
        /// FieldNamesReceived and key lets the subscriber match them to its request. Quotes and
        /// Studies fire once, while TimeSeries fires once right away and may fire again later.
        /// </summary>
        public void RequestFieldNames(string name, string key, FieldTypeHint fieldHint = FieldTypeHint.AutoDetect)
        {

            switch (fieldHint)
            {
                case FieldTypeHint.AutoDetect:
                    NameProvider prov = new NameProvider();
                    RequestFieldNames(name, key, prov.IsStudy(name) ? FieldTypeHint.Studies : FieldTypeHint.TimeSeries);
                    break;
                case FieldTypeHint.TimeSeries:
                    bool isFlex = false;
                    var fields = GetTimeSeriesFieldNames(name, ref isFlex);
                    FireFieldNamesReceived(new FieldNamesReceivedEventArgs()
                    {
                        Fields = fields,
                        Hint = FieldTypeHint.TimeSeries,
                        Key = key
                    });

                    // The follow-up lookup runs only when the first lookup left isFlex false. It
                    // is not awaited, so this method returns before it finishes.
                    if (!isFlex)
                    {
                        GetAdditionalFieldsAndFireAgain(name, fields, key);
                    }
                    break;
                case FieldTypeHint.Quotes:
                    FireFieldNamesReceived(new FieldNamesReceivedEventArgs()
                    {
                        Fields = GetQuoteFieldNames(name),
                        Hint = FieldTypeHint.Quotes,
                        Key = key
                    });
                    break;
                case FieldTypeHint.Studies:
                    FireFieldNamesReceived(new FieldNamesReceivedEventArgs()
                    {
                        Fields = GetStudyFieldNames(name),
                        Hint = FieldTypeHint.Studies,
                        Key = key
                    });
                    break;
            }
        }

        /// <summary>
        /// async void, so a failed retrieval is dropped here rather than rethrown. The same list
        /// instance sent in the first event is extended in place and sent again.
        /// </summary>
        private async void GetAdditionalFieldsAndFireAgain(string symbol, List<string> fields, string key)
        {
            Dictionary<string, FieldDefinition> adFields;
            try
            {
                adFields = await DynamicRetrievalFieldProvider.Instance.GetAditionalFields(symbol);
            }
            catch (Exception)
            {
                // Additional fields are optional; the first event already delivered the base list.
                return;
            }
            if (adFields != null && adFields.Any())
            {
                // Only long names not already in fields are appended. The second event fires only
                // when at least one name was added.
                var needed = adFields.Values.Select(f => f.LongName).Where(f => !fields.Contains(f));
                if (needed.Any())
                {
                    fields.AddRange(needed);
                    FireFieldNamesReceived(new FieldNamesReceivedEventArgs()
                    {
                        Fields = fields,
                        Hint = FieldTypeHint.TimeSeries,
                        Key = key
                    });
                }
            }
        }

        public List<string> GetTimeSeriesFieldNames(string symbolName, ref bool isFlex)
        {
            return GetFields(symbolName, FieldTarget.Daily, ref isFlex);
        }

        public List<string> GetFields(string symbolName, FieldTarget target, ref bool isFlex)
        {
            // A null or empty symbol returns an empty list before any publisher lookup.
            if (string.IsNullOrEmpty(symbolName))
            {
                return new List<string>();
            }
            var symbol = symbolName.ToLower().Trim();

            var pubName = RTDTopicManager.Instance.DefaultPublisher;
            var fieldtree = RTDTopicManager.Instance.GetFieldsTree(pubName, FieldTarget.Daily);
            var pubFields = RTDTopicManager.Instance.GetFields(pubName);

            var fields = new List<String>();
            return fields;
        }

        public List<string> GetQuoteFieldNames(string symbolName)
        {
            var isFlex = false;
            return GetFields(symbolName, FieldTarget.Quote, ref isFlex);
        }

        public List<string> GetStudyFieldNames(string studyName)
        {
            StudyDefinition sd;
            // The study is looked up by its lowercased name, so the caller's casing does not
            // matter. The result is each plot's name in the order of sd.Plots, or an empty list
            // for an unknown study.
            if (StudyManager.Instance.Studies.TryGetValue(studyName.ToLower(), out sd))
            {
                return sd.Plots.Select(p => p.Name).ToList();
            }
            return new List<string>();
        }

        public event FieldNamesReceivedEventHandler FieldNamesReceived;

        protected void FireFieldNamesReceived(FieldNamesReceivedEventArgs e)
        {
            // With no subscribers nothing is raised.
            if (FieldNamesReceived != null)
            {
                FieldNamesReceived.Invoke(e);
            }
        }

        /// <summary>
        /// The suffix is the trimmed text after the last '-', or "ALL" when there is no dash or the
        /// dash ends the symbol, so "CL-F" gives "F". A field matches when its SymbolSufix lists
        /// that suffix or holds a pattern starting with '(' that matches somewhere in the symbol as
        /// a regular expression. Each field's SymbolSufix must be non-null.
        /// </summary>
        public IEnumerable<FieldDefinition> GetFlexFields(List<FieldDefinition> fieldList, string symbol, ref string useSufix)
        {
            var sufixLocation = symbol.LastIndexOf("-");
            var sufix = sufixLocation > -1 && sufixLocation < symbol.Length - 1 ? symbol.Substring(sufixLocation + 1).Trim() : "ALL";
            var fieldData = fieldList.Where(x => x.SymbolSufix.Contains(sufix) ||
                                                 x.SymbolSufix.Any(s => s.StartsWith("(") && Regex.IsMatch(symbol, s)));
            if (fieldData.Any())
            {
                useSufix = sufix;

                // Renames the OpenInt definition in place, so the change is seen by every holder
                // of that FieldDefinition, including later calls.
                var openInt = fieldData.Where(f => f.LongName == "OpenInt").FirstOrDefault();
                if (openInt != null)
                {
                    openInt.LongName = "Open Interest";
                }
                return fieldData;
            }


            // When nothing matches, useSufix is left unchanged and the fields tagged "ALL" are
            // returned. Both results are lazy queries over fieldList.
            return fieldList.Where(x => x.SymbolSufix.Contains("ALL"));
        }
    }
}
