/*
 * Two enums: one that marks an entry as bid, ask, trade or settle, and a set of bit flags
 * describing that entry's state.
 */
using DalleZo.Avalanche.TimeSeriesSuite;
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public enum BidAskSettleOrTrade {
    Bid,
    Ask,
    Trade,
    Settle
  }

  /// <summary>
  /// Each flag is a distinct power of two, so several can be OR-ed into one value; None is zero.
  /// </summary>
  [Flags]
  public enum BidAskSettleOrTradeFlags {
    None = 0,
    IsOpen = 1,
    IsInserted = 2,
    IsDeleted = 4,
    IsFastMarket = 8,
    ByVendor = 16,
    IsCorrected = 32,
  }
}
