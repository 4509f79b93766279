/*
 * Answers one fixed-income field auto-complete request through a chain of three lookups that fill
 * one TFieldAutoComplete reply. The constructor starts the auto-suggest lookup, and its callback
 * appends the suggested field names to CompleteList and then requests the frequently used fields.
 * That callback appends to FrequentList and requests the recently used fields. The last callback
 * appends to RecentList and sends the reply. The keyword and maximum count from the request drive
 * every step. Any error sets the error and stops the chain, and Dispose releases the one lookup
 * still pending.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
    internal class FixedIncomeFieldAutoCompleteSvc : ProxyService {
        /// <summary>
        /// Held for the whole chain, since the frequent and recent reads reuse its Keyword and
        /// MaxNumberOfSuggestions.
        /// </summary>
        private XLFixedIncomeFieldAutoCompleteParamsView _request;
        /// <summary>
        /// Only the lookup in progress is referenced. Each callback clears its own field before
        /// starting the next one. These are volatile because callbacks set them and Dispose reads
        /// them.
        /// </summary>
        private volatile FixedIncomeFieldAutoSuggestService _autoSuggestService;
        private volatile ReadFixedIncomeFieldDFFRListService _frequentListService;
        private volatile ReadFixedIncomeFieldDFFRListService _recentListService;
        public FixedIncomeFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
            this._request = new XLFixedIncomeFieldAutoCompleteParamsView(svc.RqData);

            // The reply starts as an empty record and gains one list per completed lookup before
            // it is sent.
            this.SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

            // fields
            using (XLFixedIncomeFieldAutoSuggestParams autoSuggestSvcParams = new XLFixedIncomeFieldAutoSuggestParams()) {
                autoSuggestSvcParams.Keyword.Set(this._request.Keyword);
                autoSuggestSvcParams.MaxNumberOfSuggestions.Set(this._request.MaxNumberOfSuggestions.Value);

                this._autoSuggestService = new FixedIncomeFieldAutoSuggestService(autoSuggestSvcParams, this.FieldListAutoSuggestSvc_RpChanged);
            }
        }
        private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLFixedIncomeFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
            // Late callbacks after disposal are dropped, so the reply is not written and the chain
            // does not continue.
            if (this.IsDisposed) return;

            // Cleared before the using below disposes the service, so Dispose does not release it
            // a second time.
            this._autoSuggestService = null;

            using (service) {
                // On error the frequent and recent reads are never started, and SetError is the
                // final result.
                if (service.IsError) {
                    this.SetError(service.ErrorView.GetString());
                    return;
                }

                TFlatListView<TField, TFieldView> resultset = service.RpView;
                // If the result set is null, CompleteList stays empty and the chain continues
                // anyway.
                if (resultset.NotNull) {
                    TFieldAutoComplete reply = (TFieldAutoComplete)this.Value;

                    foreach (TFieldView row in resultset.AsEnumerable()) {
                        reply.CompleteList.Append(row.Name);
                    }
                }
            }

            using (XLReadFrequentFIFieldListParams readParams = new XLReadFrequentFIFieldListParams()) {
                // The keyword is used as a prefix filter. With a keyword of "Co" and a maximum of
                // 10, up to 10 frequent fields starting with "Co" are requested.
                readParams.StartsWith.Set(this._request.Keyword);
                readParams.Count.Set(this._request.MaxNumberOfSuggestions.Value);

                this._frequentListService = new ReadFixedIncomeFieldDFFRListService(readParams, this.FrequentFieldListSvc_RpChanged);
            }
        }
        private void FrequentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service) {
            if (this.IsDisposed) return;

            this._frequentListService = null;

            using (service) {
                if (service.IsError) {
                    this.SetError(service.ErrorView.GetString());
                    return;
                }

                TVarRecordView resultset = service.RpView;
                // A null Names value adds nothing to FrequentList, and the recent read still
                // follows.
                if (resultset.Names.NotNull) {
                    TFieldAutoComplete reply = (TFieldAutoComplete)this.Value;

                    foreach (String row in resultset.Names.GetStringArray()) {
                        reply.FrequentList.Append(row);
                    }
                }
            }

            using (XLReadRecentFIFieldListParams readParams = new XLReadRecentFIFieldListParams()) {
                readParams.StartsWith.Set(this._request.Keyword);
                readParams.Count.Set(this._request.MaxNumberOfSuggestions.Value);

                this._recentListService = new ReadFixedIncomeFieldDFFRListService(readParams, this.RecentFieldListSvc_RpChanged);
            }
        }
        private void RecentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service) {
            if (this.IsDisposed) return;

            this._recentListService = null;

            using (service) {
                if (service.IsError) {
                    this.SetError(service.ErrorView.GetString());
                    return;
                }

                TVarRecordView resultset = service.RpView;
                if (resultset.Names.NotNull) {
                    TFieldAutoComplete reply = (TFieldAutoComplete)this.Value;

                    foreach (String row in resultset.Names.GetStringArray()) {
                        reply.RecentList.Append(row);
                    }
                }
            }

            // This is the single point where the reply is sent, after CompleteList, FrequentList
            // and RecentList have all been filled.
            this.SetReply();
        }
        /// <summary>
        /// Only the lookup still running is disposed here, because the finished ones were nulled
        /// and disposed in their callbacks.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (!this.IsDisposed) {
                this._autoSuggestService?.Dispose();
                this._frequentListService?.Dispose();
                this._recentListService?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
