/*
 * Turns an option chain from the connector into a flat list with one record per option. Initialize
 * fetches the chain, wraps it in a SourceStatus and subscribes for status changes. OnStatusChanged
 * builds the list the first time the status is OK, dropping the first Request.Skip expiration
 * groups, and forwards errors. Dispose unsubscribes and releases the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.options;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Clients.MELVORIX.Statuses;
using DORLABEX.Common.DLValues;
using DORLABEX.Core;
using DalleZo.Avalanche;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public class OptionsChainResponse :
        MELVORIXResponse<OptionsChainRequest, TFlatList<TOptionsChain, TOptionsChainView>> {
        public enum OptionType { CALL = 1, PUT = 2 };

        /// <summary>
        /// Stays null when the connector returns no chain; in that case no listener is attached and
        /// Dispose has nothing to release.
        /// </summary>
        private volatile OptionChain _chain;
        private volatile bool _disposedValue = false;

        internal OptionsChainResponse(OptionsChainRequest request, IELJConnector dp) : base(request, dp) {
        }

        protected override void Initialize(IELJConnector dp, out TFlatList<TOptionsChain, TOptionsChainView> value, out IDLStatus status) {
            value = null;

            _chain = dp.GetOptionChainFor(new RawSymbolName(Request.Root), Request.Type);
            if (_chain == null) {
                status = Status;
                return;
            }

            status = new SourceStatus(_chain);
            _chain.AddStatusListener(this);

            // Called once directly so that the chain's current state is evaluated without waiting
            // for a listener callback.
            OnStatusChanged();
        }

        protected override void OnStatusChanged() {
            // The list is built only once. Later OK notifications that find a value already set
            // are neither rebuilt nor forwarded. Errors are always forwarded, and statuses that
            // are neither OK nor error are dropped.
            if (Status.IsOK && Value == null) {
                int skip = Request.Skip;
                var rawChain = _chain.RawChain;
                Value = SMValueFactory.Instance.ConstructRecordSet<TOptionsChain, TOptionsChainView>(
                    ToRecords(rawChain, skip)
                );

                base.OnStatusChanged();
            } else if (Status.IsError) {
                base.OnStatusChanged();
            }
        }

        /// <summary>
        /// Drops the first skip runs of consecutive options that share an expiration. Example with
        /// expirations A, A, B, B, C and skip 2: both A entries match the remembered date and are
        /// dropped. The first B lowers toSkip to 1 and becomes the remembered date, and the second
        /// B matches it. C lowers toSkip to 0 and is yielded, along with everything after it. With
        /// skip 0, every option is yielded.
        /// </summary>
        private static IEnumerable<TOptionsChain> ToRecords(IList<Option> options, int skip) {
            int toSkip = skip;
            var toSkipDateTime = options.FirstOrDefault()?.expiration;
            foreach (var rawOption in options) {
                if (toSkip > 0)
                    if (toSkipDateTime == rawOption.expiration)
                        continue;
                    else if (--toSkip > 0) {
                        toSkipDateTime = rawOption.expiration;
                        continue;
                    }
                var segmenter = new ESignalSymbolNameSegmenter(rawOption.symbol, false);
                int innerMonth = segmenter.ExpMonth;
                int innerYear = segmenter.ExpYear;
                int innerQuarter = segmenter.ExpQuarter;
                string innerMyCode = string.Empty;

                if (segmenter.MonthChar != null && segmenter.MonthChar.Length > 0) {
                    // MY joins the first month character with the year text, and stays empty when
                    // the segmenter finds no month character.
                    innerMyCode = $"{segmenter.MonthChar[0]}{segmenter.YearChar}";
                }

                var position = SMValueFactory.Instance.ConstructRecord<TOptionsChain>();
                position.Symbol.Set(rawOption.symbol);
                position.Underlier.Set(rawOption.underlier);
                position.Month.Set(innerMonth);
                position.Quarter.Set(innerQuarter);
                position.Year.Set(innerYear);
                position.MY.Set(innerMyCode);
                position.StrikePrice.Set(rawOption.strikePrice);
                // Only a type equal to PUT (2) sets IsPut to true; CALL and any other value give
                // false.
                position.IsPut.Set(rawOption.type == (int)OptionType.PUT);
                position.Expiration.Set(rawOption.expiration);

                yield return position;
            }
        }

        protected override void Dispose(bool disposing) {
            if (!_disposedValue) {
                if (disposing && _chain != null) {
                    _chain.RemoveStatusListener(this);
                    _chain.Dispose();
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
