/*
 * Lists the children of one taxonomy path as a flat record set, and also serves as the download
 * callback for that path. Initialize looks up the taxonomy and the item for Request.Path. A
 * missing one ends in an error status; an item whose children are not yet downloaded starts a load
 * with this object as the callback; any other item is answered at once. Both callbacks move onto
 * the ProviderNode thread before changing the busy status.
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
using CLStatuses = DORLABEX.Clients.Common.Statuses;
using APICommon = DORLABEX.Clients.Common;
using DORLABEX.Clients.ESignal.Requests;

namespace DORLABEX.Clients.ESignal.Responses
{
   public class SymbolTaxonomyResponse : Response<SymbolTaxonomyRequest, IESignalConnector, TFlatList<TSymbolTaxonomy, TSymbolTaxonomyView>>, TaxonomyDownloadCallback
   {
		/// <summary>
		/// Kept from Initialize so that Dispose can release it when it is disposable.
		/// </summary>
		private volatile Taxonomy _taxonomy;

      internal SymbolTaxonomyResponse(SymbolTaxonomyRequest request, IESignalConnector dp) : base(request, dp) { }
      protected override void Initialize(IESignalConnector dp, out TFlatList<TSymbolTaxonomy, TSymbolTaxonomyView> value, out IDLStatus status)
      {
			value = null;
         status = new CLStatuses.BusyStatus();

         _taxonomy = TaxonomyManager.Instance.GetTaxonomy(Request.Path);
         // A missing taxonomy and a path it does not contain are both reported through OnError
         // with the code below, and Value stays null.
         if (_taxonomy == null || _taxonomy.GetItem(Request.Path) == null)
         {
            OnError(_taxonomy, Request.Path, -1002, "Invalid Taxonomy Path");
            return;
         }

         TaxonomyItem taxonomyItem = _taxonomy.GetItem(Request.Path);
         // Only undownloaded children need a load; children that are already known are served at
         // once through OnData.
         if (taxonomyItem.HasChildrenIndicator == TaxonomyItem.TaxonomyChildrenIndicator.ChildrenNotDownloaded)
            TaxonomyManager.Instance.LoadTaxonomyItem(_taxonomy, taxonomyItem, this);
         else
            OnData(_taxonomy, Request.Path, taxonomyItem);
      }

      public void OnData(Taxonomy taxonomy, string path, TaxonomyItem taxonomyItem)
      {
         if (ProviderNode.Instance.InvokeRequired)
         {
            ProviderNode.Instance.Invoke(() => { OnData(taxonomy, path, taxonomyItem); });
            return;
         }
         // Children become records in their stored order; no sorting happens here.
         Value = SMValueFactory.Instance.ConstructRecordSet<TSymbolTaxonomy, TSymbolTaxonomyView>(ToRecords(taxonomyItem.Children));
         ((CLStatuses.BusyStatus)Status).SetOK();
         OnStatusChanged();
      }
      public void OnError(Taxonomy taxonomy, string path, int errorCode, string errorMessage)
      {
         if (ProviderNode.Instance.InvokeRequired)
         {
            ProviderNode.Instance.Invoke(() => { OnError(taxonomy, path, errorCode, errorMessage); });
            return;
         }
         ((CLStatuses.BusyStatus)Status).SetError(string.Format("{0} [code: {1}]", errorMessage, errorCode));
         OnStatusChanged();
      }

      static IEnumerable<TSymbolTaxonomy> ToRecords(TaxonomyItem[] items)
      {
         foreach (var item in items)
         {
            TSymbolTaxonomy record = SMValueFactory.Instance.ConstructRecord<TSymbolTaxonomy>();

            record.Name.Set(item.Name);
            record.Path.Set(item.ID);
            // Undownloaded children also count as having children, so such nodes stay expandable,
            // and a later request for their path starts the load.
            record.HasChildren.Set(item.HasChildren || item.HasChildrenIndicator == TaxonomyItem.TaxonomyChildrenIndicator.ChildrenNotDownloaded);

            yield return record;
         }
      }

      #region Disposable override
      /// <summary>
      /// Disposes managed and unmanaged resources
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         (_taxonomy as IDisposable)?.Dispose();
         base.Dispose(disposing);
      }
      #endregion Disposable override
   }

}
