/*
 * Holds arrays of symbols and fields plus a snapshot flag, and builds an IPATableResponse over the
 * supplied connector.
 */
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory.IPA;

namespace DORLABEX.Clients.IPA.Requests
{
  public class IPATableRequest : Request<IIPAConnector>
  {
    public string[] Symbols    { get; }
    /// <summary>
    /// A null or empty array makes the response request every field listed by the session's data
    /// source.
    /// </summary>
    public string[] Fields     { get; }
    public bool     IsSnapshot { get; }

    public IPATableRequest(string[] symbols, string[] fields, bool isSnapshot)
    {
      Symbols    = symbols;
      Fields     = fields;
      IsSnapshot = isSnapshot;
    }

    protected override IResponse GetResponse(IIPAConnector dp) => new Responses.IPATableResponse(this, dp);
  }
}
