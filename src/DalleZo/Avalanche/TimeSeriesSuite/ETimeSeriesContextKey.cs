namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Keys passed to TimeSeriesIteratorWithContext.PutInContext; the type of each value depends on
  /// its key.
  /// </summary>
  public enum ETimeSeriesContextKey {
    /// <summary>
    /// If we are on Comex and are iterating over FUT1!comex at the bar "20090522 15:17" the OHLC will be
    /// __FUT1__, __FUTS1__, and settle will be __FINS1__. When we use AS-IS without contextnt, if only underlying 
    /// FUT1 instrument is active, and there are no trades on the bar, we get back nulls.
    /// If we are only iterating over the underlying the results will change.
    /// This FLAG instructs the TimeSeriesIterator that if neither OHLC have data, then we shoud returnn the settle.
    /// </summary>
    ETSCKUseSettleWhereNoOHLC, // Input value should be a bool. true -- use no data for o,h,l,c if all have no data; false the default same as if this context key is not set in the context.
    /// <summary>
    /// Set (bool true) by a function iterator that reads its input through a custom iterator.
    /// </summary>
    ETSCustomIteratorHack,
    /// <summary>Set (bool true) with no further meaning; iterators that know no key ignore it.</summary>
    None,
    /// <summary>Set (bool true) to ask for no forward fill across negative gaps.</summary>
    NoForwardFillForNegativeGaps,
    /// <summary>Set (bool true) to ask the iterator to step back by itself.</summary>
    Decrement,
  }
}
