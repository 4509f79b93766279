/*
 * Rewrites symbols through a process-wide singleton holding matcher and processor pairs read from
 * JSON. Initialize takes an array of objects, each with a "symMatcher" and a "symProcessor"
 * object, builds both by their "id" values and registers the pair; ProcessSymbol then finds a
 * matcher that accepts the symbol and lets its processor rewrite it, returning the symbol
 * unchanged when none matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.dallezo.jmaf.dataaggregator;
using CommonUtility;
using fastJSON;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.sympreprocess {
    public class AdditionalFlexSymbolProcessorFactory {
        /// <summary>
        /// Matchers keep default reference equality, so every configured entry becomes its own key
        /// even when two share a pattern, and a second Initialize call adds to the pairs already
        /// stored.
        /// </summary>
        private readonly Dictionary<ISymbolMatcher, ISymbolProcessor> mySymbolProcessors =
            new Dictionary<ISymbolMatcher, ISymbolProcessor>();
        
        private AdditionalFlexSymbolProcessorFactory() {}

        public static AdditionalFlexSymbolProcessorFactory Instance {
            get { return MyHolder.sInstance; }
        }

        private ISymbolProcessor GetProcessor(ISymbolMatcher matcher) {
            return mySymbolProcessors[matcher];
        }

        public virtual string ProcessSymbol(string symbol) {
            var symbolMatcher =
                mySymbolProcessors.Keys.Where(x => x.MatchSymbol(symbol)).FirstOrDefault();
            var symbolProcessor = symbolMatcher != null ? mySymbolProcessors[symbolMatcher] : null;
            if (symbolProcessor == null) {
                return symbol;
            }

            return symbolProcessor.ProcessSymbol(symbol);
        }

        public virtual void Initialize(string jsonConfig) {
            if (string.IsNullOrWhiteSpace(jsonConfig)) {
                return;
            }

            var arrayList = JSON.Instance.Parse(jsonConfig) as ArrayList;
            for (int i = 0; i < arrayList.Count; i++) {
                var config = arrayList[i] as Dictionary<string, object>;
                var symMatcher =
                    CreateSymbolMatcher(JSONUtility.GetJSONObject(config, "symMatcher") as
                                            Dictionary<string, object>);

                var symProcessor =
                    CreateSymbolProcessor(JSONUtility.GetJSONObject(config, "symProcessor") as
                                              Dictionary<string, object>);

                // An unrecognized matcher or processor id yields null and stops parsing with an
                // exception; pairs registered from earlier elements stay in place.
                if (symMatcher == null || symProcessor == null) {
                    throw new Exception("Additional symbol processor parsing error, matcher: " + symMatcher + ", processor: " + symProcessor);
                }

                mySymbolProcessors[symMatcher] = symProcessor;
            }
        }

        private ISymbolMatcher CreateSymbolMatcher(Dictionary<string, object> matcherConfig) {
            // The id is trimmed before the switch, so " DefaultSymbolMatcher " picks the regex
            // matcher, which also reads "symRegex"; the data aggregator matcher takes its pattern
            // from DataAggregatorSymbolUtils.
            var id = JSONUtility.GetString(matcherConfig, DefaultSymbolMatcher.sID, null).Trim();
            switch (id) {
                case "DefaultSymbolMatcher":
                    return new DefaultSymbolMatcher(JSONUtility.GetString(matcherConfig,
                                                                          DefaultSymbolMatcher.
                                                                              sSymbolRegex, null));
                case "DataAggregatorSymbolMatcher":
                    return new DataAggregatorSymbolMatcher();
                default:
                    return null;
            }
        }

        private ISymbolProcessor CreateSymbolProcessor(Dictionary<string,object> symProcessorConfig) {
            var id = JSONUtility.GetString(symProcessorConfig, "id", null).Trim();
            if ("DataAggregatorSymbolProcessor".Equals(id)) {
                return new DataAggregatorSymbolProcessor(symProcessorConfig);
            }
            return null;
        }

        private interface ISymbolMatcher {
            bool MatchSymbol(string symbol);
        }

        private interface ISymbolProcessor {
            string ProcessSymbol(string symbol);
        }

        private class DefaultSymbolMatcher : ISymbolMatcher {
            public const string sID = "id";
            public const string sSymbolRegex = "symRegex";

            internal readonly string mySymRegex;

            public DefaultSymbolMatcher(string symRegex) {
                // The pattern is kept as written and matched without regard to case.
                mySymRegex = symRegex.Trim();
            }

            public bool MatchSymbol(string symbol) {
                // A new Regex is built on every call; unless the pattern is anchored, a match
                // anywhere inside the symbol counts.
                var regex = new Regex(mySymRegex, RegexOptions.IgnoreCase);
                return regex.IsMatch(symbol);
            }
        }

        private class DataAggregatorSymbolMatcher : DefaultSymbolMatcher {
            public DataAggregatorSymbolMatcher() : base(DataAggregatorSymbolUtils.SymbolRegex)
            {
            }
        }

        private class DataAggregatorSymbolProcessor : ISymbolProcessor {
            public const string sID = "id";
            public const string sSources = "sources";

            internal readonly IDictionary<string, string> mySourceToExtension;

            public DataAggregatorSymbolProcessor(Dictionary<string,object> symProcessorConfig) {
                this.mySourceToExtension = new Dictionary<string, string>();
                // "sources" is a flat array of alternating source names and suffixes, both trimmed
                // and upper-cased, so ["abc", " .x "] stores "ABC" mapped to ".X"; a later repeat
                // of a source overrides the earlier one.
                var sources = JSONUtility.GetJSONArray(symProcessorConfig, sSources);
                for (int i = 0; i < sources.Count; i += 2) {
                    mySourceToExtension[sources[i].ToString().Trim().ToUpper()] = sources[i + 1].ToString().Trim().ToUpper();
                }
            }

            public string ProcessSymbol(string symbol) {
                DataAggregatorSymbol groupDataAggregatorSymbol = DataAggregatorSymbol.Create(symbol);
                if (groupDataAggregatorSymbol == null) {
                    return symbol;
                }
                // The parsed source name is upper-cased to meet the stored keys, so with that
                // mapping a symbol whose source is "abc" gets ".X" appended; a missing or blank
                // suffix leaves the symbol as it was.
                string suffix = mySourceToExtension.ContainsKey(groupDataAggregatorSymbol.SourceName.ToUpper())
                    ? mySourceToExtension[groupDataAggregatorSymbol.SourceName.ToUpper()]
                    : null;
                if (!string.IsNullOrWhiteSpace(suffix)) {
                    return symbol + suffix;
                }
                return symbol;
            }
        }

        private class MyHolder {
            /// <summary>
            /// Holds the one shared instance returned by Instance; the private constructor keeps
            /// other code from creating more.
            /// </summary>
            internal static readonly AdditionalFlexSymbolProcessorFactory sInstance = new AdditionalFlexSymbolProcessorFactory();
        }
    }
}
