/*
 * Connectionless request for the field catalogue, defaulting to no prefix, count -1 and snapshot
 * true; CScreenFieldListResponse filters names by Prefix and keeps at most Count when Count is not
 * negative.
 */
namespace DORLABEX.Clients.CScreen.Requests
{
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.Clients.Common.Requests;
    using DORLABEX.Clients.CScreen.Responses;

    public class CScreenFieldListRequest : ConnectionlessRequest<ICScreenConnector>
    {
        public string? Prefix { get; }
        public int Count { get; }

        public CScreenFieldListRequest(string? prefix = null, int count = -1, bool isSnapshot = true) : base(isSnapshot)
        {
            Prefix = prefix;
            Count = count;
        }

        protected override Clients.Common.Interfaces.IResponse GetResponse(ICScreenConnector dp) => new CScreenFieldListResponse(this, dp);
    }
}
