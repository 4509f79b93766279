/*
 * Connectionless request for the default field list; it forwards the snapshot flag to its base,
 * and GetResponse creates a CScreenDefaultFieldListResponse for the given connector.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenDefaultFieldListRequest : ConnectionlessRequest<ICScreenConnector>
    {
        public CScreenDefaultFieldListRequest(bool isSnapshot) : base(isSnapshot)
        { }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenDefaultFieldListResponse(this, dp);
    }
}
