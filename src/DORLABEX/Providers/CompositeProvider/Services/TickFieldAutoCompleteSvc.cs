/*
 * Builds a tick-field auto-complete reply through three chained lookups: field suggestions, then
 * frequent fields, then recent fields. The constructor starts the suggestion lookup, and each
 * callback appends names to the shared TFieldAutoComplete in Value and then starts the next
 * lookup. The request's FieldType goes to the suggestion params and to the constructors of both
 * list params, while the keyword and maximum feed all three. Only the last callback calls
 * SetReply; an error in any stage calls SetError, and no later stage runs.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
	internal class TickFieldAutoCompleteSvc : ProxyService {
		private XLTickFieldAutoCompleteParamsView _request;
		private volatile TickFieldAutoSuggestService _autoSuggestService;
		private volatile ReadTickFieldDFFRListService _frequentListService;
		/// <summary>
		/// Each lookup field is set when its lookup starts and cleared by its own callback, so
		/// Dispose only disposes a lookup still in flight.
		/// </summary>
		private volatile ReadTickFieldDFFRListService _recentListService;

		public TickFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
			_request = new XLTickFieldAutoCompleteParamsView(svc.RqData);
			// Value is created here because all three callbacks cast it to TFieldAutoComplete and
			// append into its lists.
			SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

			using (XLTickFieldAutoSuggestParams rqService = new XLTickFieldAutoSuggestParams()) {
				rqService.Keyword.Set(_request.Keyword);
				rqService.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
				rqService.FieldType.Set(_request.FieldType.Value);
				_autoSuggestService = new TickFieldAutoSuggestService(rqService, FieldListAutoSuggestSvc_RpChanged);
			}
		}

		private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLTickFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
			if (IsDisposed) { return; }
			// Cleared before the using block disposes the service, so Dispose will not act on this
			// finished stage.
			_autoSuggestService = null;

			using (service) {
				// On error the chain stops here, so the frequent and recent lookups never run and
				// no reply is set.
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TFlatListView<TField, TFieldView> rp = service.RpView;
				// A null suggestion list leaves CompleteList empty but still moves on to the
				// frequent lookup.
				if (rp.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (TFieldView item in rp.AsEnumerable()) {
						autoComplete.CompleteList.Append(item.Name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos frecuentes
			using (XLReadFrequentTickFieldListParams rqService = new XLReadFrequentTickFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_frequentListService = new ReadTickFieldDFFRListService(rqService, FrequentFieldListSvc_RpChanged);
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
				// Missing names only skip the append; the recent lookup starts either way.
				if (rp.Names.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.FrequentList.Append(name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos recientemente utilizados
			using (XLReadRecentTickFieldListParams rqService = new XLReadRecentTickFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_recentListService = new ReadTickFieldDFFRListService(rqService, RecentFieldListSvc_RpChanged);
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

			// The reply is sent only here, after CompleteList, FrequentList and RecentList have
			// all been filled.
			SetReply();
		}

		/// <summary>
		/// Only a lookup whose reply has not yet arrived is still referenced here, and disposing it
		/// comes before the base disposal.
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
