/*
 * Describes a field-list query filtered by name prefix and capped by count, and passes the
 * snapshot flag to its connectionless base.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.IPA;

namespace DORLABEX.Clients.IPA.Requests
{
  public class IPAFieldListRequest : ConnectionlessRequest<IIPAConnector>
  {
    public string Prefix { get; }
    public int    Count  { get; }

    /// <summary>
    /// A null prefix applies no filter, and a negative count returns every matching field.
    /// </summary>
    public IPAFieldListRequest(string prefix = null, int count = -1, bool isSnapshot = true):base(isSnapshot)
    {
      Prefix = prefix;
      Count = count;
    }

    protected override IResponse GetResponse(IIPAConnector dp) => new Responses.IPAFieldListResponse(this, dp);
  }
}
