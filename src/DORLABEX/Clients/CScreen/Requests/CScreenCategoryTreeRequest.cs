/*
 * Connectionless request for the display category tree; the snapshot flag goes to the base class,
 * and GetResponse builds a CScreenCategoryTreeResponse bound to the given connector.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenCategoryTreeRequest : ConnectionlessRequest<ICScreenConnector>
    {
        public CScreenCategoryTreeRequest(bool isSnapshot) : base(isSnapshot)
        { }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenCategoryTreeResponse(this, dp);
    }
}
