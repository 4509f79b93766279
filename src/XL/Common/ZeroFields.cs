/*
 * Holds one shared static set of volume field names. Lookups ignore case under the invariant
 * culture, so "volume" and "VOLUME" both match "Volume".
 */
using System;
using System.Collections.Generic;

namespace XL.Common
{
  /// <summary>
  /// List of fields which value can be replaced with 'NZ' or 'ZN' format
  /// </summary>
  public static class ZeroFields
  {
    /// <summary>
    /// Contains is a hash lookup on the shared set; a name such as "Short Volume" must match in
    /// full, including spaces, and only letter case is ignored.
    /// </summary>
    public static ICollection<string> VolumeFields => _volumeFields;

    #region Private members
    /// <summary>
    /// A HashSet gives constant-time lookups. An entry that differs from another only in letter
    /// case counts as a duplicate, and the initializer's Add skips it without throwing.
    /// </summary>
    private static readonly ICollection<string> _volumeFields = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
    {
      "ContractHighVolume",
      "ContractLowVolume",
      "Short Volume",
      "Volume",
      "Cumulative Volume",
      "Total Block Buy Volume",
      "Total Block Sell Volume",
      "Volume (bbl)",
      "Average Volume",
      "Block Volume",
      "EFP Volume",
      "EFS Volume",
      "Orderbook Volume",
      "Prev Cumulative Volume",
      "Screen Volume",
      "Spread Volume",
      "Vertically Implied Volume",
      "Volume Alt1",
      "Volume Alt2",
      "Average Buy Volume",
      "Average Sell Volume",
      "Buy Volume",
      "Imbalance Volume",
      "Sell Volume"
    };
    #endregion // Private members
  }
}
