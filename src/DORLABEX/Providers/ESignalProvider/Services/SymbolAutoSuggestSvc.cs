/*
 * Answers a symbol auto-suggest query as one snapshot, widening it with follow-up requests when
 * needed. A nested chain first requests the original keyword, and on each later advance requests a
 * keyword one character longer, taken from rows of an earlier response with 10 or more rows.
 * SetReply collects each response it handles and advances the chain while fewer symbols than the
 * requested maximum are known, replying once that target is met or the chain ends. CreateValue
 * then merges, sorts, de-duplicates case-insensitively and trims the collected rows, or passes a
 * single small response through unchanged.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.ESignal;
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.Common.DLValues;
using static DORLABEX.Common.Extensions;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Comparers;
using DORLABEX.Providers.Common.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.ESignalProvider.Services
{
    internal class SymbolAutoSuggestSvc : SnapshotService
    {
        private readonly int _maxNumberOfSuggestions;
        /// <summary>
        /// The chain's only enumerator; its Current is the response being waited on, and both
        /// GetValue and SetReply read it.
        /// </summary>
        private readonly IEnumerator<IResponse> _responseEnumerator;
        /// <summary>
        /// Responses that reached SetReply, in arrival order; CreateValue merges them and Dispose
        /// releases them.
        /// </summary>
        private readonly LinkedList<IResponse> _responseList;

        /// <summary>
        /// Symbols seen so far, counted case-sensitively; it stays null while the limit is below 10
        /// or when the first response had fewer than 10 rows.
        /// </summary>
        private HashSet<string> _symbols;

        private volatile bool _disposedValue;

        public SymbolAutoSuggestSvc(string keyword, string searchType, int maxNumberOfSuggestions,
            NodeSvcLink service, Client client)
            : base(service)
        {
            var responseChain = new SymbolAutoSuggestResponseChain(keyword, searchType, client);
            this._maxNumberOfSuggestions = maxNumberOfSuggestions;
            this._responseEnumerator = responseChain.GetEnumerator();
            this._responseList = new LinkedList<IResponse>();
            // On its first call, MoveNext always issues the request for the original keyword and
            // returns true, so Initialize receives that first response.
            this.Initialize(this._responseEnumerator.MoveNext() ? this._responseEnumerator.Current : null);
        }

        protected override IFlatObject GetValue(IResponse response)
        {
            // Reads the enumerator's current response instead of the argument, so the value
            // follows the latest response the chain issued.
            return CreateValue(this._responseEnumerator.Current, this._maxNumberOfSuggestions, this._responseList);
        }

        private static IFlatObject CreateValue(IResponse response, int maxNumberOfSuggestions, LinkedList<IResponse> responseList)
        {
            var rs = new TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView>(response.Value.GetHandle());
            // Pass-through case, worked: with a limit of 20, a single response of 7 rows gives 7
            // <= 20 and 7 < 10, so its value is returned as is; a 10-row response, or 8 rows
            // against a limit of 5, is rebuilt below.
            if (responseList.Count <= 1 && rs.Count <= maxNumberOfSuggestions && (maxNumberOfSuggestions <= 10 || rs.Count < 10))
            {
                return response.Value;
            }
            // When nothing has been collected yet, only this response's rows are used.
            var analyzedResults = responseList.First != null ? responseList.SelectMany(it => (new TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView>(it.Value.GetHandle())).AsEnumerable()) : rs.AsEnumerable();
            // Sorts by symbol with the default string comparison, drops rows whose symbols match
            // case-insensitively, keeps the first maxNumberOfSuggestions rows and copies four
            // fields into new records.
            var finalResults = SMValueFactory.Instance.ConstructRecordSet<TSymbolAutoSuggest, TSymbolAutoSuggestView>(
                analyzedResults.OrderBy(it => it.Symbol.Value).Distinct(new GenericComparer<TSymbolAutoSuggestView>((x, y) => System.StringComparer.OrdinalIgnoreCase.Compare(x.Symbol.Value, y.Symbol.Value))).Take(maxNumberOfSuggestions).Select(it =>
                {
                    var item = SMValueFactory.Instance.ConstructRecord<TSymbolAutoSuggest>();
                    item.HDR.Set(it.HDR.Value);
                    item.Symbol.Set(it.Symbol.Value);
                    item.Exchange.Set(it.Exchange.Value);
                    item.Name.Set(it.Name.Value);
                    return item;
                }));
            return finalResults;
        }

        protected override void SetReply()
        {
            this._responseList.AddLast(this._responseEnumerator.Current);
            // Below a limit of 10 no follow-up request is made, and the first response is the
            // answer.
            if (this._maxNumberOfSuggestions < 10)
            {
                base.SetReply();
            }
            else
            {
                // Detaches the handler from the finished response so that its later status changes
                // are no longer handled.
                this._responseEnumerator.Current.StatusChanged -= this.OnResponseStatusChanged;
                var rs = new TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView>(this._responseEnumerator.Current.Value.GetHandle());
                if (this._symbols == null)
                {
                    // A first response with fewer than 10 rows ends the search without any
                    // follow-up request.
                    if (rs.Count < 10)
                    {
                        base.SetReply();
                        return;
                    }
                    var symbols = rs.AsEnumerable().Select(it => it.Symbol.Value);
                    this._symbols = new HashSet<string>(symbols);
                }
                else
                {
                    foreach (var symbol in rs.AsEnumerable().Select(it => it.Symbol.Value))
                    {
                        this._symbols.Add(symbol);
                    }
                }
                // MoveNext issues the next request as a side effect; it returns false when no
                // keyword is left or the current status is not OK, and in either case the
                // collected rows are sent.
                if (this._symbols.Count >= this._maxNumberOfSuggestions || !this._responseEnumerator.MoveNext())
                {
                    base.SetReply();
                }
                else
                {
                    // Removing the handler before adding it avoids a second subscription if it is
                    // already attached to the new response.
                    this._responseEnumerator.Current.StatusChanged -= this.OnResponseStatusChanged;
                    this._responseEnumerator.Current.StatusChanged += this.OnResponseStatusChanged;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The volatile flag makes repeated calls skip releasing the responses, while
            // base.Dispose still runs on every call.
            if (!this._disposedValue)
            {
                this._disposedValue = true;

                if (disposing)
                {
                    foreach (IResponse response in _responseList)
                    {
                        // Releases each collected response's value before the response itself.
                        response.Value?.Dispose();
                        response.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }

        private class SymbolAutoSuggestResponseChain : IEnumerable<IResponse>
        {
            private readonly string _keyword;
            private readonly string _srchType;
            private readonly Client _client;
            /// <summary>
            /// Each GetEnumerator call returns this same instance, so its state is shared and the
            /// chain can be walked only once.
            /// </summary>
            private readonly SymbolAutoSuggestResponseChainEnumerator _enumerator;

            public SymbolAutoSuggestResponseChain(string keyword, string srchType, Client client)
            {
                this._keyword = keyword;
                this._srchType = srchType;
                this._client = client;
                this._enumerator = new SymbolAutoSuggestResponseChainEnumerator(this);
            }

            public IEnumerator<IResponse> GetEnumerator() => this._enumerator;

            IEnumerator IEnumerable.GetEnumerator() => this._enumerator;

            private class SymbolAutoSuggestResponseChainEnumerator : IEnumerator<IResponse>
            {
                private readonly SymbolAutoSuggestResponseChain _parent;
                /// <summary>
                /// Each issued request's keyword and response, in issue order; they are consumed
                /// first-in first-out, so all prefixes derived from one response are requested
                /// before the prefixes from the responses those requests produced.
                /// </summary>
                private readonly Queue<KeyValuePair<string, IResponse>> _responseQueue = new Queue<KeyValuePair<string, IResponse>>();

                /// <summary>
                /// A prefix that has been found but not yet returned; the next call uses it as its
                /// keyword.
                /// </summary>
                private string _nextKeyword;
                /// <summary>
                /// Position in the response whose rows are being turned into prefixes; null once
                /// that response is used up.
                /// </summary>
                private TFlatListReader<TSymbolAutoSuggest, TSymbolAutoSuggestView> _currentRsReader;
                
                public IResponse Current { get; private set; }

                object IEnumerator.Current => this.Current;

                public SymbolAutoSuggestResponseChainEnumerator(SymbolAutoSuggestResponseChain parent)
                {
                    this._parent = parent;
                }

                private string GetNextRequestKeyword()
                {
                    // The -1 is never used in the scan, because a null carried prefix implies a
                    // null reader, and fetching a reader below sets the real length.
                    var nextKeywordLength = this._nextKeyword?.Length ?? -1;
                    if (this._currentRsReader == null || this._currentRsReader.IsEmpty)
                    {
                        // Responses with fewer than 10 rows are dropped; the first with 10 or more
                        // becomes the source and sets the prefix length to its keyword's length
                        // plus one.
                        while (this._responseQueue.Count > 0)
                        {
                            var requestRecord = this._responseQueue.Dequeue();
                            var rs = new TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView>(requestRecord.Value.Value.GetHandle());
                            if (rs.Count >= 10)
                            {
                                this._currentRsReader = rs.GetReader();
                                this._currentRsReader.GoFirst();
                                this._nextKeyword = null;
                                nextKeywordLength = requestRecord.Key.Length + 1;
                                break;
                            }
                        }
                        if (this._currentRsReader == null || this._currentRsReader.IsEmpty)
                        {
                            return null;
                        }
                    }
                    // Worked: keyword AB with rows AB, ABC, ABD1, ABX gives length 3; AB is too
                    // short, ABC yields ABC, and ABD1 does not start with it, so ABD is saved and
                    // ABC returned; the next call returns ABD and saves ABX, and the call after
                    // that returns ABX and clears the reader.
                    var nextRequestKeyword = this._nextKeyword;
                    this._nextKeyword = null;
                    do
                    {
                        var symbol = this._currentRsReader.Current.Symbol.Value;
                        if (nextRequestKeyword == null)
                        {
                            if (symbol.Length >= nextKeywordLength)
                            {
                                nextRequestKeyword = symbol.Substring(0, nextKeywordLength);
                            }
                        }
                        else if (symbol.Length >= nextKeywordLength && !symbol.StartsWith(nextRequestKeyword))
                        {
                            // The reader stays on this row, so the next call begins its scan here.
                            this._nextKeyword = symbol.Substring(0, nextKeywordLength);
                            break;
                        }
                    } while (this._currentRsReader.GoNext());

                    // Once the rows run out with no new prefix, the next call moves on to the
                    // queue; if no row was long enough, null is returned and MoveNext ends the
                    // chain even while responses remain queued.
                    if (this._nextKeyword == null)
                    {
                        this._currentRsReader = null;
                    }

                    return nextRequestKeyword;
                }

                public bool MoveNext()
                {
                    if (this.Current == null)
                    {
                        // First call: request the original keyword.
                        var request = new SymbolAutoSuggestRequest(this._parent._keyword, this._parent._srchType);
                        this.Current = this._parent._client.Retrieve(request);
                        this._responseQueue.Enqueue(new KeyValuePair<string, IResponse>(this._parent._keyword, this.Current));
                        return true;
                    }
                    // Later calls extend the chain only after an OK response; any other status
                    // ends it.
                    if (this.Current.Status.IsOK)
                    {
                        var nextKeyword = this.GetNextRequestKeyword();
                        if (nextKeyword != null)
                        {
                            var request = new SymbolAutoSuggestRequest(nextKeyword, this._parent._srchType);
                            this.Current = this._parent._client.Retrieve(request);
                            this._responseQueue.Enqueue(new KeyValuePair<string, IResponse>(nextKeyword, this.Current));
                            return true;
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Reset is unsupported, matching the single shared enumerator.
                /// </summary>
                void IEnumerator.Reset() => throw new NotSupportedException();

                void IDisposable.Dispose()
                {
                }
            }
        }
    }
}
