/*
 * Plain data holder for publisher status display: record and symbol counts, symbol limit, server
 * endpoint, user and connection start time.
 */
using System;

namespace WeldeFen {
public class PublisherDisplayInfo {
  public int ActiveRecords;
  public int SnapshotSymbols;
  public int TotalRecords;
  public int SymbolLimit;
  public string ServerAddress;
  public int ServerPort;
  public string Username;
  public DateTime ConnectedSinceUTC = DateTime.MinValue;
}
}
