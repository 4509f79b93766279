/*
 * Represents one aggregated-data symbol of the form AGG@ALIAS[SOURCE=NAME|CRITERIA] and keeps its
 * derived forms in step with each other. A symbol is built either from a source definition object
 * or by parsing text with DataAggregatorSymbolUtils.SymbolPattern. The Create factories log an
 * error and return null rather than throw. Each constructor and the Alias and Criteria setters
 * call UpdateSymbol. It regenerates the query text, the symbol string and the decoded
 * DataAggregatorSymbolQuery from alias, source name and criteria, and clears the cached
 * description, which is rebuilt from the decoded query on the next read.
 */
using RenviRio;
using System;
using System.Text.RegularExpressions;
using com.dallezo.jmaf.dataaggregator.dictionary;
using com.dallezo.jmaf.dataaggregator.query;

namespace com.dallezo.jmaf.dataaggregator
{
    public class DataAggregatorSymbol
    {
        /// <summary>
        /// Canonical text rebuilt by UpdateSymbol; it can differ in casing from the text given to
        /// Create(string), since alias and criteria are uppercased and Source= becomes SOURCE=.
        /// </summary>
        private string symbol;
        /// <summary>
        /// Source name as given; when the symbol was parsed from text this is the only source
        /// identity held and source stays null.
        /// </summary>
        private readonly string sourceName;
        private DataAggregatorSourceDefinition source;
        private string alias;
        private string criteria;
        /// <summary>
        /// Output of GenerateQuery, e.g. SOURCE=TRADES|PRICE&gt;5, or null when source name or
        /// criteria is blank.
        /// </summary>
        private string query;

        /// <summary>
        /// Null whenever decoding produced no elements, which also makes SymbolDescription null.
        /// </summary>
        private DataAggregatorSymbolQuery symbolQuery;
        private string symbolDescription;

        /// <summary>
        /// Returns null with a logged error when any argument is null; empty alias or criteria
        /// strings are accepted.
        /// </summary>
        public static DataAggregatorSymbol Create(DataAggregatorSourceDefinition source, string alias, string criteria)
        {
            if (source == null) {
                logger.error("DataAggregatorSymbol create: missing DataAggregatorSourceDefinition");
                return null;
            }
            if (alias == null) {
                logger.error("DataAggregatorSymbol create: missing alias");
                return null;
            }
            if (criteria == null) {
                logger.error("DataAggregatorSymbol create: missing criteria");
                return null;
            }

            return new DataAggregatorSymbol(source, alias, criteria);
        }

        public static DataAggregatorSymbol Create(string symbol)
        {
            if (symbol == null) {
                logger.error("DataAggregatorSymbol create: missing symbol");
                return null;
            }

            // Groups follow the pattern: 1 is the alias, 2 the source name up to the first '|', 3
            // everything after it as criteria. Matching ignores case, so agg@x[source=t|a=1] is
            // accepted.
            var match = DataAggregatorSymbolUtils.SymbolPattern.Match(symbol);
            if (!match.Success) {
                logger.error("DataAggregatorSymbol create: invalid symbol (unknown format)");
                return null;
            }

            var sourceName = match.Groups[2].Value;
            if (sourceName == null) {
                logger.error("DataAggregatorSymbol create: missing source");
                return null;
            }

            var alias = match.Groups[1].Value;
            if (alias == null) {
                logger.error("DataAggregatorSymbol create: missing alias");
                return null;
            }

            var criteria = match.Groups[3].Value;
            if (criteria == null) {
                logger.error("DataAggregatorSymbol create: missing criteria");
                return null;
            }

            return new DataAggregatorSymbol(sourceName, alias, criteria);
        }

        /// <summary>
        /// Keeps the definition so the criteria are decoded against its criteria definitions; alias
        /// and criteria are uppercased before the symbol is built.
        /// </summary>
        private DataAggregatorSymbol(DataAggregatorSourceDefinition source, string alias, string criteria)
        {
            this.sourceName = source.name;
            this.source = source;
            this.alias = alias.ToUpper();
            this.criteria = criteria.ToUpper();
            UpdateSymbol();
        }

        /// <summary>
        /// Text-only variant: no definition is held, so the criteria go through the generic name,
        /// operator and value parser.
        /// </summary>
        private DataAggregatorSymbol(string source, string alias, string criteria)
        {
            this.sourceName = source;
            this.alias = alias.ToUpper();
            this.criteria = criteria.ToUpper();
            UpdateSymbol();
        }

        /// <summary>
        /// Worked example: source Trades, alias my, criteria price&gt;5 give query
        /// SOURCE=TRADES|PRICE&gt;5 and symbol AGG@MY[SOURCE=TRADES|PRICE&gt;5]. When the query is
        /// null the brackets stay empty, as in AGG@MY[].
        /// </summary>
        private void UpdateSymbol()
        {
            query = DataAggregatorSymbolUtils.GenerateQuery(this.sourceName, this.criteria);
            symbol = "AGG@" + this.alias + "[" + query + "]";
            symbolDescription = null;
            // With a definition, its criteria definitions recognise each '|' piece; without one,
            // the text is split on '|', ';' and ',' and read as name, operator and values.
            if (source != null) {
                symbolQuery = DataAggregatorSymbolQuery.Decode(source, criteria);
            }
            else {
                symbolQuery = DataAggregatorSymbolQuery.Decode(this.sourceName, this.criteria);
            }
        }

        public virtual string SourceName {
            get { return sourceName; }
        }

        private void UpdateSource()
        {
            if (source == null) {
                this.source = null;
                if (source != null) {
                    this.symbolQuery = DataAggregatorSymbolQuery.Decode(source, criteria);
                    this.symbolDescription = null;
                }
            }
        }

        public virtual DataAggregatorSourceDefinition Source {
            get {
                UpdateSource();
                return source;
            }
        }

        public virtual string Symbol {
            get { return symbol; }
        }

        public virtual string Alias {
            get { return alias; }
            set {
                // Null is rejected before any state changes; otherwise the alias is uppercased and
                // every derived value rebuilt.
                if (value == null) {
                    throw new ArgumentException("missing alias");
                }
                this.alias = value.ToUpper();
                UpdateSymbol();
            }
        }

        public virtual string Query {
            get { return query; }
        }

        public virtual string Criteria {
            get { return criteria; }
            set {
                // The value is stored as given; GenerateQuery uppercases it inside Query and
                // Symbol, while Criteria and the decoded query keep the caller's casing.
                this.criteria = value;
                if (value == null) {
                    throw new ArgumentException("missing criteria");
                }
                UpdateSymbol();
            }
        }

        public virtual string SymbolDescription {
            // The description is cached after first use; it is cleared whenever the symbol is
            // rebuilt.
            get {
                UpdateSource();
                // A null symbolQuery means Decode found nothing, so there is no description to
                // build or cache.
                if (this.symbolQuery != null) {
                    if (this.symbolDescription == null) {
                        this.symbolDescription = this.symbolQuery.Description;
                    }
                    return this.symbolDescription;
                }
                return null;
            }
        }

        public virtual DataAggregatorSymbolQuery SymbolQueryObject {
            get {
                UpdateSource();
                return symbolQuery;
            }
        }

        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(DataAggregatorSymbol));
    }
}
