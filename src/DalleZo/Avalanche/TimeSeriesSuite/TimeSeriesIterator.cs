/*
 * Cursor over a series: Increment and Decrement step it and return a bool, while Time and the
 * typed reads give values at the current position. IsAtHead checks the position, and MakeCopy
 * clones the cursor.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeSeriesIterator {
    bool Increment();
    bool Decrement();
    bool IsAtHead();
    DateTime Time {
      get;
    }
    object ReadField(TimeSeriesField field);
    int ReadIntField(TimeSeriesField field);
    long ReadLongField(TimeSeriesField field);
    double ReadDoubleField(TimeSeriesField field);
    TimeSeriesIterator MakeCopy();
  }
}
