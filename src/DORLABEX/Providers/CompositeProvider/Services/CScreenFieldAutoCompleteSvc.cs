/*
 * Answers one CScreen field auto-complete request by running three lookups in a fixed chain and
 * merging them into a single TFieldAutoComplete reply. The constructor starts the auto-suggest
 * lookup, and its callback fills CompleteList and then starts the frequent-list read. That
 * callback fills FrequentList and starts the recent-list read, whose callback fills RecentList and
 * sends the reply. All three lookups use the request's keyword and maximum count. An error from
 * any lookup sets the error and ends the chain, so the later lookups are never started. Dispose
 * releases whichever lookup is still running.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
    internal class CScreenFieldAutoCompleteSvc : ProxyService {
        /// <summary>
        /// Kept after the constructor because the later callbacks read the same Keyword and
        /// MaxNumberOfSuggestions to start the frequent and recent reads.
        /// </summary>
        private XLCScreenFieldAutoCompleteParamsView _request;
        /// <summary>
        /// At most one of these three fields is non-null at a time. Each callback nulls its own
        /// field before it starts the next lookup. They are volatile because the callbacks write
        /// them and Dispose reads them.
        /// </summary>
        private volatile CScreenFieldAutoSuggestService _autoSuggestService;
        private volatile ReadCScreenFieldDFFRListService _frequentListService;
        private volatile ReadCScreenFieldDFFRListService _recentListService;
        public CScreenFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
            this._request = new XLCScreenFieldAutoCompleteParamsView(svc.RqData);

            // The reply record starts empty and is filled in step by step, one list per callback.
            // It is only sent when SetReply runs at the end of the chain.
            this.SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

            // fields
            using (XLCScreenFieldAutoSuggestParams autoSuggestSvcParams = new XLCScreenFieldAutoSuggestParams()) {
                autoSuggestSvcParams.Keyword.Set(this._request.Keyword);
                autoSuggestSvcParams.MaxNumberOfSuggestions.Set(this._request.MaxNumberOfSuggestions.Value);

                this._autoSuggestService = new CScreenFieldAutoSuggestService(autoSuggestSvcParams, this.FieldListAutoSuggestSvc_RpChanged);
            }
        }
        private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLCScreenFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
            // A callback that arrives after disposal is ignored, so nothing is written into a
            // released reply and no further lookup is started.
            if (this.IsDisposed) return;

            // The field is cleared because the using block below disposes this service. Without
            // this, Dispose would dispose it a second time.
            this._autoSuggestService = null;

            using (service) {
                // Returning here skips the frequent and recent reads, so SetError is the only
                // outcome for this request.
                if (service.IsError) {
                    this.SetError(service.ErrorView.GetString());
                    return;
                }

                TFlatListView<TField, TFieldView> resultset = service.RpView;
                // A null result set leaves CompleteList empty, but the chain still goes on to the
                // frequent read.
                if (resultset.NotNull) {
                    TFieldAutoComplete reply = (TFieldAutoComplete)this.Value;

                    foreach (TFieldView row in resultset.AsEnumerable()) {
                        reply.CompleteList.Append(row.Name);
                    }
                }
            }

            using (XLReadFrequentCScreenFieldListParams readParams = new XLReadFrequentCScreenFieldListParams()) {
                // The keyword becomes a StartsWith prefix. For example, a keyword of "Bi" with a
                // maximum of 5 asks for up to 5 frequently used fields that start with "Bi".
                readParams.StartsWith.Set(this._request.Keyword);
                readParams.Count.Set(this._request.MaxNumberOfSuggestions.Value);

                this._frequentListService = new ReadCScreenFieldDFFRListService(readParams, this.FrequentFieldListSvc_RpChanged);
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
                if (resultset.Names.NotNull) {
                    TFieldAutoComplete reply = (TFieldAutoComplete)this.Value;

                    foreach (String row in resultset.Names.GetStringArray()) {
                        reply.FrequentList.Append(row);
                    }
                }
            }

            using (XLReadRecentCScreenFieldListParams readParams = new XLReadRecentCScreenFieldListParams()) {
                readParams.StartsWith.Set(this._request.Keyword);
                readParams.Count.Set(this._request.MaxNumberOfSuggestions.Value);

                this._recentListService = new ReadCScreenFieldDFFRListService(readParams, this.RecentFieldListSvc_RpChanged);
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

            // This is the only SetReply call in the class. The reply goes out once, after all
            // three lists have been appended.
            this.SetReply();
        }
        /// <summary>
        /// Disposes only the lookup still in flight, because the callbacks have already nulled the
        /// fields of the finished ones.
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
