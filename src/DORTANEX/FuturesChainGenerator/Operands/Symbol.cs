/*
 * Resolves one symbol token into the strings it contributes to an expression. A token without '!'
 * stays a single value and is ready at once. A token with '!' is sent as a futures chain request
 * through FuturesChainService, and its rows are filled in when OnFuturesChain runs. The callback
 * registered by ExpressionEvaluator fires once, after the items are set, whichever of registration
 * and initialization comes last. Any field after the last '.' is reattached to every generated
 * name.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Helpers;
using DORLABEX.Common.Services;
using DORTANEX.FuturesChainGenerator.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DORTANEX.FuturesChainGenerator.Operands
{
    internal class Symbol : Operand
    {
        public override bool IsChain => _isChain;

        /// <summary>
        /// Splits at the last '.': for example, 'AB.C.Last' gives symbol 'AB.C' and field 'Last'.
        /// </summary>
        public Symbol(string symbolAndField, HashSet<char> filter, bool isRelative, int? count)
        {
            var fieldIndex = symbolAndField.LastIndexOf('.');

            if (fieldIndex >= 0)
            {
                _symbol = symbolAndField.Substring(0, fieldIndex);
                _field = symbolAndField.Substring(fieldIndex + 1);
            }
            else
            {
                _symbol = symbolAndField;
                _field = null;
            }

            _filter = filter;
            _isRelative = isRelative;
            _count = count;

            Initialize();
        }

        private void Initialize()
        {
            if (_symbol.IndexOf('!') < 0)
            {
                InitializeAsSingle();
            }
            else
            {
                using (var p = new XLFuturesChainParams())
                {
                    p.Symbol.Set(_symbol);
                    p.OnlyLiveContracts.Set(true);

                    // The response arrives through OnFuturesChain, which disposes the service.
                    var service = new FuturesChainService(p, OnFuturesChain);
                }
            }
        }

        private void InitializeAsSingle()
        {
            _isChain = false;
            _items = new[] { GetName(_symbol, _field) };

            _isInitialized = true;
            NotifyInitialization();
        }

        private void OnFuturesChain(INodeSvcT<XLFuturesChainParamsView, TFlatListView<TFuturesChain, TFuturesChainView>> service)
        {
            using (service)
            {
                if (service.IsError)
                {
                    // On a service error the chain symbol itself is used as a single non-chain value.
                    InitializeAsSingle();

                    // InitializeAsSingle has already set the item and notified readiness before
                    // this exception is thrown, so the evaluator is not left waiting on this
                    // operand.
                    throw new ServiceError(service.ErrorView.GetString());
                }

                var data = service.RpView.AsEnumerable().Select(it => it.Symbol.Value);

                if (_filter != null)
                    data = data.Where(it => FilterSymbol(it));

                // A count that is null, zero or negative takes every returned contract.
                var items = _count.HasValue && _count.Value > 0 ? data.Take(_count.Value) : data;

                if (_isRelative)
                {
                    // Relative mode keeps only the positions of the returned contracts. With root
                    // R, chain index 1 and three contracts, the names are '%R 1!', '%R 2!' and '%R
                    // 3!', each followed by the dash suffix, which gains a leading '-' if it lacks
                    // one.
                    SymbolParser.ParseChain(_symbol, out var root, out var chainIndex, out var dashSuffix, out var semicolonSuffix, false);
                    var isQuoted = false;

                    if (!string.IsNullOrEmpty(dashSuffix) && dashSuffix[0] != '-')
                        dashSuffix = "-" + dashSuffix;

                    // A semicolon suffix from the request is appended as ';suffix' before the
                    // field.
                    if (string.IsNullOrEmpty(semicolonSuffix))
                        _items = items.Select((_, index) => GetName($"%{root} {chainIndex + index}!{dashSuffix}", isQuoted, _field)).ToList();
                    else
                        _items = items.Select((_, index) => GetName($"%{root} {chainIndex + index}!{dashSuffix}", semicolonSuffix, isQuoted, _field)).ToList();
                }
                else
                {
                    // Absolute mode uses each returned contract symbol as it is.
                    SymbolParser.Parse(_symbol, out var root, out var chainIndex, out var semicolonSuffix);
                    var isQuoted = false;

                    if (string.IsNullOrEmpty(semicolonSuffix))
                        _items = items.Select(it => GetName(it, isQuoted, _field)).ToList();
                    else
                        _items = items.Select(it => GetName(it, semicolonSuffix, isQuoted, _field)).ToList();
                }

                // If filtering or the response left nothing, the request text itself becomes a
                // single non-chain value.
                if (_items.Count == 0)
                {
                    _isChain = false;
                    _items.Add(GetName(_symbol, _field));
                }
                else
                    _isChain = true;
            }

            _isInitialized = true;

            NotifyInitialization();
        }

        private static string GetName(string symbol, string semicolonSuffix, bool isQuoted, string field)
        {
            return GetName($"{symbol};{semicolonSuffix}", isQuoted, field);
        }

        private static string GetName(string symbol, string field)
        {
            return GetName(symbol, false, field);
        }

        /// <summary>
        /// When isQuoted is set, only the missing double quotes are added: for example, 'X"'
        /// becomes '"X"'. Text that is already fully quoted is returned unchanged.
        /// </summary>
        private static string GetName(string symbol, bool isQuoted, string field)
        {
            var s = field != null ? $"{symbol}.{field}" : symbol;

            if (isQuoted)
            {
                var sIsQuoted = s.StartsWith("\"");
                var eIsQuoted = s.EndsWith("\"");

                if (!sIsQuoted && eIsQuoted)
                    return $"\"{s}";
                else if (!sIsQuoted && !eIsQuoted)
                    return $"\"{s}\"";
                else if (sIsQuoted && !eIsQuoted)
                    return $"{s}\"";
            }

            return s;
        }

        /// <summary>
        /// Keeps a contract whose root's last letter is in the filter, compared case-insensitively.
        /// A root with no letter yields '\0', which matches only if the filter holds that
        /// character.
        /// </summary>
        private bool FilterSymbol(string symbol)
        {
            SymbolParser.Parse(symbol, out var root, out var chainIndex, out var suffix);

            var letter = root.LastOrDefault(it => char.IsLetter(it));

            return _filter.Contains(letter);
        }

        /// <summary>
        /// A Symbol that is already ready calls back right here; otherwise OnFuturesChain calls
        /// back later.
        /// </summary>
        public override void SetOnInitializedCallback(Action onInitialized)
        {
            _onInitialized = onInitialized;

            NotifyInitialization();
        }

        private void NotifyInitialization()
        {
            if (_isInitialized)
            {
                var o = _onInitialized;

                // The counter lets the callback run only once, even when registration and
                // initialization both reach this point on different threads.
                if (o != null && Interlocked.Increment(ref _initializationCounter) == 1)
                    o();
            }
        }

        protected override IEnumerator<string> GetStrEnumerator()
        {
            return _items.GetEnumerator();
        }


        private readonly string _symbol;
        private readonly string _field;
        private readonly HashSet<char> _filter;
        private readonly bool _isRelative;
        private readonly int? _count;

        private volatile bool _isChain = true;

        private Action _onInitialized;

        private volatile bool _isInitialized;
        private int _initializationCounter;
        private IList<string> _items;
    }
}
