/*
 * Builds a time-and-sales field auto-complete reply by chaining three lookups: field suggestions,
 * then frequently used fields, then recently used fields. The constructor starts the suggestion
 * lookup, and each reply callback appends to the shared TFieldAutoComplete in Value before
 * starting the next one. The request supplies the keyword, the maximum count and the FieldType,
 * and FieldType also goes to the constructors of the frequent and recent params. For example,
 * keyword "Pr" with maximum 5 sends "Pr" and 5 to all three stages. SetReply is reached only after
 * the third stage; any error calls SetError instead.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
	internal class TimeAndSalesFieldAutoCompleteSvc : ProxyService {
		private XLTimeAndSalesFieldAutoCompleteParamsView _request;
		private volatile TimeAndSalesFieldAutoSuggestService _autoSuggestService;
		private volatile ReadTimeAndSalesFieldDFFRListService _frequentListService;
		/// <summary>
		/// These fields track the lookup now waiting for a reply; each callback sets its own field
		/// to null when its reply arrives.
		/// </summary>
		private volatile ReadTimeAndSalesFieldDFFRListService _recentListService;

		public TimeAndSalesFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
			_request = new XLTimeAndSalesFieldAutoCompleteParamsView(svc.RqData);
			// The reply record must be in place before any callback runs, since each one casts
			// Value and appends to it.
			SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

			using (XLTimeAndSalesFieldAutoSuggestParams rqService = new XLTimeAndSalesFieldAutoSuggestParams()) {
				rqService.Keyword.Set(_request.Keyword);
				rqService.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
				rqService.FieldType.Set(_request.FieldType.Value);
				// The params object is disposed as soon as this block ends, right after the
				// service is constructed from it.
				_autoSuggestService = new TimeAndSalesFieldAutoSuggestService(rqService, FieldListAutoSuggestSvc_RpChanged);
			}
		}

		private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLTimeAndSalesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
			if (IsDisposed) { return; }
			// Nulling first means Dispose will not dispose this stage again after the using block
			// below has done so.
			_autoSuggestService = null;

			using (service) {
				// An error ends the whole chain: no further lookup and no SetReply.
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TFlatListView<TField, TFieldView> rp = service.RpView;
				// Without suggestions CompleteList stays empty and the frequent lookup still
				// starts.
				if (rp.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (TFieldView item in rp.AsEnumerable()) {
						autoComplete.CompleteList.Append(item.Name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos frecuentes
			using (XLReadFrequentTimeAndSalesFieldListParams rqService = new XLReadFrequentTimeAndSalesFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_frequentListService = new ReadTimeAndSalesFieldDFFRListService(rqService, FrequentFieldListSvc_RpChanged);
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
				// When Names is null nothing is appended, and the chain continues to the recent
				// lookup.
				if (rp.Names.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.FrequentList.Append(name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos recientemente utilizados
			using (XLReadRecentTimeAndSalesFieldListParams rqService = new XLReadRecentTimeAndSalesFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_recentListService = new ReadTimeAndSalesFieldDFFRListService(rqService, RecentFieldListSvc_RpChanged);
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

			// Only this point sends the reply, with all three lists filled.
			SetReply();
		}

		/// <summary>
		/// Disposes any lookup still pending, and the base disposal always runs after it.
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
