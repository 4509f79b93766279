/*
 * Series iterator that also accepts context values keyed by ETimeSeriesContextKey.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeSeriesIteratorWithContext : TimeSeriesIterator
  {
    void PutInContext(ETimeSeriesContextKey key, Object val);
  }
}
