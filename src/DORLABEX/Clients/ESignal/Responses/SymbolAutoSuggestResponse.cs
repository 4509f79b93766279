/*
 * Starts an asynchronous auto-suggest lookup through the connector and fills the value when the
 * handler reports completion. Initialize leaves the value null with a busy status and subscribes
 * to EvCompleted. If the lookup has already finished, it calls the completion handler directly.
 * The completion path moves onto the ProviderNode thread, turns the busy status into error or OK,
 * builds records sorted by symbol name and raises OnStatusChanged.
 */
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.Core;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using CU.ShMem;
using DalleZo.Avalanche.SymbolSearch;
using System.Collections.Generic;
using System.Linq;
using CLStatuses = DORLABEX.Clients.Common.Statuses;
using APICommon = DORLABEX.Clients.Common;

namespace DORLABEX.Clients.ESignal.Responses
{
    public class SymbolAutoSuggestResponse : Response<Requests.SymbolAutoSuggestRequest, IESignalConnector, TFlatList<TSymbolAutoSuggest, TSymbolAutoSuggestView>>
    {
        public const int MAX_NUMBER_OF_SUGGESTIONS_PER_RESPONSE = 10;
        /// <summary>
        /// Set in Initialize; Dispose clears it before releasing the handler.
        /// </summary>
        private volatile BasicAutoSuggestHandler _asHandler;

      internal SymbolAutoSuggestResponse(Requests.SymbolAutoSuggestRequest request, IESignalConnector dp) : base(request, dp) { }
        protected override void Initialize(IESignalConnector dp, out TFlatList<TSymbolAutoSuggest, TSymbolAutoSuggestView> value, out IDLStatus status)
        {
            value = null;
            status = new CLStatuses.BusyStatus();

            _asHandler = dp.CreateAutoSuggestHandler(Request.Keyword, Request.SrchType);
            _asHandler.EvCompleted += OnAutoSuggestCompleted;
            // Covers a lookup that finished before the subscription was made.
            if (_asHandler.IsCompleted)
                OnAutoSuggestCompleted(_asHandler);
        }

      void OnAutoSuggestCompleted(BasicAutoSuggestHandler src)
      {
         // Re-enters through ProviderNode.Instance.Invoke with the same handler; the steps below
         // run only once InvokeRequired is false.
         if (ProviderNode.Instance.InvokeRequired)
         {
            ProviderNode.Instance.Invoke(() => { OnAutoSuggestCompleted(src); });
            return;
         }
         if (src.IsError)
         {
            src.EvCompleted -= OnAutoSuggestCompleted;
            ((CLStatuses.BusyStatus)Status).SetError();
            OnStatusChanged();
            return;
         }
         // A handler that is neither in error nor ready changes nothing and keeps its
         // subscription, waiting for a later event.
         if (src.IsReady)
         {
            src.EvCompleted -= OnAutoSuggestCompleted;
            Value = SMValueFactory.Instance.ConstructRecordSet<TSymbolAutoSuggest, TSymbolAutoSuggestView>(ToRecords(src.Symbols.OrderBy(it => it.SymbolName)));
            ((CLStatuses.BusyStatus)Status).SetOK();
            OnStatusChanged();
            return;
         }
      }

      static IEnumerable<TSymbolAutoSuggest> ToRecords(IEnumerable<DalleZo.Utility.AutoCompleteSymbol> symbols)
      {
         // HDR numbers follow the sorted order from zero; for example, suggestions ABC, ABD and
         // XYZ get 0, 1 and 2.
         int ord = 0;
         foreach (var symbol in symbols)
         {
            TSymbolAutoSuggest record = SMValueFactory.Instance.ConstructRecord<TSymbolAutoSuggest>();

            record.HDR.Set(ord++);
            record.Symbol.Set(symbol.SymbolName);
            record.Exchange.Set(symbol.Exchange);
            record.Name.Set(symbol.SymbolDescription);

            yield return record;
         }
      }


      #region Disposable override
      /// <summary>
      /// Disposes managed and unmanaged resources
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // The field is copied and cleared first, so the detach and the dispose act on one
         // instance.
         BasicAutoSuggestHandler ash = _asHandler;
         _asHandler = null;

         if (ash != null)
         {
            ash.EvCompleted -= OnAutoSuggestCompleted;
            ash.Dispose();
         }

         base.Dispose(disposing);
      }
      #endregion Disposable override
    }
}
