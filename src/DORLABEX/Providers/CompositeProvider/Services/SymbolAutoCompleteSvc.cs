/*
 * Builds a symbol auto-complete reply by running three lookups one after another: server
 * suggestions, then the frequent-symbol list, then the recent-symbol list. The constructor starts
 * the first lookup, and each reply callback adds its part to the shared TSymbolAutoComplete in
 * Value before it starts the next lookup. The request's keyword and maximum feed all three
 * lookups, so keyword "AB" with maximum 10 sends "AB" and 10 to each of them. SetReply runs only
 * at the end of the third callback, and an error at any stage calls SetError and ends the chain.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
	internal class SymbolAutoCompleteSvc : ProxyService {
		private XLSymbolAutoCompleteParamsView _request;
		private volatile SymbolAutoSuggestService _autoSuggestService;
		private volatile ReadSymbolFFRListService _frequentListService;
		/// <summary>
		/// Each field holds the lookup still waiting for its reply; its callback clears it, so
		/// Dispose only reaches lookups that have not answered.
		/// </summary>
		private volatile ReadSymbolFFRListService _recentListService;

		public SymbolAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
			_request = new XLSymbolAutoCompleteParamsView(svc.RqData);
			// The empty reply record has to exist before the first lookup starts, because every
			// callback casts Value to TSymbolAutoComplete and appends into it.
			SetValue(SMValueFactory.Instance.ConstructRecord<TSymbolAutoComplete>());

			using (var rqService = new XLSymbolAutoSuggestParams()) {
				rqService.Keyword.Set(_request.Keyword);
				rqService.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
				rqService.SearchType.Set(_request.SearchType.Value);
				_autoSuggestService = new SymbolAutoSuggestService(rqService, SymbolAutoSuggestSvc_RpChanged);
			}
		}

		private void SymbolAutoSuggestSvc_RpChanged(INodeSvcT<XLSymbolAutoSuggestParamsView, TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView>> service) {
			if (IsDisposed) { return; }
			// Clearing the field before the using block disposes the finished service keeps
			// Dispose from touching this stage again.
			_autoSuggestService = null;

			using (service) {
				// Returning here means the frequent and recent lookups never start and SetReply is
				// never called.
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TFlatListView<TSymbolAutoSuggest, TSymbolAutoSuggestView> rp = service.RpView;
				// An empty result adds nothing, but the chain still goes on to the frequent
				// lookup.
				if (rp.NotNull) {
					TSymbolAutoComplete autoComplete = (TSymbolAutoComplete) Value;
					foreach (TSymbolAutoSuggestView item in rp.AsEnumerable()) {
						autoComplete.ServerList.Append(item.Symbol.Value);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de símbolos frecuentes
			using (XLReadFrequentSymbolListParams rqService = new XLReadFrequentSymbolListParams()) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_frequentListService = new ReadSymbolFFRListService(rqService, FrequentSymbolListSvc_RpChanged);
			}
		}

		private void FrequentSymbolListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service) {
			if (IsDisposed) { return; }
			// Same hand-off as the first stage: clear the field, then let the using block dispose
			// the finished service.
			_frequentListService = null;

			using (service) {
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TVarRecordView rp = service.RpView;
				// With no names the list stays empty and the recent lookup still starts.
				if (rp.Names.NotNull) {
					TSymbolAutoComplete autoComplete = (TSymbolAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.FrequentList.Append(name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de símbolos recientemente utilizados
			using (XLReadRecentSymbolListParams rqService = new XLReadRecentSymbolListParams()) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_recentListService = new ReadSymbolFFRListService(rqService, RecentFieldListSvc_RpChanged);
			}
		}

		private void RecentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service) {
			if (IsDisposed) { return; }
			_recentListService = null;

			using (service) {
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TVarRecordView rp = service.RpView;
				if (rp.Names.NotNull) {
					TSymbolAutoComplete autoComplete = (TSymbolAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.RecentList.Append(name);
					}
				}
			}

			// Reached only when all three lookups succeeded, so the reply carries ServerList,
			// FrequentList and RecentList together.
			SetReply();
		}

		/// <summary>
		/// Disposes whichever lookup is still pending before the base disposal; a callback that
		/// arrives later returns at its IsDisposed check.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!IsDisposed) {
				_autoSuggestService?.Dispose();
				_frequentListService?.Dispose();
				_recentListService?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
