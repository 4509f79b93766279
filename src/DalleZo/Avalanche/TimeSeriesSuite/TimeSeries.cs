/*
 * Timeline with fields. It reads data through an iterator placed at the latest time not after a
 * given one, raises events when bars or fields change, and reports whether it has expired along
 * with its data info.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper disable once CheckNamespace
  public interface TimeSeries : Timeline, RefCounted, StatusSource, FieldCollection {
    TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d);
    event BarsInRangeChanged BarsInRangeChanged;
    event FieldsChanged FieldsChanged;
    bool Expired {
      get;
    }

    TimeSeriesDataInfo GetDataInfo();
  }
}
