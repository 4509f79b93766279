/*
 * Time-and-sales entry that also names the symbol it belongs to.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface WaterfallInfo : TimeAndSalesInfo {
    String Symbol {
      get;
    }
  }
}
