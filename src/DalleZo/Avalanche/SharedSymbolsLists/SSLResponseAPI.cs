using System;

namespace DalleZo.Avalanche.SharedSymbolsLists
{
  public enum ESSLRType
  {
    ESSLRstatus = 0,      // status response
    /// <summary>
    /// Numeric values come from the server response and must stay fixed.
    /// </summary>
    ESSLRPortfolios = 1, // portfolio content + Id/Type/Name (no workspace business!!!!)
  }

  /// <summary>
  /// initiator is null or a SyncItem that caused the change, so listeners can ignore their own
  /// updates.
  /// </summary>
  public delegate void SSListChanged(string listId, object initiator); // initiator is NULL or SyncItem

  public interface SharedSymbolsListResponse
  {
    ESSLRType Type
    {
      get;
    }
  }
}
