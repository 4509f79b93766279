/*
 * Holds one symbol and field pair plus a snapshot flag, and builds an IPACellResponse over the
 * supplied connector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory.IPA;

namespace DORLABEX.Clients.IPA.Requests
{
  public class IPACellRequest : Request<IIPAConnector>
  {
    public string Symbol     { get; }
    public string Field      { get; }
    /// <summary>
    /// When true, the response drops its value link after the first update that is not still
    /// downloading.
    /// </summary>
    public bool   IsSnapshot { get; }

    public IPACellRequest(string symbol, string field, bool isSnapshot)
    {
      Symbol     = symbol;
      Field      = field;
      IsSnapshot = isSnapshot;
    }

    protected override IResponse GetResponse(IIPAConnector dp) => new Responses.IPACellResponse(this, dp);
  }
}
