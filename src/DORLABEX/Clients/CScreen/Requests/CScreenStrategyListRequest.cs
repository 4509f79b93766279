/*
 * Connectionless request for the strategy list; the snapshot flag goes to the base class and
 * GetResponse returns a CScreenStrategyListResponse bound to the given connector.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenStrategyListRequest : ConnectionlessRequest<ICScreenConnector>
    {
        public CScreenStrategyListRequest(bool isSnapshot) : base(isSnapshot)
        { }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenStrategyListResponse(this, dp);
    }
}
