/*
 * Carries the filter for an exchange-group listing and hands itself, with the connector, to
 * ExchangeGroupListResponse. The three values are stored as given, with no copying or checks.
 */
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.ESignal.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using System.Collections.Generic;

namespace DORLABEX.Clients.ESignal.Requests
{
   public class ExchangeGroupListRequest : Common.Requests.Request<IESignalConnector>
   {
      public string[] Codes { get; }
      public string[] Counts { get; }
      /// <summary>
      /// Read only when Codes is non-null; the response turns it into a dictionary, so duplicate
      /// keys here make that call throw.
      /// </summary>
      public IEnumerable<KeyValuePair<string, string>> HitsByPath { get; }

      public ExchangeGroupListRequest(string[] codes, string[] counts, IEnumerable<KeyValuePair<string, string>> hitsByPath)
      {
         Codes = codes;
         Counts = counts;
         HitsByPath = hitsByPath;
      }

      #region Abstract base class (Request) overrides

      protected override IResponse GetResponse(IESignalConnector dp) => new ExchangeGroupListResponse(this, dp);
      #endregion Abstract base class (Request) overrides
   }

}
