/*
 * Decodes the criteria part of an aggregated-data symbol into query elements and renders them as a
 * readable description. Decode has two paths: with a source definition, each '|' piece is offered
 * to the definition's query criteria and the results are merged by criteria definition. With only
 * a source name, the text is split on '|', ';' and ',' and parsed as name, operator and values.
 * Both paths return null when nothing decodes, so a query always holds at least one element.
 * Fields are set once in the constructors, which copy the element collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.dallezo.jmaf.dataaggregator.dictionary;

namespace com.dallezo.jmaf.dataaggregator.query
{
    public class DataAggregatorSymbolQuery
    {
        private readonly string query;
        private readonly DataAggregatorSourceDefinition source;
        private readonly string sourceName;
        private readonly List<DataAggregatorSymbolQueryElement> elements;

        private DataAggregatorSymbolQuery(DataAggregatorSourceDefinition source, string query, ICollection<DataAggregatorSymbolQueryElement> elements)
        {
            this.source = source;
            // Needs a non-null source; Decode checks this before calling.
            sourceName = this.source.name;
            this.query = query;
            this.elements = new List<DataAggregatorSymbolQueryElement>(elements);
        }

        private DataAggregatorSymbolQuery(string sourceName, string query, ICollection<DataAggregatorSymbolQueryElement> elements)
        {
            this.source = null;
            this.sourceName = sourceName;
            this.query = query;
            this.elements = new List<DataAggregatorSymbolQueryElement>(elements);
        }

        public virtual string Query {
            get { return query; }
        }

        public virtual DataAggregatorSourceDefinition Source {
            get { return source; }
        }

        public virtual string SourceName {
            get { return sourceName; }
        }

        public virtual ICollection<DataAggregatorSymbolQueryElement> Elements {
            get { return elements; }
        }

        public virtual string Description {
            get {
                var buff = new StringBuilder();
                buff.Append(sourceName).Append(": ");
                // The flag is set after the first element, so '; ' falls only between elements,
                // giving e.g. Trades: PRICE > 5; SIDE = BUY, SELL.
                var first = false;
                foreach (var element in elements) {
                    if (first) {
                        buff.Append("; ");
                    }
                    first = true;
                    buff.Append(element.Description);
                }
                return buff.ToString();
            }
        }

        public static DataAggregatorSymbolQuery Decode(DataAggregatorSourceDefinition source, string query)
        {
            if (!string.IsNullOrWhiteSpace(query) && source != null) {
                var elements = new List<DataAggregatorSymbolQueryElement>();
                // Empty pieces from doubled or trailing '|' are dropped.
                var arrQueries = query.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var arrQuery in arrQueries) {
                    // Every criteria definition sees every piece, so one piece can produce
                    // elements for several definitions.
                    foreach (var queryCriteria in source.queryCriterias) {
                        var newElement = queryCriteria.ParseQueryElement(arrQuery);
                        if (newElement != null) {
                            // An element for a definition already present absorbs the new
                            // arguments, keeping one element per definition in first-seen order.
                            foreach (var oldElement in elements) {
                                if (oldElement.Definition == newElement.Definition) {
                                    oldElement.AddArguments(newElement);
                                    newElement = null;
                                    break;
                                }
                            }
                            if (newElement != null) {
                                elements.Add(newElement);
                            }
                        }
                    }
                }

                // No recognised piece means no query, and the caller gets null.
                if (elements.Count > 0) {
                    return new DataAggregatorSymbolQuery(source, query, elements);
                }
            }
            return null;
        }

        public static DataAggregatorSymbolQuery Decode(string sourceName, string query)
        {
            if (!string.IsNullOrWhiteSpace(query) && !string.IsNullOrWhiteSpace(sourceName)) {
                var elements = new List<DataAggregatorSymbolQueryElement>();

                // Pieces are further split on ';', and ',' is handled per entry below; encoded %2C
                // and %3B are not split because values are decoded only afterwards.
                var arrQueries = query.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                var arrQueries2 = new List<string>();
                foreach (var arrQuery in arrQueries) {
                    arrQueries2.AddRange(arrQuery.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }

                foreach (var arrQuery in arrQueries2) {
                    // '=' is tested first: SIDE=BUY,SELL gives element SIDE with operator = and
                    // values BUY and SELL. An entry ending in '=' has nothing after it and falls
                    // through to the '<' and '>' search.
                    var operatorPos = arrQuery.IndexOf("=");
                    if (operatorPos != -1 && operatorPos + 1 < arrQuery.Length) {
                        var elementName = arrQuery.Substring(0, operatorPos);
                        var op = arrQuery.Substring(operatorPos, 1);
                        var arrValues = arrQuery.Substring(operatorPos + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        ICollection<string> values = new List<string>();
                        foreach (var arrValue in arrValues) {
                            values.Add(DataAggregatorSymbolUtils.DecodeValue(arrValue));
                        }

                        if (values.Count > 0) {
                            // Each '=' entry creates its own element, even when its name repeats.
                            var element = new DataAggregatorSymbolQueryElement(elementName);
                            element.AddArgument(null, op, values);
                            elements.Add(element);
                        }
                    }
                    else {
                        // '<' is looked for before '>'; the single character at that position
                        // becomes the operator.
                        operatorPos = arrQuery.IndexOf("<");
                        if (operatorPos == -1) {
                            operatorPos = arrQuery.IndexOf(">");
                        }

                        if (operatorPos != -1 && operatorPos + 1 < arrQuery.Length) {
                            var elementName = arrQuery.Substring(0, operatorPos);
                            var op = arrQuery.Substring(operatorPos, 1);
                            var value = arrQuery.Substring(operatorPos + 1);
                            value = DataAggregatorSymbolUtils.DecodeValue(value);
                            // A value that decodes to blank is dropped.
                            if (!string.IsNullOrWhiteSpace(value)) {
                                DataAggregatorSymbolQueryElement element = null;
                                // Comparison entries with the same name share one element:
                                // PRICE>5;PRICE<10 gives arguments > 5 and < 10, and
                                // PRICE>5;PRICE>7 merges into > 5, 7. The name match is
                                // case-sensitive.
                                foreach (var queryElement in elements) {
                                    if (queryElement.Name.Equals(elementName)) {
                                        element = queryElement;
                                        break;
                                    }
                                }

                                if (element == null) {
                                    element = new DataAggregatorSymbolQueryElement(elementName);
                                    elements.Add(element);
                                }

                                element.AddArgument(null, op, new List<string>() { value });
                            }
                        }
                    }
                }

                if (elements.Count > 0) {
                    return new DataAggregatorSymbolQuery(sourceName, query, elements);
                }
            }
            return null;
        }
    }
}
