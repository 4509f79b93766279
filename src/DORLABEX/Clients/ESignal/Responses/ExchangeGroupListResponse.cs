/*
 * Fetches exchange groups from the connector synchronously and converts them into a flat record
 * set. With Codes given, it asks for the groups that match those codes, counts and path hits;
 * otherwise it lists every group. Two ToRecords overloads do the conversion: the group one copies
 * scalar fields and names, and calls the exchange one for both the full and the entitled exchange
 * lists.
 */
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.ESignal.Requests;
using DORLABEX.Clients.Common.Statuses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.Core;
using DORLABEX.Common.DLValues;
using CU.ShMem;
using System.Collections.Generic;
using DalleZo.Avalanche.SymbolSearch;
using System.Linq;

namespace DORLABEX.Clients.ESignal.Responses
{
   public class ExchangeGroupListResponse : Response<ExchangeGroupListRequest, IESignalConnector, TFlatList<TExchangeGroup, TExchangeGroupView>>
    {
        internal ExchangeGroupListResponse(ExchangeGroupListRequest request, IESignalConnector dp) : base(request, dp) { }
        protected override void Initialize(IESignalConnector dp, out TFlatList<TExchangeGroup, TExchangeGroupView> value, out IDLStatus status)
        {
         SLExchangeManager.SLExchangeGroup[] exchangeGroups;
         // Codes decides which query runs; Counts and HitsByPath are used only on this branch.
         if (Request.Codes != null)
            exchangeGroups = dp.GetGroupsForExchangeCodesAndPaths(Request.Codes, Request.Counts, Request.HitsByPath.ToDictionary(it=>it.Key, it=>it.Value));
         else
            exchangeGroups = dp.GetAllSLExchangeGroups();

         value = SMValueFactory.Instance.ConstructRecordSet<TExchangeGroup, TExchangeGroupView>(ToRecords(exchangeGroups));
            // The result is complete here, so status goes straight to OK with no busy phase.
            status = OKStatus.Instance;
            OnStatusChanged();
        }

      /// <summary>
      /// Yields one record per group, lazily; the nested group lists hold only the names of
      /// sub-groups, not their records.
      /// </summary>
      static IEnumerable<TExchangeGroup> ToRecords(SLExchangeManager.SLExchangeGroup[] exchangeGroups)
      {
         foreach (var exchangeGroup in exchangeGroups)
         {
            TExchangeGroup record = SMValueFactory.Instance.ConstructRecord<TExchangeGroup>();

            record.ResCount.Set(exchangeGroup.ResCount);
            record.GroupName.Set(exchangeGroup.Name);
            record.ExchangeGroups.AppendRange(exchangeGroup.ExchangeGroups.Select(it => it.Name));
            record.EntitledExchangeGroups.AppendRange(exchangeGroup.EntitledExchangeGroups.Select(it => it.Name));
            // Exchanges and entitled exchanges are converted separately and appended one at a
            // time.
            foreach (var exchange in ToRecords(exchangeGroup.Exchanges))
               record.Exchanges.Append(exchange);
            foreach (var exchange in ToRecords(exchangeGroup.EntitledExchanges))
               record.EntitledExchanges.Append(exchange);

            record.ExchangeNames.AppendRange(exchangeGroup.ExchangeNames);

            yield return record;
         }
      }

      /// <summary>
      /// Each exchange record copies the counts, name, code lists, node type, path and child flag
      /// unchanged.
      /// </summary>
      private static IEnumerable<TExchange> ToRecords(IEnumerable<SLExchangeManager.SLExchange> exchanges)
      {
         foreach (SLExchangeManager.SLExchange exchange in exchanges)
         {
            TExchange record = SMValueFactory.Instance.ConstructRecord<TExchange>();
            record.ResCount.Set(exchange.ResCount);
            record.Name.Set(exchange.Name);
            record.Codes.AppendRange(exchange.Codes);
            record.EntitledCodes.AppendRange(exchange.EntitledCodes);
            record.NodeType.Set(exchange.NodeType);
            record.Path.Set(exchange.Path);
            record.HasChildren.Set(exchange.HasChildren);
            yield return record;
         }
      }
   }
}
