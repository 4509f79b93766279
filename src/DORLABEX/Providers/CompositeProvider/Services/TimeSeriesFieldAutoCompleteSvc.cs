/*
 * Builds a time-series field auto-complete reply from three lookups run in sequence: suggestions,
 * then the frequent list, then the recent list. Each stage is started by the callback of the one
 * before, so only one lookup is in progress at a time, and all of them write into the
 * TFieldAutoComplete record set as Value in the constructor. The request's keyword and maximum
 * feed every stage, and its FieldType goes to the suggestion params and to both list params
 * constructors. The reply is set after the recent list arrives, and an error at any stage sets an
 * error and stops the chain.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
	internal class TimeSeriesFieldAutoCompleteSvc : ProxyService {
		private XLTimeSeriesFieldAutoCompleteParamsView _request;
		private volatile TimeSeriesFieldAutoSuggestService _autoSuggestService;
		private volatile ReadTimeSeriesFieldDFFRListService _frequentListService;
		/// <summary>
		/// Each field is assigned when its lookup starts and set to null by that lookup's callback,
		/// which is what lets Dispose skip finished stages.
		/// </summary>
		private volatile ReadTimeSeriesFieldDFFRListService _recentListService;

		public TimeSeriesFieldAutoCompleteSvc(NodeSvcLink svc) : base(svc) {
			_request = new XLTimeSeriesFieldAutoCompleteParamsView(svc.RqData);
			// Every callback casts Value to TFieldAutoComplete, so the record has to be set before
			// the first lookup can answer.
			SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());

			using (XLTimeSeriesFieldAutoSuggestParams rqService = new XLTimeSeriesFieldAutoSuggestParams()) {
				rqService.Keyword.Set(_request.Keyword);
				rqService.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
				rqService.FieldType.Set(_request.FieldType.Value);
				_autoSuggestService = new TimeSeriesFieldAutoSuggestService(rqService, FieldListAutoSuggestSvc_RpChanged);
			}
		}

		private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service) {
			if (IsDisposed) { return; }
			// Dropping the reference before the using block disposes the service keeps Dispose
			// from reaching this stage.
			_autoSuggestService = null;

			using (service) {
				// On failure the method returns without starting the frequent lookup, so no reply
				// is ever set.
				if (service.IsError) {
					SetError(service.ErrorView.GetString());
					return;
				}

				TFlatListView<TField, TFieldView> rp = service.RpView;
				// A null list skips the appends but still goes on to the frequent stage.
				if (rp.NotNull) {
					TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
					foreach (TFieldView item in rp.AsEnumerable()) {
						autoComplete.CompleteList.Append(item.Name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos frecuentes
			using (XLReadFrequentTimeSeriesFieldListParams rqService = new XLReadFrequentTimeSeriesFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_frequentListService = new ReadTimeSeriesFieldDFFRListService(rqService, FrequentFieldListSvc_RpChanged);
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
				// The cast comes before the null check, but nothing is appended when Names is null
				// and the recent lookup starts anyway.
				TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
				if (rp.Names.NotNull) {
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.FrequentList.Append(name);
					}
				}
			}

			// Iniciar el servicio para consultar la lista de campos recientemente utilizados
			using (XLReadRecentTimeSeriesFieldListParams rqService = new XLReadRecentTimeSeriesFieldListParams(_request.FieldType.Value)) {
				rqService.StartsWith.Set(_request.Keyword);
				rqService.Count.Set(_request.MaxNumberOfSuggestions.Value);
				_recentListService = new ReadTimeSeriesFieldDFFRListService(rqService, RecentFieldListSvc_RpChanged);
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
				TFieldAutoComplete autoComplete = (TFieldAutoComplete) Value;
				if (rp.Names.NotNull) {
					foreach (string name in rp.Names.GetStringArray()) {
						autoComplete.RecentList.Append(name);
					}
				}
			}

			// Reached only after all three stages succeed, and it sends CompleteList, FrequentList
			// and RecentList together.
			SetReply();
		}

		/// <summary>
		/// Disposes whatever lookup is still awaiting a reply before calling the base disposal.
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
