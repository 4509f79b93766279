using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.SnapshotSupport
{
  /// <summary>
  /// Matches the shape of RecordFacet.GetRecordFor(symbol, isSnapshot), so that method can be
  /// passed in directly.
  /// </summary>
  public delegate Record GetRecordForDelegate(SymbolName symbol, bool isSnapshot );
}
