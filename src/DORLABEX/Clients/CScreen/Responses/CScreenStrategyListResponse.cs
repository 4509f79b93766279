/*
 * Lists the available strategies as a record set of ID and DisplayName, sorted by DisplayName.
 * Strategies are fetched only when the connector's session manager is the concrete
 * DORLABEX.CScreen.SessionManager; otherwise the set is empty rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common.DLValues;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenStrategyListResponse : ConnectionlessResponse<CScreenStrategyListRequest, ICScreenConnector, TFlatList<TCScreenStrategy, TCScreenStrategyView>>
    {
        #region Construction and Destruction

        internal CScreenStrategyListResponse(CScreenStrategyListRequest request, ICScreenConnector dp) : base(request, dp)
        {
        }

        #endregion

        #region Response  Implementation

        protected override TFlatList<TCScreenStrategy, TCScreenStrategyView>? GetResponseValue()
        {
            IEnumerable<ICSStrategy> strategies = Connector.GetSessionManager() is DORLABEX.CScreen.SessionManager sessionManager ? sessionManager.GetStrategies().OrderBy(it => it.DisplayName) : 
                                                                                                                                         Enumerable.Empty<ICSStrategy>();
            // Records are created lazily as ConstructRecordSet enumerates the projection; a result
            // that is not a TFlatList of TCScreenStrategy raises NullReferenceException rather
            // than returning null.
            if (SMValueFactory.Instance.ConstructRecordSet<TCScreenStrategy, TCScreenStrategyView>(strategies.Select(strategy =>
            {
                var record = SMValueFactory.Instance.ConstructRecord<TCScreenStrategy>();
                // Each record holds just the strategy's ID and DisplayName; no other strategy data
                // is copied.
                record.Id.Set(strategy.ID);
                record.DisplayName.Set(strategy.DisplayName);

                return record;
            })) is not TFlatList<TCScreenStrategy, TCScreenStrategyView> retValue)
                throw new NullReferenceException();

            return retValue;
        }

        #endregion
    }
}
