/*
 * Runs a paged symbol lookup through the connector and builds one TSymbolSearch record holding the
 * matching symbols, the available filters and the total count. Initialize passes the request's
 * query, filter, start and row count to a new lookup handler. It then sets a busy status,
 * subscribes to the completion event, and handles at once a lookup that has already finished. On
 * completion, after moving to the ProviderNode thread, the busy status becomes error or OK and
 * OnStatusChanged is raised.
 */
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.Core;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using CU.ShMem;
using DalleZo.Avalanche.SymbolSearch;
using System;
using System.Collections.Generic;
using System.Linq;
using CLStatuses = DORLABEX.Clients.Common.Statuses;
using APICommon = DORLABEX.Clients.Common;
using DORLABEX.Clients.ESignal.Requests;

namespace DORLABEX.Clients.ESignal.Responses
{
   public class SymbolSearchResponse : Response<SymbolSearchRequest, IESignalConnector, TSymbolSearch>
   {
		/// <summary>
		/// Created in Initialize; Dispose detaches and disposes it.
		/// </summary>
		private volatile BasicSymbolLookupHandler _slHandler;

      internal SymbolSearchResponse(SymbolSearchRequest request, IESignalConnector dp) : base(request, dp) { }
		protected override void Initialize(IESignalConnector dp, out TSymbolSearch value, out IDLStatus status)
		{
         value = null;
			status = new CLStatuses.BusyStatus();

         _slHandler = dp.CreateSymbolLookupHandler(Request.Query, Request.Filter, Request.Start, Request.Rows);
         _slHandler.EvCompleted += OnSymbolLookupCompleted;
         if (_slHandler.IsCompleted)
            OnSymbolLookupCompleted(_slHandler);
      }

      void OnSymbolLookupCompleted(BasicSymbolLookupHandler slh)
      {
         // Re-enters through ProviderNode.Instance.Invoke; the rest runs only when InvokeRequired
         // is false.
         if (ProviderNode.Instance.InvokeRequired)
         {
            ProviderNode.Instance.Invoke(() => { OnSymbolLookupCompleted(slh); });
            return;
         }
         // Error is checked before completion, so an errored lookup returns here without producing
         // a value.
         if (slh.IsError)
         {
            _slHandler.EvCompleted -= OnSymbolLookupCompleted;
            ((CLStatuses.BusyStatus) Status).SetError();
            OnStatusChanged();
            return;
         }
         // A handler that is neither errored nor completed leaves the status busy and stays
         // subscribed.
         if (slh.IsCompleted)
         {
            _slHandler.EvCompleted -= OnSymbolLookupCompleted;

            TSymbolSearch record = SMValueFactory.Instance.ConstructRecord<TSymbolSearch>();

            // Symbols and filters are appended to the single record one at a time from the two
            // converters.
            foreach (var result in ToResultsRecords(slh))
               record.Symbols.Append(result);
            foreach (var filter in ToFiltersRecords(slh))
               record.Filters.Append(filter);
            record.TotalCount.Set(slh.TotalCount);

            Value = record;
            ((CLStatuses.BusyStatus) Status).SetOK();
            OnStatusChanged();
            return;
         }
      }

      static IEnumerable<TSymbolSearch.TSymbol> ToResultsRecords(BasicSymbolLookupHandler slh)
      {
         // Numbering starts at the handler's Offset, so with Offset 20 and three results the HDR
         // values are 20, 21 and 22.
         int ord = slh.Offset;
         // Null Results give an empty symbol list rather than an error.
         if (slh.Results != null)
            foreach (var result in slh.Results)
            {
               TSymbolSearch.TSymbol record = SMValueFactory.Instance.ConstructRecord<TSymbolSearch.TSymbol>();

					record.HDR.Set(ord++);
               record.Symbol.Set(result.Symbol);
               record.Type.Set(result.SymType);
               record.Exchange.Set(result.Exchange);
               record.Name.Set(result.Name);

               yield return record;
            }
      }

      static IEnumerable<TSymbolSearch.TFilter> ToFiltersRecords(BasicSymbolLookupHandler slh)
      {
         // Null Filters likewise give an empty filter list.
         if (slh.Filters != null)
            foreach (var filter in slh.Filters)
            {
               TSymbolSearch.TFilter record = SMValueFactory.Instance.ConstructRecord<TSymbolSearch.TFilter>();

               record.Key.Set(filter.Key);
               record.Level.Set(filter.Level);
               record.DisplayName.Set(filter.DisplayName);
               record.Path.Set(filter.Path);
               record.HasChildren.Set(filter.HasChildren);

               yield return record;
            }
      }


      #region Disposable override
      /// <summary>
      /// Disposes managed and unmanaged resources
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (_slHandler != null)
         {
            _slHandler.EvCompleted -= OnSymbolLookupCompleted;
            _slHandler.Dispose();
         }

         base.Dispose(disposing);
      }
      #endregion Disposable override
   }

}
