/*
 * Lists the symbols that match the request's patterns and, for live requests, grows the list as
 * new matching symbols appear. Initialize resolves the patterns through the connector's context
 * and registers this response as an observer, and the context then calls Update with each
 * recognition. Dispose unregisters it.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Core;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Entities = DORLABEX.Recognition.Context.Entities;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionSymbolsResponse : Response<RecognitionSymbolsRequest, IRecognitionConnector, TStringArray>, IObserver {
        /// <summary>
        /// Case-insensitive set of the symbols already listed, created only for live requests.
        /// </summary>
        private volatile HashSet<string> _symbols;
        private volatile bool _isDisposed;

        internal RecognitionSymbolsResponse(RecognitionSymbolsRequest request, IRecognitionConnector dp) : base(request, dp) { }
        protected override void Initialize(IRecognitionConnector dp, out TStringArray value, out IDLStatus status) {
            VallariaContext context = dp.GetVallariaContext();
            // A missing context gives an empty list, and the live path below then skips Register
            // on it.
            IEnumerable<string> symbols = context?.ResolveSymbols(Request.Patterns) ?? Enumerable.Empty<string>();
            value = SMValueFactory.Instance.ConstructStringArray(symbols);
            status = OKStatus.Instance;
            if (!Request.IsSnapshot) {
                // The set drops symbols that differ only in case, so later additions are compared
                // against it ignoring case.
                _symbols = new HashSet<string>(symbols, global::System.StringComparer.OrdinalIgnoreCase);
                context?.Register(this);
            }
        }
        /// <summary>
        /// Ignored after disposal; otherwise the call is moved to the provider node's thread.
        /// </summary>
        public void Update(Entities.Recognition vallaria) {
            if (_isDisposed) {
                return;
            }
            if (ProviderNode.Instance.InvokeRequired) {
                ProviderNode.Instance.Invoke((() => Update(vallaria)));
                return;
            }
            var symbol = vallaria.Symbol;
            // A symbol is added only if it is not yet listed and matches at least one pattern. The
            // whole array is then rebuilt from the set, so its order follows the set rather than
            // the first resolution.
            if (!_symbols.Contains(symbol) && Request.Patterns.Any(it => SymbolExpression.Match(symbol, it))) {
                _symbols.Add(symbol);
                Value.Clear();
                Value.AppendRange(_symbols);
                OnStatusChanged();
            }
        }
        protected override void Dispose(bool disposing) {
            if (!_isDisposed) {
                if (disposing) {
                    if (!Request.IsSnapshot) {
                        // Unregisters through the connector's current context and tolerates a null
                        // connector or context.
                        Connector?.GetVallariaContext()?.Unregister(this);
                        _symbols?.Clear();
                    }
                }
                _isDisposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
