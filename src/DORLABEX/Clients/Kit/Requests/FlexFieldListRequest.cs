/*
 * Connectionless request holding an optional prefix and a count, served by a
 * FlexFieldListResponse. The defaults are a null prefix, a count of -1 and snapshot mode, and
 * isSnapshot goes to the base class.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Responses;
using DORLABEX.Clients.Common.Requests;

namespace DORLABEX.Clients.Kit.Requests
{
    public class FlexFieldListRequest : ConnectionlessRequest<IKitConnector>
    {

        public string Prefix { get; }
        public int Count { get; }

        public FlexFieldListRequest(string prefix = null, int count = -1, bool isSnapshot = true) : base(isSnapshot)
        {
            Prefix = prefix;
            Count = count;
        }

        protected override IResponse GetResponse(IKitConnector dp) =>
    new FlexFieldListResponse(this, dp);
    }
}
