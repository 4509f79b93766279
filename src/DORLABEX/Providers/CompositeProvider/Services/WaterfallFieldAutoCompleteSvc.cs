/*
 * Builds a waterfall field auto-complete reply by running three lookups in turn: field
 * suggestions, then frequent fields, then recent fields. Unlike the other field variants, no field
 * type is passed, so each stage gets only the keyword and the maximum count from the request. The
 * constructor sets an empty TFieldAutoComplete as Value and starts the first lookup, and each
 * callback appends its names and then starts the next lookup. The last callback calls SetReply,
 * while an error at any stage calls SetError and leaves every later stage unstarted.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
	internal class WaterfallFieldAutoCompleteSvc : ProxyService {
		private XLWaterfallFieldAutoCompleteParamsView _request;
		private volatile WaterfallFieldAutoSuggestService _autoSuggestService;
		private volatile ReadWaterfallFieldDFFRListService _frequentListService;
		/// <summary>
		/// These fields refer to the lookup waiting for its reply; each one is cleared by its own
		/// callback and read by Dispose.
		/// </summary>
		private volatile ReadWaterfallFieldDFFRListService _recentListService;

		public WaterfallFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
			_request = new XLWaterfallFieldAutoCompleteParamsView(svc.RqData);
			// Set before the first lookup because every callback appends into this record through
			// a cast of Value.
			SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

			using (XLWaterfallFieldAutoSuggestParams rqService = new XLWaterfallFieldAutoSuggestParams()) {
				rqService.Keyword.Set(_request.Keyword);
				rqService.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
				_autoSuggestService = new WaterfallFieldAutoSuggestService(rqService, FieldListAutoSuggestSvc_RpChanged);
			}
		}

		private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLWaterfallFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
			if (IsDisposed) { return; }
			// Clearing first means that, once the using block disposes the service, Dispose will
			// not touch it.
			_autoSuggestService = null;

			using (service) {
				// Stops the chain: the frequent and recent lookups never start and no reply
				// follows.
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TFlatListView<TField, TFieldView> rp = service.RpView;
				// If the list is null nothing goes into CompleteList, but the frequent lookup
				// still starts.
				if (rp.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (TFieldView item in rp.AsEnumerable()) {
						autoComplete.CompleteList.Append(item.Name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos frecuentes
			using (XLReadFrequentWaterfallFieldListParams rqService = new XLReadFrequentWaterfallFieldListParams()) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_frequentListService = new ReadWaterfallFieldDFFRListService(rqService, FrequentFieldListSvc_RpChanged);
			}
		}

		private void FrequentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service) {
			if (IsDisposed) { return; }
			_frequentListService = null;

			using (service) {
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TVarRecordView rp = service.RpView;
				// Null names leave FrequentList empty and still lead to the recent lookup.
				if (rp.Names.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.FrequentList.Append(name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos recientemente utilizados
			using (XLReadRecentWaterfallFieldListParams rqService = new XLReadRecentWaterfallFieldListParams()) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_recentListService = new ReadWaterfallFieldDFFRListService(rqService, RecentFieldListSvc_RpChanged);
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
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.RecentList.Append(name);
					}
				}
			}

			// The only place the reply is sent, after all three lists are filled.
			SetReply();
		}

		/// <summary>
		/// Disposes any lookup still awaiting its reply, then runs the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!IsDisposed) {
				(_autoSuggestService)?.Dispose();
				(_frequentListService)?.Dispose();
				(_recentListService)?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
